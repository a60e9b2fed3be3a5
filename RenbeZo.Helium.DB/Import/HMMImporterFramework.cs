/*
 * Finds importer classes in the DLLs of a folder, creates one instance of each and keeps them in a
 * list. importerCount, getImporter and ImportData all address importers by their index in that
 * list. loadAvailableImporters must run first, and it clears the list each time, so indexes from
 * an earlier load stop holding. ImportData hands each importer the listener set by SetListener, or
 * null if none was set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace RenbeZo.Helium.DB.Import
{
    /// <summary>
    /// One importer found in an importer DLL.
    /// </summary>
    public class HMMImporter
    {
        public String ImporterName { get; set; }
        public String Filename { get; set; }
        public IHMMImportInterface Importer { get; set; }
    }

    /// <summary>
    /// Loads the importers (classes implementing IHMMImportInterface) of the DLLs of a folder and runs them
    /// with the notification object.
    /// </summary>
    public class HMMImporterFramework
    {
        private readonly List<HMMImporter> _importers = new List<HMMImporter>();
        private IHMMImportNotification _listener;

        public void SetListener(IHMMImportNotification listener)
        {
            _listener = listener;
        }

        public void loadAvailableImporters(String importerPath)
        {
            _importers.Clear();
            foreach (String file in Directory.GetFiles(importerPath, "*.dll"))
            {
                Type[] types;
                try
                {
                    // GetTypes fails when any type of the DLL cannot be loaded, and then the whole
                    // DLL is skipped, just like a file that is not an assembly.
                    types = Assembly.LoadFrom(file).GetTypes();
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (Type type in types)
                {
                    if (type.IsClass && !type.IsAbstract && typeof(IHMMImportInterface).IsAssignableFrom(type))
                    {
                        // The type needs a public constructor without parameters.
                        IHMMImportInterface importer = (IHMMImportInterface)Activator.CreateInstance(type);
                        _importers.Add(new HMMImporter { ImporterName = importer.ImporterName(), Filename = file, Importer = importer });
                    }
                }
            }
        }

        public Int32 importerCount()
        {
            return _importers.Count;
        }

        public HMMImporter getImporter(Int32 index)
        {
            return _importers[index];
        }

        public Boolean ImportData(Int32 index)
        {
            return _importers[index].Importer.importData(_listener);
        }

        public Boolean ImportDataByFilename(String filename)
        {
            // A name matches either the full path recorded while loading or just its file name,
            // ignoring case. The first match wins, and no match returns false without importing
            // anything.
            Int32 index = _importers.FindIndex(i => String.Equals(i.Filename, filename, StringComparison.OrdinalIgnoreCase)
                                                  || String.Equals(Path.GetFileName(i.Filename), filename, StringComparison.OrdinalIgnoreCase));
            return index >= 0 && ImportData(index);
        }
    }
}
