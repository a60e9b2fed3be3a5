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
            // IsDefault DESC puts a default user first and User_ID breaks ties, so with none
            // marked the lowest id wins.
            List<Int32> ids = ManagerHelpers.Query(connection, "SELECT User_ID FROM tblUsers ORDER BY IsDefault DESC, User_ID", r => Int(r, 0));
            return ids.Count > 0 ? ids[0] : 0;
        }

        public static Int32 Int(IDataRecord record, int i)
        {
            // A NULL column gives 0, which callers cannot tell from a stored 0.
            return record.IsDBNull(i) ? 0 : Convert.ToInt32(record[i]);
        }

        public static String Str(IDataRecord record, int i)
        {
            return record.IsDBNull(i) ? null : Convert.ToString(record[i]);
        }
    }
}
