/*
 * Runs the database library against a live MySQL server. Each test instance works in its own
 * randomly named database, which Dispose drops afterward, so tests never share state. Server and
 * login come from environment variables, with local defaults. A Recorder stands in as the
 * library's notification object and keeps each callback as "code text", so the tests can compare
 * exactly what the library reported with what it wrote, checked through direct SQL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Helium.Model;
using MySql.Data.MySqlClient;
using RenbeZo.Helium.DB.COM;
using RenbeZo.Helium.DB.Helpers;
using Xunit;

namespace Backend.Tests
{
    public class DbLibraryTests : IDisposable
    {
        private static readonly string Server = Environment.GetEnvironmentVariable("HELIUM_DB_SERVER") ?? "127.0.0.1";
        private static readonly string User = Environment.GetEnvironmentVariable("HELIUM_DB_USER") ?? "helium";
        private static readonly string Password = Environment.GetEnvironmentVariable("HELIUM_DB_PASSWORD") ?? "helium";
        /// <summary>
        /// Eight hex characters of a new Guid, such as helium_db_3f9a01c2. This keeps repeated or
        /// parallel runs apart, and several tests reuse the name for their temporary folders.
        /// </summary>
        private readonly string _database = "helium_db_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly IBradevexDBLibrary _library = new BradevexDBLibrary();
        private readonly Recorder _notifications = new Recorder();

        public DbLibraryTests()
        {
            // Set for every test before any library call, so notifications sent during creation,
            // import or upgrade are all recorded.
            _library.SetNotificationObject(_notifications);
        }

        public void Dispose()
        {
            // Connects without naming a database, since the database may never have been created
            // when a test expects creation to fail; IF EXISTS covers that case too.
            Sql(null, "DROP DATABASE IF EXISTS " + _database);
        }

        private class Recorder : IBradevexDBNotificationObject
        {
            public readonly List<string> Calls = new List<string>();

            public void NotifyClient(int notifyCode, string stringValue)
            {
                // Code 1 with the text "TestImporter.dll" is stored as "1 TestImporter.dll", the
                // form the assertions compare against.
                Calls.Add(notifyCode + " " + stringValue);
            }
        }

        private static object Sql(string database, string sql)
        {
            using (var cn = new MySqlConnection("Server=" + Server + ";User ID=" + User + ";Password=" + Password + (database == null ? "" : ";Database=" + database)))
            {
                cn.Open();
                // ExecuteScalar gives the first column of the first row, which MySQL returns as
                // long for COUNT(*), hence 4L below. For statements that return no rows, the
                // result is ignored.
                return new MySqlCommand(sql, cn).ExecuteScalar();
            }
        }

        /// <summary>
        /// Database, server and password are parameters so the failure test can vary them; the file
        /// path is null and the port is 3306 for MySQL.
        /// </summary>
        private bool Create(string database, string server, string password)
        {
            return _library.CreateNewDatabase(DatabaseType.MySql, null, database, server, User, password, 3306);
        }

        private string Connect()
        {
            // An empty string means the connection succeeded; other results are not checked here.
            return _library.ConnectDatabase(DatabaseType.MySql, null, _database, Server, User, Password, 3306);
        }

        [Fact]
        public void CreatesConnectsVerifiesAndAdministersADatabase()
        {
            Assert.True(Create(_database, Server, Password), _library.ErrorMessage);
            Assert.Equal("", Connect());
            Assert.True(_library.VerifyDatabase());
            Assert.False(_library.NeedsUpgrade());
            // Splitting on CRLF makes the check an exact name match rather than a substring of the
            // whole list.
            Assert.Contains(_database, _library.ServerDatabaseList().Split(new[] { "\r\n" }, StringSplitOptions.None));
            Assert.Equal(1, _library.GetDatabaseUserCount(DatabaseType.MySql, null, _database, Server, User, Password, 3306));

            _library.UpdateDefaultUserPassword(DatabaseType.MySql, null, _database, Server, User, Password, 3306, "secret");
            _library.createDefaultSMPs(1, DatabaseType.MySql, null, _database, Server, User, Password, 3306);
            // Read back with direct SQL, so the check does not depend on the library's own reading
            // code.
            Assert.Equal("secret", Sql(_database, "SELECT UserPassword FROM tblUsers WHERE IsDefault = 1"));
            // Counts the joined playlist and source rows of type 1 playlists for user 1, so four
            // sources in all, however they are spread over the playlists.
            Assert.Equal(4L, Sql(_database, "SELECT COUNT(*) FROM tblPlaylists p JOIN tblPlaylistSource s ON s.Playlist_ID = p.Playlist_ID WHERE p.User_ID = 1 AND p.PlaylistType = 1"));

            _library.DeleteDatabase();
            Assert.DoesNotContain(_database, _library.ServerDatabaseList());
        }

        [Fact]
        public void RunsTheImportersOfAFolderWithTheNotificationObject()
        {
            string folder = Path.Combine(Path.GetTempPath(), _database);
            Directory.CreateDirectory(folder);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestImporter.dll"), Path.Combine(folder, "TestImporter.dll"), true);
            // Set to the same folder before ReadImporters, so the value is present when the
            // importer is loaded and run.
            Environment.SetEnvironmentVariable("HELIUM_IMPORT_FOLDER", folder);

            _library.ReadImporters(folder);

            Assert.Equal(1, _library.ImportersCount());
            Assert.Equal("Folder importer", _library.GetImporter(0).ImporterName);
            Assert.True(_library.ImportUsingImporterByFilename("TestImporter.dll"));
            Assert.False(_library.ImportUsingImporterByFilename("Other.dll"));
            // Exactly two calls, both from the successful import; the failed lookup of Other.dll
            // adds none.
            Assert.Equal(new[] { "1 TestImporter.dll", "2 1 files" }, _notifications.Calls);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void LoadsTranslationsAndTheUsersReleaseTypeTexts()
        {
            // The trailing slash matters because the skin subfolders are appended to this path by
            // plain concatenation.
            string templates = Path.Combine(Path.GetTempPath(), _database) + "/";
            Directory.CreateDirectory(templates + "MiB Skins/Default");
            File.WriteAllText(templates + "MiB Skins/Default/translation.xml", "<translation><text id=\"ReleaseType0\">Studioalbum</text></translation>");
            Assert.True(Create(_database, Server, Password), _library.ErrorMessage);
            Connect();
            // Data ",Maxi" for user 1 is a comma list: its empty first entry keeps the translated
            // text, and its second entry replaces "Single" with "Maxi", as the assertion after
            // UpdateReleaseTypeTexts(1) shows.
            Sql(_database, "INSERT INTO tbltemplates (TemplateType, TemplateName, TemplateData) VALUES ('releasetypes', '1', ',Maxi')");

            Assert.Equal("", _library.InitGeneralHelper(templates));
            Assert.Equal(new[] { "Studioalbum", "Single" }, GeneralHelper.ReleaseTypeTexts.GetRange(0, 2));
            _library.UpdateReleaseTypeTexts(1);
            Assert.Equal(new[] { "Studioalbum", "Maxi" }, GeneralHelper.ReleaseTypeTexts.GetRange(0, 2));
            _library.UpdateReleaseTypeTexts(2);
            // User 2 has no template row, so both texts go back to the translation and the
            // default.
            Assert.Equal(new[] { "Studioalbum", "Single" }, GeneralHelper.ReleaseTypeTexts.GetRange(0, 2));
            Assert.StartsWith("Template folder not found", _library.InitGeneralHelper(templates + "none/"));
            Directory.Delete(templates, true);
        }

        [Fact]
        public void AWrongPasswordOrServerGivesFalseAndAnErrorMessage()
        {
            Assert.False(Create(_database, Server, "wrong-password"));
            Assert.Contains("Access denied", _library.ErrorMessage);
            Assert.False(Create(_database, "no-such-host.invalid", Password));
            Assert.Contains("Unable to connect", _library.ErrorMessage);
            // A failed login gives -1 rather than throwing.
            Assert.Equal(-1, _library.MySQLCaseOK(DatabaseType.MySql, null, _database, Server, User, "wrong-password", 3306));
            // a missing SQLite file is not created by connecting
            string missing = Path.Combine(Path.GetTempPath(), _database + ".db");
            // SQLite is addressed by file path alone, so the server fields are null and the port
            // is 0.
            _library.ConnectDatabase(DatabaseType.SQLite, missing, null, null, null, null, 0);
            Assert.False(_library.TestConnect());
            Assert.False(File.Exists(missing));
        }

        [Fact]
        public void AnOldDatabaseNeedsAnUpgradeAndTheUpgradeClearsIt()
        {
            Assert.True(Create(_database, Server, Password), _library.ErrorMessage);
            // Fakes an old schema in one multi-statement command: an older version number, one
            // dropped column and one dropped table.
            Sql(_database, "UPDATE tblVersion SET DBVersion = '11.02'; ALTER TABLE tblDetail DROP COLUMN Composer; DROP TABLE tblPodcasts");
            Connect();
            Assert.True(_library.NeedsUpgrade());
            Assert.False(_library.VerifyDatabase());
            // Missing items are listed as table.column for columns and by name for tables,
            // separated by commas.
            Assert.Equal("Missing in the database: tblDetail.Composer, tblPodcasts", _library.ErrorMessage);

            _library.UpgradeDatabase();

            Assert.Equal("", _library.ErrorMessage);
            Assert.False(_library.NeedsUpgrade());
            Assert.True(_library.VerifyDatabase());
            Assert.Equal("11.08", Sql(_database, "SELECT DBVersion FROM tblVersion"));
            // The upgrade reports each statement it runs with code 1, so the recreated table shows
            // up among the notifications.
            Assert.Contains("1 CREATE TABLE tblPodcasts", _notifications.Calls);
        }
    }
}
