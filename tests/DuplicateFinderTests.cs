/*
 * Builds two MariaDB databases with Fill and checks which groups of tracks and albums the
 * duplicate finder reports from them. It compares two paths. One is the COM entry point
 * DupeFinderCom, which reads library A's connection from registry values written by RegistryFinder
 * and writes its groups as tab-separated lines to result files. The other is TracksBusiness and
 * AlbumBusiness, called directly with LibraryConnection objects. ResultGroups or Groups, through
 * Sorted, reduce either output to one canonical string, so a single string comparison checks every
 * group. The tests share the databases and the registry key, and each COM test first deletes the
 * old result files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Helium.DuplicateFinder.Business;
using Helium.DuplicateFinder.Common;
using Helium.DuplicateFinder.Dal;
using Helium.Model;
using HeliumDuplicateFinderComLib;
using Microsoft.Win32;
using MySql.Data.MySqlClient;
using RenbeZo.Helium.DB.Schema;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The duplicate finder on two MariaDB libraries: A (the registry's, the source) and B (a destination).
    /// </summary>
    public class DuplicateFinderTests
    {
        /// <summary>
        /// Each connection setting is read from an environment variable and falls back to a local
        /// default when the variable is unset, so the tests can target another server without code
        /// changes.
        /// </summary>
        private static readonly string Server = Environment.GetEnvironmentVariable("HELIUM_DB_SERVER") ?? "127.0.0.1";
        private static readonly string User = Environment.GetEnvironmentVariable("HELIUM_DB_USER") ?? "helium";
        private static readonly string Password = Environment.GetEnvironmentVariable("HELIUM_DB_PASSWORD") ?? "helium";
        /// <summary>
        /// Temporary is also written to the registry as the finder's temporary path, and
        /// ResultFolder is the subfolder under it where the result files are read, so the two must
        /// stay in step.
        /// </summary>
        private static readonly string Temporary = Path.Combine(Path.GetTempPath(), "helium_dup_tests/");
        private static readonly string ResultFolder = Temporary + "Helium 11\\";

        // Tracks of A: 1, 2 Yesterday (The Beatles), 3 Yesterdy (Beatles), 4 Yesterday (Live), 5 Yesterday (Matt Monro),
        // 6, 7 Intro (Band X, Band Y), 8 Hey Jude, 9 and 10 two titles of one recording (database id mb-help), 11, 12 untitled (left out).
        // Albums of A: 1 Help! (320 kbps) and 2 Help (128 kbps), 3 Help! (Live), 4 Rubber Soul, 5 and 6 Revolver with the same track ids.
        private static readonly string[] LibraryA =
        {
            "INSERT INTO tblAlbums (Album_ID, AlbumName, AlbumSubtitle, AlbumArtist, AlbumPath) VALUES (1,'Help!','','The Beatles','/music/a/'), " +
                "(2,'Help','','The Beatles','/music/b/'), (3,'Help!','Live','The Beatles','/music/c/'), (4,'Rubber Soul','','The Beatles','/music/c/'), " +
                "(5,'Revolver','','The Beatles','/music/a/'), (6,'Revolver','2009 Remaster','The Beatles','/music/c/')",
            "INSERT INTO tblDetail (Detail_ID, Album_ID, Title, Artist, Path, FileName, Bitrate) VALUES (1,1,'Yesterday','The Beatles','/music/a/','1.mp3',320), " +
                "(2,2,'Yesterday','The Beatles','/music/b/','2.mp3',128), (3,2,'Yesterdy','Beatles','/music/b/','3.mp3',128), " +
                "(4,3,'Yesterday (Live)','The Beatles','/music/c/','4.mp3',320), (5,4,'Yesterday','Matt Monro','/music/c/','5.mp3',320), " +
                "(6,1,'Intro','Band X','/music/a/','6.mp3',320), (7,2,'Intro','Band Y','/music/b/','7.mp3',128), (8,4,'Hey Jude','The Beatles','/music/c/','8.mp3',320), " +
                "(9,5,'Help','The Beatles','/music/a/','9.mp3',320), (10,6,'Help! - 2009 Remaster','The Beatles','/music/c/','10.mp3',320), " +
                "(11,4,'','Band Z','/music/c/','11.mp3',320), (12,4,'','Band W','/music/c/','12.mp3',320)",
            "INSERT INTO tblRating (Detail_ID, User_ID, Rating) VALUES (1,1,5), (2,1,3), (3,1,0), (4,1,0), (5,1,0), (6,1,0), (7,1,0), (8,1,4), (9,1,0), (10,1,0), (11,1,0), (12,1,0), " +
                "(1,2,1), (2,2,2), (8,2,3)",
            "INSERT INTO tblID (IDType, ID, ReferenceID) VALUES (1,'mb-help',9), (1,'mb-help',10), (5,'disc-r',9), (5,'disc-r',10), (1,'mb-hey-jude',8)",
            "INSERT INTO tbltemplates (TemplateType, TemplateData) VALUES ('soundexblacklist','Intro,Untitled'), ('specialwordlist','Live,Remix')"
        };

        // B: 1 Hey Jude and album Rubber Soul, as in A; 2 and 3 Something, duplicates within B only.
        private static readonly string[] LibraryB =
        {
            "INSERT INTO tblAlbums (Album_ID, AlbumName, AlbumSubtitle, AlbumArtist, AlbumPath) VALUES (1,'Rubber Soul','','The Beatles','/b/')",
            "INSERT INTO tblDetail (Detail_ID, Album_ID, Title, Artist, Path, FileName, Bitrate) VALUES (1,1,'Hey Jude','The Beatles','/b/','1.mp3',192), " +
                "(2,1,'Something','The Beatles','/b/','2.mp3',192), (3,1,'Something','The Beatles','/b/','3.mp3',192)",
            "INSERT INTO tblRating (Detail_ID, User_ID, Rating) VALUES (1,1,0), (2,1,0), (3,1,0)"
        };

        /// <summary>
        /// Static initializers run once, in declaration order, so A's database is rebuilt before
        /// B's when the type is first used. Every test then reads the same rows without changing
        /// them. A is library 1 and the source, and B is library 0. Groups relies on B being 0 to
        /// prefix its ids with "0:".
        /// </summary>
        private static readonly LibraryConnection A = Fill("helium_dup_a", 1, true, LibraryA);
        private static readonly LibraryConnection B = Fill("helium_dup_b", 0, false, LibraryB);

        /// <summary>
        /// Connects without a database so it can drop and recreate it. On one connection it runs
        /// drop, create and USE, then the schema's CREATE statements, then the inserts. USE must
        /// come before the schema so the tables land in the new database. The returned connection
        /// string, unlike the one used here, names the database.
        /// </summary>
        private static LibraryConnection Fill(string database, int id, bool source, string[] inserts)
        {
            using (var cn = new MySqlConnection(string.Format("SERVER={0};USER ID={1};PASSWORD={2}", Server, User, Password)))
            {
                cn.Open();
                var statements = new[] { "DROP DATABASE IF EXISTS " + database, "CREATE DATABASE " + database, "USE " + database };
                foreach (string sql in statements.Concat(DatabaseSchema.CreateStatements(DatabaseType.MySql)).Concat(inserts))
                {
                    // A failing statement throws inside the static initializer, so the type fails
                    // to initialize and every test of the class fails instead of running on
                    // partial data.
                    new MySqlCommand(sql, cn).ExecuteNonQuery();
                }
            }
            return new LibraryConnection
            {
                ConnectionString = string.Format("SERVER={0};DATABASE={1};USER ID={2};PASSWORD={3};PORT=3306", Server, database, User, Password),
                DatabaseType = DatabaseType.MySql, LibraryId = id, IsSource = source, LibraryName = database
            };
        }

        /// <summary>
        /// The registry values that the host keeps for the user and RegistryConnector reads: library A on MariaDB.
        /// </summary>
        private static DupeFinderComLib.DupeFinderCom RegistryFinder()
        {
            // CreateSubKey opens the key when it already exists, so repeated calls overwrite the
            // same values under the current user.
            RegistryKey preferences = Registry.CurrentUser.CreateSubKey(@"Software\Bradevex Software\Helium 11\Preferences");
            RegistryKey paths = preferences.CreateSubKey("Paths");
            paths.SetValue("Recent Database", "");
            paths.SetValue("Temporary", Temporary);
            preferences.SetValue("DatabaseType", 3);
            preferences.SetValue("DatabaseName", "helium_dup_a");
            preferences.SetValue("DatabaseServerName", Server);
            preferences.SetValue("DatabaseUserName", User);
            preferences.SetValue("DatabasePort", 3306);
            // The password is stored as bytes: each char returned by EncryptDecryptPassword is
            // cast to a byte, keeping only its low 8 bits.
            preferences.SetValue("DatabasePassword", new RegistryConnector().EncryptDecryptPassword(Password).Select(c => (byte)c).ToArray());
            preferences.Close();
            paths.Close();
            // Result files left by an earlier test are deleted, so an assertion cannot pass on
            // output the current call did not write.
            foreach (string file in new[] { "dupresult.dat", "dupalbumresult.dat" }.Select(f => Path.Combine(ResultFolder, f)).Where(File.Exists))
            {
                File.Delete(file);
            }
            // The finder is created only after every registry value above is written.
            return new DupeFinderComLib.DupeFinderCom();
        }

        /// <summary>
        /// Splits each result line on tabs and groups lines on field 0. Field 3 becomes the item
        /// and, with withLibrary, field 1 is put in front as its library, giving items such as
        /// "1:8". For example, two lines sharing field 0 with ids 9 and 10 become the group "9,10".
        /// </summary>
        private static string ResultGroups(string file, bool withLibrary)
        {
            return Sorted(File.ReadAllLines(Path.Combine(ResultFolder, file)).Select(l => l.Split('\t')).GroupBy(f => f[0])
                .Select(g => g.Select(f => withLibrary ? f[1] + ":" + f[3] : f[3])));
        }

        /// <summary>
        /// Ids of library 0 get a "0:" prefix so B's track 1 and A's track 1 stay apart, while
        /// other libraries' ids are written bare.
        /// </summary>
        private static string Groups(List<List<Detail>> groups)
        {
            return Sorted(groups.Select(g => g.Select(d => d.LibraryId == 0 ? "0:" + d.Id : d.Id.ToString())));
        }

        private static string Groups(List<List<Album>> groups)
        {
            return Sorted(groups.Select(g => g.Select(a => a.AlbumId.ToString())));
        }

        /// <summary>
        /// Groups as "1,2|5,6": items and groups in order, since items read alike come in no fixed order
        /// </summary>
        private static string Sorted(IEnumerable<IEnumerable<string>> groups)
        {
            // Padding each id to four characters on the left sorts shorter ids first, so "9" comes
            // before "10", and groups are ordered by their first item the same way. A prefixed id
            // such as "0:1" pads to " 0:1" and sorts after "8", hence "8,0:1". Ids longer than
            // four characters get no padding and sort as plain text.
            return string.Join("|", groups.Select(g => string.Join(",", g.OrderBy(i => i.PadLeft(4)))).OrderBy(g => g.Split(',')[0].PadLeft(4)));
        }

        /// <summary>
        /// Searches library A alone. The user defaults to 1, whose ratings cover all twelve tracks,
        /// so by default no track is dropped for lack of a rating.
        /// </summary>
        private static string Tracks(DuplicateFinderMode mode, int threshold, string folder = "", bool blackList = false, int user = 1)
        {
            return Groups(new TracksBusiness().FindDuplicatesInLibraries(mode, new List<LibraryConnection> { A }, user, threshold, folder, blackList));
        }

        private static string Albums(DuplicateAlbumFinderMode mode)
        {
            // Albums are always searched on A alone at threshold 80 with no folder limit.
            var settings = new DuplicateAlbumFinderSettings { Libraries = new List<LibraryConnection> { A }, Mode = mode, Folder = "", ThresholdValue = 80 };
            return Groups(new AlbumBusiness().FindDuplicates(settings));
        }

        [Fact]
        public void TrackDuplicatesOfTheRegistryLibraryGoToDupresult()
        {
            // Expected groups: 1, 2, 3 and 5 are titled close to Yesterday, 6 and 7 share Intro,
            // and 9 and 10 share a database id. Track 4 carries Live, 8 has no partner, and 11 and
            // 12 have no title.
            Assert.True(RegistryFinder().CheckForTrackDuplicates(DuplicateFinderMode.DupeTitle, 80, "", 0));
            Assert.Equal("1,2,3,5|6,7|9,10", ResultGroups("dupresult.dat", false));
        }

        [Fact]
        public void AlbumDuplicatesOfTheRegistryLibraryGoToDupalbumresult()
        {
            Assert.True(RegistryFinder().CheckForAlbumDuplicates(DuplicateAlbumFinderMode.DupeAlbums, 80, "", 0));
            // Albums 1 and 2 pair Help! with Help, and 5 and 6 pair the two Revolver rows despite
            // the subtitle; album 3, subtitled Live, and album 4 stay ungrouped.
            Assert.Equal("1,2|5,6", ResultGroups("dupalbumresult.dat", false));
        }

        [Fact]
        public void MultiCallsFindDuplicatesBetweenTheRegistryLibraryAndTheDestination()
        {
            // The destination is described by field values, while the source still comes from the
            // registry values RegistryFinder writes.
            var dest = new DupeFinderComLib.DupeFinderConnection { DatabaseType = (byte)DatabaseType.MySql, DatabaseName = "helium_dup_b", ServerName = Server, UserName = User, Password = Password, Port = 3306 };
            DupeFinderComLib.DupeFinderCom finder = RegistryFinder();

            // Only groups that span both libraries are expected: track 8 of library 1 with track 1
            // of library 0. B's two Something tracks match each other but lie in one library only,
            // and are absent.
            Assert.True(finder.CheckForTrackDuplicatesMulti(DuplicateFinderMode.DupeTitle, 80, "", 1, dest));
            Assert.Equal("0:1,1:8", ResultGroups("dupresult.dat", true));
            // Albums follow the same rule: Rubber Soul, album 4 of A, is paired with album 1 of B.
            Assert.True(finder.CheckForAlbumDuplicatesMulti(DuplicateAlbumFinderMode.DupeAlbums, 80, "", 1, dest));
            Assert.Equal("0:1,1:4", ResultGroups("dupalbumresult.dat", true));
        }

        [Fact]
        public void ModesThresholdAndUserChooseTheTrackDuplicates()
        {
            // the artist must match too; the special word Live makes another version; a shared database id joins different titles
            Assert.Equal("1,2|9,10", Tracks(DuplicateFinderMode.DupeArtistTitle, 80));
            // Yesterdy is 88% like Yesterday
            Assert.Equal("1,2,3,5|6,7|9,10", Tracks(DuplicateFinderMode.DupeTitle, 80));
            // At 95 the 88% match of track 3 falls below the threshold, so it leaves the first
            // group while the exact titles stay.
            Assert.Equal("1,2,5|6,7|9,10", Tracks(DuplicateFinderMode.DupeTitle, 95));
            // user 2 rated 1, 2 and 8 only
            Assert.Equal("1,2", Tracks(DuplicateFinderMode.DupeTitle, 80, user: 2));
        }

        [Fact]
        public void FolderAndSoundexBlackListLeaveItemsOut()
        {
            // Only tracks under /music/b/ are searched: 2, 3 and 7. Tracks 2 and 3 pair on the
            // title, and 7 has no Intro partner left.
            Assert.Equal("2,3", Tracks(DuplicateFinderMode.DupeTitle, 80, "/music/b/"));
            // With the blacklist on, titles named in the soundexblacklist template, Intro here,
            // are skipped, so the 6,7 group disappears and the others are unchanged.
            Assert.Equal("1,2,3,5|9,10", Tracks(DuplicateFinderMode.DupeTitle, 80, blackList: true));
        }

        [Fact]
        public void RepositoriesCountOnMariaDbAndReportQueryErrors()
        {
            // MariaDB's COUNT is a 64-bit integer; 13 ratings of titled tracks, 10 of user 1
            Assert.Equal(13, new DetailRepository().GetCount(DuplicateFinderMode.DupeTitle, A));
            Assert.Equal(10, new DetailRepository().GetCount(1, DuplicateFinderMode.DupeTitle, A));
            // Six albums: every album row of A.
            Assert.Equal(6, new AlbumRepository().GetCount(DuplicateAlbumFinderMode.DupeAlbums, A));
            // Same server and credentials, but a database that Fill never creates, so the query
            // has to fail and the exception must reach the caller.
            var missing = new LibraryConnection { ConnectionString = A.ConnectionString.Replace("helium_dup_a", "helium_dup_missing"), DatabaseType = DatabaseType.MySql };
            Assert.ThrowsAny<Exception>(() => new DetailRepository().GetDetails(DuplicateFinderMode.DupeTitle, missing));
        }

        [Fact]
        public void AlbumsWithBitratesMustShareTheBitrate()
        {
            // Albums 1 and 2 match by name, but their tracks are at 320 and 128 kbps. Albums 5 and
            // 6 both hold 320 kbps tracks and remain.
            Assert.Equal("5,6", Albums(DuplicateAlbumFinderMode.DupeAlbumsBitrates));
        }

        [Fact]
        public void TwoLibrariesGiveOnlyGroupsAcrossThem()
        {
            var both = new List<LibraryConnection> { A, B };

            // User 0 is passed here. Only Hey Jude, with the same artist in both libraries, forms
            // a group, while B's Something pair stays within one library.
            Assert.Equal("8,0:1", Groups(new TracksBusiness().FindDuplicatesInLibraries(DuplicateFinderMode.DupeArtistTitle, both, 0, 80, "", false)));
            // Limiting the search to /music/a/ removes track 8, which lies in /music/c/, so no
            // group across the libraries remains.
            Assert.Equal("", Groups(new TracksBusiness().FindDuplicatesInLibraries(DuplicateFinderMode.DupeArtistTitle, both, 0, 80, "/music/a/", false)));
        }
    }
}
