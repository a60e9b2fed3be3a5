/*
 * Builds a LibraryConnection from a connection description, choosing the connection-string
 * template by database type, and holds the schema version constants. GenerateConnection fills one
 * of the private templates from the proxy's file, server, database, credential and port fields. It
 * then copies the library identity fields across unchanged. Every member is a constant or a static
 * method, so nothing is shared between calls and calls can come in any order.
 */
using System;
using Helium.Model;

namespace Helium.Facade
{
    public class ConnectionHelper
    {
        /// <summary>
        /// The SQLite, Access and Compact templates take only the file path in {0}; the server
        /// templates take the server in {0} and the database in {1}.
        /// </summary>
        private const string CS_SQLITE = "data source={0}";
        private const string CS_ACCESS ="Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=False";
        private const string CS_SQLSERVER = "Data Source={0};Initial Catalog={1};Integrated Security=True;Connection Timeout=10";
        /// <summary>
        /// Chosen whenever a user name is given; the user name and password are wrapped in double
        /// quotes inside the string.
        /// </summary>
        private const string CS_SQLSERVER_SQL_AUTH = "Data Source={0};Initial Catalog={1};User ID=\"{2}\";Password=\"{3}\";Connection Timeout=10";
        /// <summary>
        /// Slot {1} gets the whole ";DATABASE=name" fragment built by the caller. For example,
        /// server db, database music, user u, password p and port 3306 give
        /// SERVER=db;DATABASE=music;USER ID=u;PASSWORD=p;PORT=3306.
        /// </summary>
        private const string CS_MYSQL = "SERVER={0}{1};USER ID={2};PASSWORD={3};PORT={4}";
        /// <summary>
        /// Also fixes the maximum database and buffer sizes for every Compact file opened this way.
        /// </summary>
        private const string CS_SQLSERVER_CE = "Data Source={0};Persist Security Info=False;Max Database Size=2048;Max Buffer Size=4096";

        /// <summary>
        /// Versions are kept as strings with two-digit minor parts, e.g. "3.05" rather than "3.5".
        /// </summary>
        public const string DB_VERSION_244 = "2.44";
        public const string DB_VERSION_300 = "3.00";
        public const string DB_VERSION_301 = "3.01";
        public const string DB_VERSION_302 = "3.02";
        public const string DB_VERSION_303 = "3.03";
        public const string DB_VERSION_304 = "3.04";
        public const string DB_VERSION_305 = "3.05";
        public const string DB_VERSION_306 = "3.06";
        public const string DB_VERSION_307 = "3.07";
        public const string DB_VERSION_308 = "3.08";
        public const string DB_VERSION_309 = "3.09";
        public const string DB_VERSION_310 = "3.10";
        public const string DB_VERSION_311 = "3.11";
        public const string DB_VERSION_312 = "3.12";
        public const string DB_VERSION_313 = "3.13";
        public const string DB_VERSION_314 = "3.14";
        public const string DB_VERSION_315 = "3.15";
        public const string DB_VERSION_316 = "3.16";
        public const string DB_VERSION_317 = "3.17";
        public const string DB_VERSION_318 = "3.18";
        public const string DB_VERSION_319 = "3.19";
        public const string DB_VERSION_320 = "3.20";
        public const string DB_VERSION_321 = "3.21";
        public const string DB_VERSION_322 = "3.22";
        public const string DB_VERSION_323 = "3.23";
        public const string DB_VERSION_324 = "3.24";
        public const string DB_VERSION_325 = "3.25";
        public const string DB_VERSION_326 = "3.26";

        public const string DB_VERSION_10_0 = "10.0";
        public const string DB_VERSION_10_01 = "10.01";
        public const string DB_VERSION_10_02 = "10.02";

        public const string DB_CURRENT_VERSION = DB_VERSION_10_02;
        public const string DB_CURRENT_HMM_VERSION = "Helium Music Manager 10.0";

        /// <summary>
        /// Returns the length as text: "255" for Access and "512" for every other type, including
        /// types GenerateConnection does not handle.
        /// </summary>
        public static string getDBPathFieldMaxLength(DatabaseType dbtype)
        {
            if (dbtype == DatabaseType.Access)
            {
                return "255";
            }
            else
            {
                return "512";
            }
        }

        /// <summary>
        /// Reads the proxy and returns a new LibraryConnection without changing the proxy. A
        /// DatabaseType with no case below leaves the connection string empty instead of throwing.
        /// </summary>
        public static LibraryConnection GenerateConnection(IConnectionProxy proxy)
        {
            var cs = string.Empty;

            switch(proxy.DatabaseType)
            {
                case DatabaseType.SQLite:
                    cs = string.Format(CS_SQLITE, proxy.FileName);
                    break;
                case DatabaseType.Access:
                    cs = string.Format(CS_ACCESS, proxy.FileName);
                    break;
                case DatabaseType.SQLCompact:
                    cs = string.Format(CS_SQLSERVER_CE, proxy.FileName);
                    break;
                case DatabaseType.SQLServer:
                {
                    // A non-empty user name selects SQL authentication; a null or empty one falls
                    // back to Integrated Security. For example, no user, server .\SQLEXPRESS and
                    // database music give Data Source=.\SQLEXPRESS;Initial
                    // Catalog=music;Integrated Security=True;Connection Timeout=10.
                    cs = (!string.IsNullOrEmpty(proxy.UserName))
                        ? string.Format(CS_SQLSERVER_SQL_AUTH, proxy.ServerName, proxy.DatabaseName, proxy.UserName, proxy.Password)
                        : string.Format(CS_SQLSERVER, proxy.ServerName, proxy.DatabaseName);

                    break;
                }
                case DatabaseType.SQLServerExpress:
                {
                    // Uses exactly the same rule and templates as SQLServer.
                    cs = (!string.IsNullOrEmpty(proxy.UserName))
                        ? string.Format(CS_SQLSERVER_SQL_AUTH, proxy.ServerName, proxy.DatabaseName, proxy.UserName, proxy.Password)
                        : string.Format(CS_SQLSERVER, proxy.ServerName, proxy.DatabaseName);
                        
                    break;
                }
                case DatabaseType.MySql:
                    // The database name goes in as a prefixed fragment, and the port is written as
                    // a plain integer.
                    cs = string.Format(CS_MYSQL, proxy.ServerName, ";DATABASE=" + proxy.DatabaseName, proxy.UserName, proxy.Password, proxy.Port);
                    break;
            }

            // Only the connection string, type and library identity are carried over, so the
            // credentials reach the result solely inside the connection string.
            return new LibraryConnection()
            {
                ConnectionString = cs,
                DatabaseType = proxy.DatabaseType, 
                IsSource = proxy.IsSourceLibrary,
                LibraryId = proxy.LibraryId,
                LibraryName = proxy.LibraryName
                
            };
        }
    }
}
