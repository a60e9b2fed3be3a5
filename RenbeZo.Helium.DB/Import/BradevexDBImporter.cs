using System;
using System.Runtime.InteropServices;
using RenbeZo.Helium.DB.COM;

namespace RenbeZo.Helium.DB.Import
{
    /// <summary>
    /// An importer as the host sees it: its name and its DLL.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class BradevexDBImporter : IBradevexDBImporter
    {
        /// <summary>
        /// With ClassInterfaceType.None, COM clients reach these only through IBradevexDBImporter.
        /// </summary>
        public String ImporterName { get; set; }
        public String Filename { get; set; }
    }
}
