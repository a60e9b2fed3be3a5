using System;
using System.Data;

namespace RenbeZo.Helium.DB.Helpers
{
    public static class WSHelpers
    {
        /// <summary>
        /// The id of the library's default user.
        /// </summary>
        public static Int32 GetDefaultUserID(IDbConnection connection)
        {
            throw new NotImplementedException();
        }
    }
}
