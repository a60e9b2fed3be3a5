/*
 * Runs track or album duplicate searches over several libraries and saves any result to a file in
 * a per-user temporary folder. Each public method turns the connection proxies into
 * LibraryConnection objects and passes them to the matching business class. A non-null result is
 * written through DuplicateUtils.GenerateFile, and the method reports success as a boolean. Any
 * exception is appended to an error log in the same folder and turned into false. The folder path
 * is worked out and created again on every use, so nothing is kept between calls.
 */
using System.Collections.Generic;
using Helium.DuplicateFinder.Business;
using Helium.Model;
using System.IO;
using System.Linq;
using System;
using Helium.DuplicateFinder.Common;
using Microsoft.Win32;

namespace Helium.Facade
{
    public class HeliumDuplicateFinderFacade : IHeliumDuplicateFacade
    {
        const string folderName = "Helium 11\\";

        /// <summary>
        /// Starts from the system temp path, replaced by the current user's Temporary registry
        /// value when that exists. The folder name is appended by plain concatenation, so the
        /// registry value must end with a backslash. CreateDirectory does nothing when the folder
        /// already exists.
        /// </summary>
        private string GetHMMTempPath
        {
            get
            {
                string tempPath = Path.GetTempPath();

                const string value_name = "Temporary";
                RegistryKey rkey = Registry.CurrentUser;
                rkey = rkey.OpenSubKey(HMMRegistryPathPaths);
                if (rkey != null)
                {
                    object diskValue = rkey.GetValue(value_name);
                    if (diskValue != null)
                    {
                        tempPath = (string)diskValue;
                    }
                    rkey.Close();
                }

                tempPath += folderName;

                Directory.CreateDirectory(tempPath);
                return tempPath;
            }
        }

        private static string HMMRegistryPathPaths = @"Software\Bradevex Software\Helium 11\Preferences\Paths";

        public bool CreateTracksDuplicatesFinder(List<IConnectionProxy> connections, DuplicateFinderMode mode, int thresholdValue, int userId, string folder,bool useSoundexBlackList)
        {
            try
            {
            var connectionsList = GenerateConnections(connections);
            var findDuplicates = new TracksBusiness();

            var dupResults = findDuplicates.FindDuplicatesInLibraries(mode, connectionsList, userId, thresholdValue, folder, useSoundexBlackList);

            // A null result writes no file but still returns true, so true does not promise that
            // dupresult.dat exists or is from this run.
            if (dupResults != null)
            {
                string tempPath = GetHMMTempPath;
                var dupPath = Path.Combine(tempPath, "dupresult.dat");

                DuplicateUtils.GenerateFile(dupResults, dupPath);
            }

            return true;
            }
            catch (Exception ex)
            {
                LogError(ex);
                return false;
            }
        }

        private void LogError(Exception ex)
        {
            // Opened in append mode, so the entries from successive failures build up in one file.
            using (var file = new StreamWriter(string.Format("{0}{1}", GetHMMTempPath, "\\error.log"), true))
            {
                var sb = new System.Text.StringBuilder("-------- ERROR --------");

                sb.AppendLine(DateTime.Now.ToString());
                sb.AppendLine(ex.Message);
                sb.AppendLine(ex.InnerException != null ? ex.InnerException.Message : "");
                sb.AppendLine(ex.StackTrace);

                file.Write(sb.ToString());
            }

        }

        /// <summary>
        /// Follows the same flow as the track search, but the options travel in a
        /// DuplicateAlbumFinderSettings object and the result goes to dupalbumresult.dat.
        /// </summary>
        public bool CreateAlbumDuplicatesFinder(List<IConnectionProxy> connections, DuplicateAlbumFinderMode mode, int thresholdValue, int userId, string folder,bool useSoundexBlackList = true)
        {
            try
            {
            var connectionsList = GenerateConnections(connections);
            var findDuplicates = new AlbumBusiness();

            var settings = new DuplicateAlbumFinderSettings()
            {
                Libraries = connectionsList,
                Mode = mode,
                Folder = folder,
                ThresholdValue = thresholdValue,
                UseSoundexBlackList = useSoundexBlackList
            };

            var dupResults = findDuplicates.FindDuplicates(settings);

            if (dupResults != null)
            {
                var tempPath = GetHMMTempPath;
                var dupPath = Path.Combine(tempPath, "dupalbumresult.dat");

                DuplicateUtils.GenerateFile(dupResults, dupPath);
            }

            return true;
            }
            catch (Exception ex)
            {
                LogError(ex);
                return false;
            }
        }

        private static List<LibraryConnection> GenerateConnections(IEnumerable<IConnectionProxy> connections)
        {
            // Maps each proxy to one connection, keeping the order; an empty list gives an empty
            // list. A null list throws inside the callers' try blocks, so those calls end up
            // returning false.
            return connections.Select(ConnectionHelper.GenerateConnection).ToList();
        }
    }
}
