using System.IO;
using RenbeZo.Helium.DB.Import;

namespace TestImporter
{
    /// <summary>
    /// Imports the names of the files of the folder in HELIUM_IMPORT_FOLDER (the temp folder when unset),
    /// telling each one to the notification object.
    /// </summary>
    public class FolderImporter : IHMMImportInterface
    {
        public string ImporterName()
        {
            return "Folder importer";
        }

        public bool importData(IHMMImportNotification notificationObject)
        {
            string folder = System.Environment.GetEnvironmentVariable("HELIUM_IMPORT_FOLDER") ?? Path.GetTempPath();
            string[] files = Directory.GetFiles(folder);
            foreach (string file in files)
                notificationObject.ImportNotification(1, Path.GetFileName(file));
            notificationObject.ImportNotification(2, files.Length + " files");
            return true;
        }
    }
}
