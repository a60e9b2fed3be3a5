using System;
using System.Collections.Generic;
using System.Data;

namespace RenbeZo.Helium.DB.Helpers
{
    public static class WSHelpers
    {
        /// <summary>
        /// The id of the library's default user (IsDefault), else of its first user; 0 when it has none.
        /// </summary>
        public static Int32 GetDefaultUserID(IDbConnection connection)
        {
            List<Int32> ids = Query(connection, "SELECT User_ID FROM tblUsers ORDER BY IsDefault DESC, User_ID", r => Int(r, 0));
            return ids.Count > 0 ? ids[0] : 0;
        }

        /// <summary>
        /// Runs the query, its arguments bound to @p0, @p1, ... in order, and makes one item of each row.
        /// </summary>
        public static List<T> Query<T>(IDbConnection connection, String sql, Func<IDataRecord, T> item, params Object[] args)
        {
            List<T> result = new List<T>();
            Boolean open = connection.State == ConnectionState.Open;
            if (!open)
                connection.Open();
            try
            {
                using (IDbCommand command = ManagerHelpers.Command(connection, sql, args))
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        result.Add(item(reader));
                }
            }
            finally
            {
                if (!open)
                    connection.Close();
            }
            return result;
        }

        public static Int32 Int(IDataRecord record, int i)
        {
            return record.IsDBNull(i) ? 0 : Convert.ToInt32(record[i]);
        }

        public static String Str(IDataRecord record, int i)
        {
            return record.IsDBNull(i) ? null : Convert.ToString(record[i]);
        }
    }
}
