// STAND-IN: System.Data.SqlServerCe.SqlCeDataReader (SQL Server Compact, not served), reading an SQLite result:
// SQL Compact's INT is 32 bits, so a column declared INT... (as "INT IDENTITY(1,1)") reads as Int32, not SQLite's Int64.
using System.Data;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeDataReader : IDataReader
    {
        private readonly SqliteDataReader _inner;

        internal SqlCeDataReader(SqliteDataReader inner)
        {
            _inner = inner;
        }

        public object GetValue(int i)
        {
            object value = _inner.GetValue(i);
            // The prefix test also matches INTEGER and any other type name beginning with INT, and
            // a long outside the Int32 range wraps in the unchecked cast.
            return value is long && _inner.GetDataTypeName(i).StartsWith("INT", StringComparison.OrdinalIgnoreCase) ? (object)(int)(long)value : value;
        }

        public object this[int i] { get { return GetValue(i); } }
        public object this[string name] { get { return GetValue(_inner.GetOrdinal(name)); } }
        public int GetValues(object[] values) { int n = Math.Min(values.Length, FieldCount); for (int i = 0; i < n; i++) values[i] = GetValue(i); return n; }
        public int Depth { get { return _inner.Depth; } }
        public bool IsClosed { get { return _inner.IsClosed; } }
        public int RecordsAffected { get { return _inner.RecordsAffected; } }
        public int FieldCount { get { return _inner.FieldCount; } }
        public void Close() { _inner.Close(); }
        public DataTable GetSchemaTable() { return _inner.GetSchemaTable(); }
        public bool NextResult() { return _inner.NextResult(); }
        public bool Read() { return _inner.Read(); }
        public void Dispose() { _inner.Dispose(); }
        public bool GetBoolean(int i) { return _inner.GetBoolean(i); }
        public byte GetByte(int i) { return _inner.GetByte(i); }
        public long GetBytes(int i, long offset, byte[] buffer, int bufferOffset, int length) { return _inner.GetBytes(i, offset, buffer, bufferOffset, length); }
        public char GetChar(int i) { return _inner.GetChar(i); }
        public long GetChars(int i, long offset, char[] buffer, int bufferOffset, int length) { return _inner.GetChars(i, offset, buffer, bufferOffset, length); }
        public IDataReader GetData(int i) { return _inner.GetData(i); }
        public string GetDataTypeName(int i) { return _inner.GetDataTypeName(i); }
        public DateTime GetDateTime(int i) { return _inner.GetDateTime(i); }
        public decimal GetDecimal(int i) { return _inner.GetDecimal(i); }
        public double GetDouble(int i) { return _inner.GetDouble(i); }
        public Type GetFieldType(int i) { return _inner.GetFieldType(i); }
        public float GetFloat(int i) { return _inner.GetFloat(i); }
        public Guid GetGuid(int i) { return _inner.GetGuid(i); }
        public short GetInt16(int i) { return _inner.GetInt16(i); }
        public int GetInt32(int i) { return _inner.GetInt32(i); }
        public long GetInt64(int i) { return _inner.GetInt64(i); }
        public string GetName(int i) { return _inner.GetName(i); }
        public int GetOrdinal(string name) { return _inner.GetOrdinal(name); }
        public string GetString(int i) { return _inner.GetString(i); }
        public bool IsDBNull(int i) { return _inner.IsDBNull(i); }
    }
}
