using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using Helium.Model;
using MySql.Data.MySqlClient;

namespace Helium.DuplicateFinder.Dal
{
    ///<summary>
    /// Factory to create commands.
    ///</summary>
    public static class CommandFactory
    {
        /// <summary>
        /// Return a sql command.
        /// </summary>
        /// <param name="databaseType">Database to query.</param>
        /// <param name="sql">SQL query to execute.</param>
        /// <param name="connection">Connection to database to use.</param>
        /// <returns>IDbCommand</returns>
        public static IDbCommand GetCommand(DatabaseType databaseType, string sql, IDbConnection connection)
        {
            // The connection must be the provider type ConnectionFactory makes for the same
            // database type; otherwise the cast throws InvalidCastException.
            switch (databaseType)
            {
                case DatabaseType.Access:
                    return new OleDbCommand(sql, (OleDbConnection) connection);
                case DatabaseType.SQLServerExpress:
                case DatabaseType.SQLServer:
                    return new SqlCommand(sql,(SqlConnection) connection);
                case DatabaseType.SQLCompact:
                    return new SqlCeCommand(sql,(SqlCeConnection) connection);
                case DatabaseType.MySql:
                    return new MySqlCommand(sql,(MySqlConnection) connection);
                // SQLite and unknown types get null, so callers receive no command.
                default:
                    return null;
            }
        }
    }
}
