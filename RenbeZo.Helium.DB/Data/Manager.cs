using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.IO;
using System.Reflection;
using Helium.Model;
using IMDBComLibrary;
using Mono.Data.Sqlite;
using MySql.Data.MySqlClient;
using RenbeZo.Helium.DB.Helpers;
using RenbeZo.Helium.DB.Schema;

namespace RenbeZo.Helium.DB.Data
{
    /// <summary>
    /// One Helium library database: its connection and its administration (the pages are in Pages/).
    /// MySql and SQL Server databases live on a server, SQLite, Access and SQL Compact ones in a file.
    /// </summary>
    public partial class Manager
    {
        /// <summary>
        /// The notification code of a step of the manager's work (the text names the step).
        /// </summary>
        public const Int32 NotifyProgress = 1;

        private readonly DatabaseType _databaseType;
        private readonly String _filename;
        private readonly String _databaseName;
        private readonly String _serverName;
        private readonly String _userName;
        private readonly String _password;
        private readonly Int32 _port;
        private INotificationObject _listener;

        public Manager(DatabaseType databaseType, String filename, String databaseName, String serverName, String userName, String password, Int32 port)
        {
            _databaseType = databaseType;
            _filename = filename;
            _databaseName = databaseName;
            _serverName = serverName;
            _userName = userName;
            _password = password;
            _port = port;
            ErrorMessage = String.Empty;
            // The connection is created here but not opened, so a missing database does not fail
            // the constructor.
            ActiveConnection = CreateConnection(true);
            // Run catches the failure, so an unreachable server only leaves ErrorMessage set and
            // the constructor never throws.
            if (IsServerDatabase)
                TestServerConnection();
        }

        public String ErrorMessage { get; private set; }

        public Boolean UseSortOrder { get; set; }

        /// <summary>
        /// The connection the pages and the web service use (opened by each user).
        /// </summary>
        public IDbConnection ActiveConnection { get; private set; }

        /// <summary>
        /// A new connection to the database.
        /// </summary>
        public IDbConnection Connection
        {
            // Every read returns a new connection that is not yet open; the caller owns it and
            // must dispose it.
            get { return CreateConnection(true); }
        }

        private Boolean IsServerDatabase
        {
            get { return _databaseType == DatabaseType.MySql || _databaseType == DatabaseType.SQLServer || _databaseType == DatabaseType.SQLServerExpress; }
        }

        public void SetListener(INotificationObject listener)
        {
            _listener = listener;
        }

        public Boolean DatabaseExists
        {
            get
            {
                // For a file database, existing means only that the file exists, and no query is
                // run.
                if (!IsServerDatabase)
                    return File.Exists(_filename);
                String sql = _databaseType == DatabaseType.MySql
                    ? "SELECT COUNT(*) FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = @p0"
                    : "SELECT COUNT(*) FROM sys.databases WHERE name = @p0";
                // The query runs without the database, since it may not exist yet; a failure reads
                // as false and sets ErrorMessage.
                return Run(() => Convert.ToInt32(Scalar(false, sql, _databaseName)) > 0, false);
            }
        }

        /// <summary>
        /// Creates the database with the schema, its version and the default user.
        /// </summary>
        public Boolean CreateDatabase()
        {
            return Run(() =>
            {
                switch (_databaseType)
                {
                    case DatabaseType.MySql:
                        // CREATE DATABASE cannot take the name as a parameter, so the name goes
                        // into the text, quoted with backticks for MySql and brackets for SQL
                        // Server.
                        Execute(false, "CREATE DATABASE `" + _databaseName + "`");
                        break;
                    case DatabaseType.SQLServer:
                    case DatabaseType.SQLServerExpress:
                        Execute(false, "CREATE DATABASE [" + _databaseName + "]");
                        break;
                    case DatabaseType.SQLCompact:
                        using (SqlCeEngine engine = new SqlCeEngine(SqlCompactConnectionString(_filename)))
                            engine.CreateDatabase();
                        break;
                    case DatabaseType.Access:
                        // The Access file is made through the ADOX COM catalog by late binding,
                        // from the same Jet connection string the manager connects with.
                        Object catalog = Activator.CreateInstance(Type.GetTypeFromProgID("ADOX.Catalog"));
                        catalog.GetType().InvokeMember("Create", BindingFlags.InvokeMethod, null, catalog, new Object[] { ActiveConnection.ConnectionString });
                        break;
                    default:
                        // The SQLite file must be made here, because the connection string's
                        // FailIfMissing=True stops a connection from creating it.
                        SqliteConnection.CreateFile(_filename);
                        break;
                }
                foreach (String statement in DatabaseSchema.CreateStatements(_databaseType))
                {
                    // The text is the statement up to " (", e.g. "CREATE TABLE tblUsers". A
                    // statement without " (" makes Substring throw, so creation fails.
                    Notify(statement.Substring(0, statement.IndexOf(" (")));
                    Execute(true, statement);
                }
                // Version and default user rows go in after all the tables. A failure returns
                // false and leaves in place whatever was already created.
                Execute(true, "INSERT INTO tblVersion (DBVersion) VALUES (@p0)", DatabaseSchema.CurrentVersion);
                // The default user starts with an empty password; UpdateDefaultUserPassword finds
                // it by IsDefault = 1.
                Execute(true, "INSERT INTO tblUsers (UserName, UserPassword, IsDefault, CreatedDate) VALUES (@p0, @p1, 1, @p2)", "Default", String.Empty, DateTime.Now);
                return true;
            }, false);
        }

        /// <summary>
        /// The version stored in the database is older than the one this library creates.
        /// </summary>
        public Boolean NeedsUpgrade
        {
            get
            {
                return Run(() =>
                {
                    Object stored = Scalar(true, "SELECT MAX(DBVersion) FROM tblVersion");
                    // A missing or NULL version counts as older. Versions compare as
                    // System.Version, so "1.10" is newer than "1.9"; text that is not a version
                    // throws and reads as false.
                    return stored == null || stored == DBNull.Value || new Version((String)stored) < new Version(DatabaseSchema.CurrentVersion);
                }, false);
            }
        }

        /// <summary>
        /// Adds the tables and columns the database lacks and stores the current version.
        /// </summary>
        public void UpgradeDatabase()
        {
            // Unlike the other actions, this one rethrows after recording ErrorMessage.
            try
            {
                ErrorMessage = String.Empty;
                Notify("Upgrade to " + DatabaseSchema.CurrentVersion);
                foreach (KeyValuePair<String, List<String>> table in DatabaseSchema.Definitions(_databaseType))
                {
                    List<String> columns = Columns(table.Key);
                    // Null means the probe query failed, which is taken as a missing table, so the
                    // whole table is created.
                    if (columns == null)
                    {
                        Notify("CREATE TABLE " + table.Key);
                        Execute(true, "CREATE TABLE " + table.Key + " (" + String.Join(", ", table.Value) + ")");
                        continue;
                    }
                    foreach (String column in table.Value)
                    {
                        // A definition's name is the text before its first space, lower-cased to
                        // match Columns, e.g. "UserName VARCHAR(50)" gives "username". A
                        // definition without a space throws.
                        if (columns.Contains(column.Substring(0, column.IndexOf(' ')).ToLowerInvariant()))
                            continue;
                        Notify("ALTER TABLE " + table.Key);
                        Execute(true, DatabaseSchema.AddColumnStatement(_databaseType, table.Key, column));
                    }
                }
                // Delete and insert run on separate connections without a transaction. A failure
                // between them leaves tblVersion empty, which NeedsUpgrade reads as needing an
                // upgrade.
                Execute(true, "DELETE FROM tblVersion");
                Execute(true, "INSERT INTO tblVersion (DBVersion) VALUES (@p0)", DatabaseSchema.CurrentVersion);
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                throw;
            }
        }

        /// <summary>
        /// The database holds every table and column of the schema.
        /// </summary>
        public Boolean VerifyDatabase()
        {
            return Run(() =>
            {
                List<String> missing = new List<String>();
                foreach (KeyValuePair<String, List<String>> table in DatabaseSchema.Definitions(_databaseType))
                {
                    List<String> columns = Columns(table.Key);
                    if (columns == null)
                        missing.Add(table.Key);
                    else
                        foreach (String column in table.Value)
                            if (!columns.Contains(column.Substring(0, column.IndexOf(' ')).ToLowerInvariant()))
                                missing.Add(table.Key + "." + column.Substring(0, column.IndexOf(' ')));
                }
                // The list of missing items ends up in ErrorMessage, and the call returns false.
                if (missing.Count > 0)
                    throw new DataException("Missing in the database: " + String.Join(", ", missing));
                return true;
            }, false);
        }

        public Boolean TestConnection()
        {
            return Run(() =>
            {
                using (Open(true))
                    return true;
            }, false);
        }

        /// <summary>
        /// Connects to the server without the database (SQL Server, MySql).
        /// </summary>
        public Boolean TestServerConnection()
        {
            return Run(() =>
            {
                // For server types this connects without the database (master for SQL Server);
                // file types still open the file.
                using (Open(false))
                    return true;
            }, false);
        }

        public void DeleteDatabase()
        {
            Run(() =>
            {
                Notify("Delete " + (IsServerDatabase ? _databaseName : _filename));
                // DROP runs on a connection that is not made to the database being dropped.
                if (_databaseType == DatabaseType.MySql)
                    Execute(false, "DROP DATABASE `" + _databaseName + "`");
                else if (IsServerDatabase)
                    Execute(false, "DROP DATABASE [" + _databaseName + "]");
                else
                    File.Delete(_filename);
                return true;
            }, false);
        }

        /// <summary>
        /// The databases of the server, one a line.
        /// </summary>
        public String ServerDatabaseList
        {
            get
            {
                if (!IsServerDatabase)
                    return String.Empty;
                return Run(() =>
                {
                    List<String> names = new List<String>();
                    using (IDbConnection cn = Open(false))
                    using (IDataReader reader = ManagerHelpers.Command(cn, _databaseType == DatabaseType.MySql ? "SHOW DATABASES" : "SELECT name FROM sys.databases ORDER BY name").ExecuteReader())
                        while (reader.Read())
                            names.Add(reader.GetString(0));
                    // Returns an empty string both for file databases and on failure.
                    return String.Join("\r\n", names);
                }, String.Empty);
            }
        }

        /// <summary>
        /// 1 when the MySql server treats table names without case (lower_case_table_names not 0), as Helium's
        /// queries need; 0 when not; -1 when the server cannot be asked. Other database types: 1.
        /// </summary>
        public Int32 TestMySqlCase()
        {
            if (_databaseType != DatabaseType.MySql)
                return 1;
            // Returns -1 only when the query fails.
            return Run(() => Convert.ToInt32(Scalar(false, "SELECT @@lower_case_table_names")) != 0 ? 1 : 0, -1);
        }

        public Int32 GetUserDbCount()
        {
            // -1 means failure and is kept apart from a count of 0.
            return Run(() => Convert.ToInt32(Scalar(true, "SELECT COUNT(*) FROM tblUsers")), -1);
        }

        public void UpdateDefaultUserPassword(String newPassword)
        {
            Run(() => Execute(true, "UPDATE tblUsers SET UserPassword = @p0 WHERE IsDefault = 1", newPassword), 0);
        }

        /// <summary>
        /// Works on the file given, not on this manager's own file.
        /// </summary>
        public void ShrinkSqlCompactDb(String databaseName)
        {
            Run(() =>
            {
                using (SqlCeEngine engine = new SqlCeEngine(SqlCompactConnectionString(databaseName)))
                    engine.Shrink();
                return true;
            }, false);
        }

        private static String SqlCompactConnectionString(String filename)
        {
            // Creating, connecting and shrinking all use this one string, so their size limits
            // match.
            return "Data Source=" + filename + ";Persist Security Info=False;Max Database Size=2048;Max Buffer Size=4096";
        }

        private IDbConnection CreateConnection(Boolean withDatabase)
        {
            switch (_databaseType)
            {
                case DatabaseType.MySql:
                    MySqlConnectionStringBuilder mySql = new MySqlConnectionStringBuilder();
                    mySql.Server = _serverName;
                    // A port of 0 or less uses 3306, the MySql default.
                    mySql.Port = (UInt32)(_port > 0 ? _port : 3306);
                    mySql.UserID = _userName;
                    mySql.Password = _password;
                    // Ten seconds, so an unreachable server fails quickly.
                    mySql.ConnectionTimeout = 10;
                    if (withDatabase)
                        mySql.Database = _databaseName;
                    return new MySqlConnection(mySql.ConnectionString);
                case DatabaseType.SQLServer:
                case DatabaseType.SQLServerExpress:
                    SqlConnectionStringBuilder sqlServer = new SqlConnectionStringBuilder();
                    // SQL Server takes the port after a comma, e.g. "srv,1433"; a port of 0 leaves
                    // the data source as the server name alone.
                    sqlServer.DataSource = _port > 0 ? _serverName + "," + _port : _serverName;
                    // Without the database it connects to master, so server-level statements can
                    // run before the database exists.
                    sqlServer.InitialCatalog = withDatabase ? _databaseName : "master";
                    sqlServer.ConnectTimeout = 10;
                    // An empty user name means Windows integrated security.
                    if (_userName == String.Empty)
                        sqlServer.IntegratedSecurity = true;
                    else
                    {
                        sqlServer.UserID = _userName;
                        sqlServer.Password = _password;
                    }
                    return new SqlConnection(sqlServer.ConnectionString);
                case DatabaseType.SQLCompact:
                    return new SqlCeConnection(SqlCompactConnectionString(_filename));
                case DatabaseType.Access:
                    return new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + _filename + ";Persist Security Info=False");
                default:
                    return new SqliteConnection("Data Source=" + _filename + ";FailIfMissing=True");
            }
        }

        private IDbConnection Open(Boolean withDatabase)
        {
            // File databases have no server-level connection, so withDatabase false still opens
            // the file.
            IDbConnection cn = CreateConnection(withDatabase || !IsServerDatabase);
            cn.Open();
            return cn;
        }

        /// <summary>
        /// Each call opens and disposes its own connection, so separate calls never share a
        /// transaction.
        /// </summary>
        private Object Scalar(Boolean withDatabase, String sql, params Object[] values)
        {
            using (IDbConnection cn = Open(withDatabase))
                return ManagerHelpers.Command(cn, sql, values).ExecuteScalar();
        }

        private Int32 Execute(Boolean withDatabase, String sql, params Object[] values)
        {
            using (IDbConnection cn = Open(withDatabase))
                return ManagerHelpers.Command(cn, sql, values).ExecuteNonQuery();
        }

        /// <summary>
        /// The column names (lower case) of a table, null when it does not exist.
        /// </summary>
        private List<String> Columns(String table)
        {
            // Opening is outside the try, so a connection failure propagates instead of returning
            // null.
            using (IDbConnection cn = Open(true))
            {
                try
                {
                    // WHERE 1 = 0 returns no rows, only the column names; any error here is taken
                    // as the table missing.
                    using (IDataReader reader = ManagerHelpers.Command(cn, "SELECT * FROM " + table + " WHERE 1 = 0").ExecuteReader())
                    {
                        List<String> columns = new List<String>();
                        for (int i = 0; i < reader.FieldCount; i++)
                            columns.Add(reader.GetName(i).ToLowerInvariant());
                        return columns;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        private T Run<T>(Func<T> action, T failed)
        {
            try
            {
                // The reset means that a successful call clears the error of an earlier one.
                ErrorMessage = String.Empty;
                return action();
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return failed;
            }
        }

        private void Notify(String text)
        {
            if (_listener != null)
                _listener.NotifyClient(NotifyProgress, text);
        }
    }
}
