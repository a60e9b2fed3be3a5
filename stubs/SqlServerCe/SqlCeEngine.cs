// STAND-IN: System.Data.SqlServerCe (SQL Server Compact, Windows only, not served): SqlCeEngine, the members
// the database library calls; the "Data Source" file is an SQLite file (as SqlCeConnection opens it).
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeEngine : IDisposable
    {
        private readonly string _file;

        public SqlCeEngine(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            _file = (string)builder["Data Source"];
        }

        public void CreateDatabase()
        {
            if (IO.File.Exists(_file))
                throw new InvalidOperationException("The database file already exists: " + _file);
            SqliteConnection.CreateFile(_file);
        }

        public void Shrink()
        {
            using (var cn = new SqliteConnection("Data Source=" + _file))
            {
                cn.Open();
                using (var cmd = new SqliteCommand("VACUUM", cn))
                    cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Empty in this stub, which holds only a file name; the real SqlCeEngine releases its
        /// resources here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
