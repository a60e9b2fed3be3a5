using System;

namespace RenbeZo.Helium.DB.Helpers
{
    public static class ComHelpers
    {
        /// <summary>
        /// The MiB page shown in place of a page whose making failed.
        /// </summary>
        public static String GetMibErrorPage(Exception ex)
        {
            throw new NotImplementedException();
        }
    }
}
