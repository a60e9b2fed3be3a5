using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using Helium.Model;
using MySql.Data.MySqlClient;

namespace Helium.DuplicateFinder.Dal
{
    ///<summary>
    /// Factory to create connections.
    ///</summary>
    public static class ConnectionFactory
    {
        /// <summary>
        /// Return a connection.
        /// </summary>
        /// <param name="library">Library to return connection to.</param>
        /// <returns></returns>
        public static System.Data.IDbConnection GetConnection(LibraryConnection library)
        {
            // The returned connection is not opened; callers open it and dispose of it.
            switch (library.DatabaseType)
            {
                // SQL Server and its Express edition share one provider.
                case DatabaseType.SQLServerExpress:
                case DatabaseType.SQLServer:
                    // The library's connection string is passed on as it is.
                    return new SqlConnection(library.ConnectionString);

                case DatabaseType.Access:
                    return new OleDbConnection(library.ConnectionString);

                case DatabaseType.SQLCompact:
                    return new SqlCeConnection(library.ConnectionString);

                case DatabaseType.MySql:
                    return new MySqlConnection(library.ConnectionString);
                // SQLite has no provider here; it breaks out and returns null like an unknown
                // type.
                case DatabaseType.SQLite:
                    break;
                default:
                    // Callers must handle null; CommandFactory also returns null for these types.
                    return null;
            }
            return null;
        }
    }

    /// <summary>
    /// Holds constant values for corresponding dal class.
    /// </summary>
    internal class DalConstants
    {
        #region Connections string

        ///<summary>
        /// Connection-String for the Sqlite database, replacing '{0}' by Databasepath
        ///</summary>
        public static string CS_SQLITE =
            @"data source={0}";

        /// <summary>
        /// Connection-String for the Access database, replacing '{0}' by Databasepath
        /// </summary>
        public static string CS_ACCESS =
            @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=False";

        /// <summary>
        /// Connection-String for the SqlServer database, replacing '{0}' by Database-Server
        /// and '{1}' by Database-Name.
        /// </summary>
        public static string CS_SQLSERVER =
            @"Data Source={0};Initial Catalog={1};Integrated Security=True;Connection Timeout=10";  //for windows authentication

        /// <summary>
        /// Connection-String for the SqlServer database, replacing '{0}' by Database-Server,
        /// '{1}' by Database-Name, '{2}' by User-ID and '{3}' by Password.
        /// </summary>
        public static string CS_SQLSERVER_SQL_AUTH =
            @"Data Source={0};Initial Catalog={1};User ID=""{2}"";Password=""{3}"";Connection Timeout=10";  //for sql authentication
        
        /// <summary>
        /// Connection-String for the MySql database, replacing '{0}' by Database-Path
        /// </summary>
        public static string CS_MYSQL =
            @"SERVER={0}{1};USER ID={2};PASSWORD={3};PORT={4}";

        /// <summary>
        /// Connection-String for the Sql Server Compact database, replacing '{0}' by Database-Path
        /// </summary>
        public static string CS_SQLSERVER_CE =
            @"Data Source={0};Persist Security Info=False;Max Database Size=2048;Max Buffer Size=4096";

        #endregion
    }
}
