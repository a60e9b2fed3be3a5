// STAND-IN: System.Data.SqlServerCe (SQL Server Compact, Windows only, not served): SqlCeConnection and
// SqlCeCommand and SqlCeDataReader, handing on to SQLite through Mono.Data.Sqlite; the "Data Source" file is opened as an SQLite file.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection : IDbConnection
    {
        internal readonly SqliteConnection Inner;

        public SqlCeConnection(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            // Only Data Source is taken from the connection string and every other keyword is
            // dropped; ConnectionString then reads back the SQLite form, where SQL Server Compact
            // returns the string it was given.
            Inner = new SqliteConnection("Data Source=" + builder["Data Source"]);
        }

        public string ConnectionString { get { return Inner.ConnectionString; } set { Inner.ConnectionString = value; } }
        public int ConnectionTimeout { get { return Inner.ConnectionTimeout; } }
        public string Database { get { return Inner.Database; } }
        public ConnectionState State { get { return Inner.State; } }
        public IDbTransaction BeginTransaction() { return Inner.BeginTransaction(); }
        public IDbTransaction BeginTransaction(IsolationLevel il) { return Inner.BeginTransaction(il); }
        public void ChangeDatabase(string databaseName) { Inner.ChangeDatabase(databaseName); }
        public void Close() { Inner.Close(); }
        public IDbCommand CreateCommand() { return new SqlCeCommand(null, this); }
        public void Open() { Inner.Open(); }
        public void Dispose() { Inner.Dispose(); }
    }

    public class SqlCeCommand : IDbCommand
    {
        private readonly SqliteCommand _inner;
        private SqlCeConnection _connection;

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            _connection = connection;
            // A null connection throws here, where SQL Server Compact accepts one and lets
            // Connection be set later.
            _inner = new SqliteCommand(commandText, connection.Inner);
        }

        public string CommandText { get { return _inner.CommandText; } set { _inner.CommandText = value; } }
        public int CommandTimeout { get { return _inner.CommandTimeout; } set { _inner.CommandTimeout = value; } }
        public CommandType CommandType { get { return _inner.CommandType; } set { _inner.CommandType = value; } }
        public IDbConnection Connection { get { return _connection; } set { _connection = (SqlCeConnection)value; _inner.Connection = _connection.Inner; } }
        public IDataParameterCollection Parameters { get { return _inner.Parameters; } }
        public IDbTransaction Transaction { get { return _inner.Transaction; } set { _inner.Transaction = (SqliteTransaction)value; } }
        public UpdateRowSource UpdatedRowSource { get { return _inner.UpdatedRowSource; } set { _inner.UpdatedRowSource = value; } }
        public void Cancel() { _inner.Cancel(); }
        public IDbDataParameter CreateParameter() { return _inner.CreateParameter(); }
        public int ExecuteNonQuery() { return _inner.ExecuteNonQuery(); }
        public IDataReader ExecuteReader() { return new SqlCeDataReader(_inner.ExecuteReader()); }
        public IDataReader ExecuteReader(CommandBehavior behavior) { return new SqlCeDataReader(_inner.ExecuteReader(behavior)); }
        public object ExecuteScalar() { return _inner.ExecuteScalar(); }
        public void Prepare() { _inner.Prepare(); }
        public void Dispose() { _inner.Dispose(); }
    }
}
