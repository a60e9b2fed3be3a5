using System;

namespace Helium.DuplicateFinder.Dal.Helpers
{
    /// <summary>
    /// Some helpers to map database values.
    /// </summary>
    public static class DalUtils
    {
        /// <summary>
        /// Map db to string.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string GetString(object obj)
        {
            if (obj != DBNull.Value)
            {
                // A null reference passes the DBNull check and comes back as null.
                return (string)obj;
            }

            return string.Empty;
        }

        /// <summary>
        /// Map db to int, for a db null the fault return value is returned, in case of error a 0 is returned
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="faultReturnValue"></param>
        /// <returns></returns>
        public static int GetInt(object obj, int faultReturnValue = 0)
        {
            try
            {
                // The cast unboxes, so the value must be boxed as int; a boxed long or short
                // throws and the catch returns 0.
                return obj == DBNull.Value ? faultReturnValue : (int)obj;
            }
            catch (Exception)
            {
                // Any failure returns 0, not faultReturnValue, which applies only to DBNull.
                return 0;
            }
        }

        /// <summary>
        /// Map db to decimal, in case of error a 0 is returned
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="faultReturnValue"></param>
        /// <returns></returns>
        public static decimal GetDecimal(object obj, int faultReturnValue = 0)
        {
            try
            {
                // faultReturnValue is an int widened to decimal; a boxed double throws here.
                return obj == DBNull.Value ? faultReturnValue : (decimal)obj;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Map db to short value. If mapping fails the fault return value is returned.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="faultReturnValue"> </param>
        /// <returns></returns>
        public static short GetInt16(object obj, short faultReturnValue = 0)
        {
            if (obj != DBNull.Value)
            {
                // Nothing is caught here, so a value not boxed as short throws to the caller.
                return (short)obj;
            }

            return faultReturnValue;
        }

        internal static byte GetByte(object obj)
        {
            if(obj != DBNull.Value)
            {
                return (byte)obj;
            }
            return 0;
        }
    }
}
