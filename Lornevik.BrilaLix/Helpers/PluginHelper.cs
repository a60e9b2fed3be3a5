using System.IO;

namespace Lornevik.BrilaLix.Helpers
{
    public static class PluginHelper
    {
        /// <summary>
        /// The folder the plug-ins save downloaded pictures in, ending with a separator
        /// </summary>
        public static string GetPictureTempPath()
        {
            // Path.GetTempPath already ends with a directory separator, as the summary requires.
            return Path.GetTempPath();
        }
    }
}
