/*
 * Runs duplicate-track and duplicate-album searches for COM clients by handing connection
 * descriptions to HeliumDuplicateFinderFacade. Each entry point builds a RegistryConnector, which
 * reads the user's stored database settings when it is constructed. It wraps that connector in a
 * list and passes the list to the facade. The Multi variants also copy a client-filled
 * IDupeFinderConnection into a ConnectionProxy and add it as a second, destination library. Only
 * the single-library track search catches exceptions, writing them to a temp log file and
 * returning false.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using Helium.Model;
using Helium.Facade;


namespace HeliumDuplicateFinderComLib
{

    public class DupeFinderComLib
    {
        #region Other stuf
        
        /// <summary>
        /// Settings a COM client passes to the Multi methods. The fixed DispIds keep late-bound
        /// calls by id stable. DatabaseType is a byte, and the Multi methods cast it to the model
        /// enum without checking it.
        /// </summary>
        [ComVisible(true), Guid("871cf5ee-c9c4-49a9-b656-3d20ac97db43")]
        public interface IDupeFinderConnection
        {
            [DispId(1)]
            byte DatabaseType { get; set; }
            [DispId(2)]
            string FileName { get; set; }
            [DispId(3)]
            string DatabaseName { get; set; }
            [DispId(4)]
            string ServerName { get; set; }
            [DispId(5)]
            string UserName { get; set; }
            [DispId(6)]
            string Password { get; set; }
            [DispId(7)]
            int Port { get; set; }
            [DispId(8)]
            string LibraryName { get; set; }
            [DispId(9)]
            int LibraryId { get; set; }
            [DispId(10)]
            bool IsSourceLibrary { get; set; }
        }

        /// <summary>
        /// Plain holder a COM client can create by its ProgId and fill in. ClassInterfaceType.None
        /// exposes only IDupeFinderConnection to COM.
        /// </summary>
        [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
        [Guid("76cfd2b8-ccb6-4f0e-9c6f-f3e23ce4fc45")]
        [ProgId("Bradevex.DupeFinderConnection")]
        public class DupeFinderConnection : IDupeFinderConnection
        {
            public byte DatabaseType { get; set; }
            public string FileName { get; set; }
            public string DatabaseName { get; set; }
            public string ServerName { get; set; }
            public string UserName { get; set; }
            public string Password { get; set; }
            public int Port { get; set; }
            public string LibraryName { get; set; }
            public int LibraryId { get; set; }
            public bool IsSourceLibrary { get; set; }
        }


        /// <summary>
        /// Every call builds a fresh facade and RegistryConnector, so nothing carries over between
        /// calls and registry changes apply on the next call.
        /// </summary>
        [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
        [Guid("e2a3d4fd-b5cd-46c0-9891-c05e31fa7feb")]
        [ProgId("Bradevex.DuplicateFinder")]
        public class DupeFinderCom : IDupeFinderCom
        {
            /// <summary>
            /// The trailing backslash lets this be appended directly to Path.GetTempPath().
            /// </summary>
            private const string folderName = @"Helium 11\";




        #region IDupeFinderCom Members

        /// <summary>
        /// The only entry point with a try/catch: any failure is logged and returned as false, so
        /// false can mean either the facade's answer or an error.
        /// </summary>
        public bool CheckForTrackDuplicates(Helium.Model.DuplicateFinderMode findMode, int thresholdValue, string folderToSearch, int userId)
        {
            try
            {
                HeliumDuplicateFinderFacade df = new HeliumDuplicateFinderFacade();
                RegistryConnector regConn = new RegistryConnector();
                List<IConnectionProxy> libConns = new List<IConnectionProxy>();
                libConns.Add(regConn);
                return df.CreateTracksDuplicatesFinder(libConns, findMode, thresholdValue, userId, folderToSearch, false);
            }
            catch (Exception ex)
            {
                LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// No try/catch here, so exceptions from the registry read or the facade reach the COM
        /// caller unlogged.
        /// </summary>
        public bool CheckForAlbumDuplicates(Helium.Model.DuplicateAlbumFinderMode findMode, int thresholdValue, string folderToSearch, int userId)
        {
            HeliumDuplicateFinderFacade df = new HeliumDuplicateFinderFacade();
            RegistryConnector regConn = new RegistryConnector();
            List<IConnectionProxy> libConns = new List<IConnectionProxy>();
            libConns.Add(regConn);
            return df.CreateAlbumDuplicatesFinder(libConns, findMode, thresholdValue, userId, folderToSearch, false);
        }

        /// <summary>
        /// Compares the registry library, marked as source with id 1, against the database
        /// described by dest. The source is added to the list first and the destination second.
        /// </summary>
        public bool CheckForTrackDuplicatesMulti(Helium.Model.DuplicateFinderMode findMode, int thresholdValue, string folderToSearch, int userId, IDupeFinderConnection dest)
        {
            HeliumDuplicateFinderFacade df = new HeliumDuplicateFinderFacade();
            RegistryConnector regConn = new RegistryConnector();
            regConn.IsSourceLibrary = true;
            regConn.LibraryId = 1;
            List<IConnectionProxy> libConns = new List<IConnectionProxy>();
            libConns.Add(regConn);
            // A null dest throws on the first field copy, before any search starts.
            ConnectionProxy destConn = new ConnectionProxy();
            destConn.DatabaseName = dest.DatabaseName;
            destConn.DatabaseType = (DatabaseType)dest.DatabaseType;
            destConn.FileName = dest.FileName;
            destConn.IsSourceLibrary = dest.IsSourceLibrary;
            destConn.LibraryId = dest.LibraryId;
            destConn.LibraryName = dest.LibraryName;
            destConn.Password = dest.Password;
            destConn.Port = dest.Port;
            destConn.ServerName = dest.ServerName;
            destConn.UserName = dest.UserName;
            // These overrides replace the values just copied from dest, so the client's
            // LibraryName, IsSourceLibrary and LibraryId are ignored. The destination is always
            // named "Destination library", marked non-source and given id 0.
            destConn.LibraryName = "Destination library";
            destConn.IsSourceLibrary = false;
            destConn.LibraryId = 0;
            libConns.Add(destConn);
            return df.CreateTracksDuplicatesFinder(libConns, findMode, thresholdValue, userId, folderToSearch, false);
        }

        /// <summary>
        /// Builds the same two connections as the track variant, and errors likewise propagate.
        /// </summary>
        public bool CheckForAlbumDuplicatesMulti(Helium.Model.DuplicateAlbumFinderMode findMode, int thresholdValue, string folderToSearch, int userId, IDupeFinderConnection dest)
        {
            HeliumDuplicateFinderFacade df = new HeliumDuplicateFinderFacade();
            RegistryConnector regConn = new RegistryConnector();
            regConn.IsSourceLibrary = true;
            regConn.LibraryId = 1;
            List<IConnectionProxy> libConns = new List<IConnectionProxy>();
            libConns.Add(regConn);
            ConnectionProxy destConn = new ConnectionProxy();
            destConn.DatabaseName = dest.DatabaseName;
            destConn.DatabaseType = (DatabaseType)dest.DatabaseType;
            destConn.FileName = dest.FileName;
            destConn.IsSourceLibrary = dest.IsSourceLibrary;
            destConn.LibraryId = dest.LibraryId;
            destConn.LibraryName = dest.LibraryName;
            destConn.Password = dest.Password;
            destConn.Port = dest.Port;
            destConn.ServerName = dest.ServerName;
            destConn.UserName = dest.UserName;
            destConn.LibraryName = "Destination library";
            destConn.IsSourceLibrary = false;
            destConn.LibraryId = 0;
            libConns.Add(destConn);
            return df.CreateAlbumDuplicatesFinder(libConns, findMode, thresholdValue, userId, folderToSearch, false);
        }

        #endregion

        /// <summary>
        /// Creates the folder first because StreamWriter does not create missing directories. The
        /// true argument appends each entry instead of overwriting the file.
        /// </summary>
        private void LogError(Exception ex)
        {
            Directory.CreateDirectory(Path.GetTempPath() + folderName);
            using (StreamWriter sw = new StreamWriter(string.Format("{0}{1}{2}", Path.GetTempPath(), folderName, "\\comerror.log"), true))
            {

                // The constructor text has no newline, so the timestamp lands on the header's
                // line. A missing inner exception still writes an empty line.
                StringBuilder sb = new StringBuilder("-------- ERROR --------");
                sb.AppendLine(DateTime.Now.ToString());
                sb.AppendLine(ex.Message);
                sb.AppendLine(ex.InnerException != null ? ex.InnerException.Message : "");
                sb.AppendLine(ex.StackTrace);
                sw.Write(sb.ToString());
            }


        }
    }

        #endregion

        /// <summary>
        /// The DispIds here are the ids late-bound clients resolve, so changing them breaks
        /// existing callers.
        /// </summary>
        [ComVisible(true)]
        [Guid("2fb1df09-c3f6-4f78-841a-a48ad4bba4aa")]
        public interface IDupeFinderCom
        {
            [DispId(1)]
            bool CheckForTrackDuplicates(Helium.Model.DuplicateFinderMode findMode, int thresholdValue, string folderToSearch, int userId);

            [DispId(2)]
            bool CheckForAlbumDuplicates(Helium.Model.DuplicateAlbumFinderMode findMode, int thresholdValue, string folderToSearch, int userId);

            [DispId(3)]
            bool CheckForTrackDuplicatesMulti(Helium.Model.DuplicateFinderMode findMode, int thresholdValue, string folderToSearch, int userId, IDupeFinderConnection dest);

            [DispId(4)]
            bool CheckForAlbumDuplicatesMulti(Helium.Model.DuplicateAlbumFinderMode findMode, int thresholdValue, string folderToSearch, int userId, IDupeFinderConnection dest);
        }
    }
}
