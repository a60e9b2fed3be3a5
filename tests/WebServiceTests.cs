/*
 * Checks the WS_ calls of BradevexDBLibrary, which answer in XML or JSON, against database
 * helium_ws_test. Open drops and recreates that database, connects the library, and then fills it
 * from WebServiceLibrary.sql over a separate MySQL connection. The Lazy field runs Open once, on
 * the first test that reads Library.Value, and all tests share the result. Values turns either
 * answer format into joined element text so that each assertion compares one string.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Helium.Model;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using RenbeZo.Helium.DB.COM;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The WS_* calls of Bradevex.DBLibrary on the library that WebServiceLibrary.sql fills (database helium_ws_test).
    /// </summary>
    public class WebServiceTests
    {
        /// <summary>
        /// Lazy defaults to thread-safe creation and caches a thrown exception, so if Open fails,
        /// every test reading Value fails with that same exception.
        /// </summary>
        private static readonly Lazy<BradevexDBLibrary> Library = new Lazy<BradevexDBLibrary>(Open);

        private static BradevexDBLibrary Open()
        {
            string server = Environment.GetEnvironmentVariable("HELIUM_DB_SERVER") ?? "127.0.0.1";
            string user = Environment.GetEnvironmentVariable("HELIUM_DB_USER") ?? "helium";
            string password = Environment.GetEnvironmentVariable("HELIUM_DB_PASSWORD") ?? "helium";
            // This connection string selects no database, so the DROP works even when
            // helium_ws_test is absent.
            string connection = "SERVER=" + server + ";USER ID=" + user + ";PASSWORD=" + password;
            Execute(connection, "DROP DATABASE IF EXISTS helium_ws_test");
            var library = new BradevexDBLibrary();
            Assert.True(library.CreateNewDatabase(DatabaseType.MySql, "", "helium_ws_test", server, user, password, 3306), library.ErrorMessage);
            Assert.Equal("", library.ConnectDatabase(DatabaseType.MySql, "", "helium_ws_test", server, user, password, 3306));
            // The script is read from the test output folder and runs only after CreateNewDatabase
            // and ConnectDatabase, so it fills tables that already exist.
            Execute(connection + ";DATABASE=helium_ws_test", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebServiceLibrary.sql")));
            return library;
        }

        private static void Execute(string connectionString, string sql)
        {
            using (var connection = new MySqlConnection(connectionString))
            {
                connection.Open();
                new MySqlCommand(sql, connection).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The values of the elements of the name in an answer, XML or JSON.
        /// </summary>
        private static string Values(string answer, string name)
        {
            // An answer starting with "{" is converted from JSON to an XDocument. The matching
            // elements' text is joined with "|", giving "So What|Come Together" for two titles, or
            // an empty string when none match.
            XDocument document = answer.StartsWith("{") ? JsonConvert.DeserializeXNode(answer) : XDocument.Parse(answer);
            return string.Join("|", document.Descendants(name).Select(e => e.Value));
        }

        [Fact]
        public void EachServiceAnswersFromTheLibraryInXmlOrJson()
        {
            BradevexDBLibrary library = Library.Value;
            Assert.Equal("So What|Come Together", Values(library.WS_GetPlaylistContents(1, 1, false), "Title"));
            // The last flag selects JSON; here playlist 3 yields one title.
            Assert.Equal("Come Together", Values(library.WS_GetPlaylistContents(1, 3, true), "Title"));
            Assert.Equal("Band from Liverpool.", Values(library.WS_GetArtistInformation(1, 1, false, true), "Biography"));
            Assert.Equal("A Love Supreme", Values(library.WS_GetAlbumsFromPublisher(1, "Impulse!", false), "Name"));
            Assert.Equal("Jazz", Values(library.WS_GetGenreItems(1, "J", true), "Name"));
            // the counts are those of the lists: no subtracks, no hidden albums, a smart playlist's selected tracks
            Assert.Equal("3", Values(library.WS_GetGenreItems(1, "J", false), "Tracks"));
            Assert.Equal("1", Values(library.WS_GetArtistItems(1, "J", false), "Tracks"));
            Assert.Equal("03|05", Values(library.WS_GetAddedMonths(2024, false), "Letter"));
            Assert.Equal("2|1", Values(library.WS_GetPlaylists(1, false), "Tracks"));
            Assert.Equal("So What|Freddie Freeloader", Values(library.WS_GetRatingTracks(1, 4, false), "Title"));
            Assert.Equal("2024-03-15", Values(library.WS_GetAddedDates(2024, 3, true), "Letter"));
            Assert.Equal("Acknowledgement|Resolution", Values(library.WS_GetSubtracksForParent(5, 1, false), "Title"));
            Assert.Equal("Here come old flat-top", Values(library.WS_GetLyrics(1, true), "Value3"));
            Assert.Equal("Columbia", Values(library.WS_GetPublisherItems("C", false), "Letter"));
            Assert.Equal("{\"a\":{\"b\":\"1\"}}", library.XMLToJSON("<a><b>1</b></a>"));
        }

        [Fact]
        public void SearchMatchesTheWholeValueWhenExactElseAPart()
        {
            BradevexDBLibrary library = Library.Value;
            // With the exact flag set, "So" matches no title, while the part match below finds
            // both titles starting with "So".
            Assert.Equal("", Values(library.WS_GetSearch(1, "So", "title", true, false), "Title"));
            Assert.Equal("So What", Values(library.WS_GetSearch(1, "So What", "title", true, true), "Title"));
            Assert.Equal("So What|Something", Values(library.WS_GetSearch(1, "So", "title", false, false), "Title"));
            Assert.Equal("Come Together|Something", Values(library.WS_GetSearch(1, "beatles", "artist", false, true), "Title"));
        }

        [Fact]
        public void UserZeroTakesTheDefaultUser()
        {
            BradevexDBLibrary library = Library.Value;
            // Ratings are per user: user 2 sees 0 and 3 for the two Rock tracks, and user 0 is
            // answered with the default user's 5 and 0.
            Assert.Equal("0|3", Values(library.WS_GetGenreTracks(2, "Rock", false), "Rating"));
            Assert.Equal("5|0", Values(library.WS_GetGenreTracks(0, "Rock", false), "Rating"));
        }

        [Fact]
        public void AnEmptyResultIsAnEmptyList()
        {
            BradevexDBLibrary library = Library.Value;
            // No album is from 1800, so the XML answer holds an empty AlbumListItems element and
            // the JSON answer sets that property to null.
            Assert.Contains("<AlbumListItems />", library.WS_GetAlbumsFromYear(1, 1800, false));
            Assert.Contains("\"AlbumListItems\":null", library.WS_GetAlbumsFromYear(1, 1800, true));
        }
    }
}
