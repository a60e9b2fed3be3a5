/*
 * Builds a MySQL-protocol database once for the test class from examples/mib-library.sql plus 21
 * extra 1950 albums, then checks the XML pages that BradevexDBLibrary renders from it. The Library
 * fixture drops and recreates the database, and each test opens its own library object through
 * Connect. The helpers Values, Plays and Paging read parsed page strings. Filter and sort settings
 * live on the library object, so the order of calls within a test matters. Rows a test inserts
 * stay in the shared database for the rest of the class.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Helium.Model;
using MySql.Data.MySqlClient;
using RenbeZo.Helium.DB.COM;
using WebServices;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The MiB pages through BradevexDBLibrary on a MariaDB library filled from examples/mib-library.sql,
    /// with 21 more albums "Zz .." of 1950 for the paging
    /// </summary>
    public class MibPagesTests : IClassFixture<MibPagesTests.Library>
    {
        /// <summary>
        /// Each connection setting comes from an environment variable and falls back to a local
        /// default when it is unset. The fixture, Sql and Connect all read these three fields.
        /// </summary>
        private static readonly string Server = Environment.GetEnvironmentVariable("HELIUM_DB_SERVER") ?? "127.0.0.1";
        private static readonly string User = Environment.GetEnvironmentVariable("HELIUM_DB_USER") ?? "helium";
        private static readonly string Password = Environment.GetEnvironmentVariable("HELIUM_DB_PASSWORD") ?? "helium";
        private const string Database = "helium_pages_tests";

        /// <summary>
        /// xUnit builds this fixture once per test class through IClassFixture, so the constructor
        /// runs before the first test and every test shares the database it leaves.
        /// </summary>
        public class Library
        {
            public Library()
            {
                // Runs with no database selected, so a leftover database from an earlier run is
                // removed before CreateNewDatabase builds the empty schema.
                Sql(null, "DROP DATABASE IF EXISTS " + Database);
                Assert.True(new BradevexDBLibrary().CreateNewDatabase(DatabaseType.MySql, null, Database, Server, User, Password, 3306));
                string root = AppDomain.CurrentDomain.BaseDirectory;
                // Walks up one parent folder at a time until examples/mib-library.sql is found;
                // the first step only trims BaseDirectory's trailing separator. If the file is
                // never found, GetDirectoryName returns null at the root and Path.Combine throws.
                while (!File.Exists(Path.Combine(root, "examples", "mib-library.sql")))
                    root = Path.GetDirectoryName(root);
                Sql(Database, File.ReadAllText(Path.Combine(root, "examples", "mib-library.sql")));
                // Adds Zz 01 to Zz 21, zero-padded so the names sort as text. PagingBoundaries
                // expects 20 albums per page, so these 21 give one full page and a second page
                // holding only Zz 21.
                for (int i = 1; i <= 21; i++)
                    Sql(Database, "INSERT INTO tblAlbums (AlbumName, AlbumArtist, ReleaseYear, Releasetype) VALUES ('Zz " + i.ToString("00") + "', 'Various', 1950, 2)");
            }
        }

        private static void Sql(string database, string sql)
        {
            // The Database part is left out when database is null, which the first DROP needs
            // because the target may not exist yet.
            using (var cn = new MySqlConnection("Server=" + Server + ";User ID=" + User + ";Password=" + Password + (database == null ? "" : ";Database=" + database)))
            {
                cn.Open();
                new MySqlCommand(sql, cn).ExecuteNonQuery();
            }
        }

        private static BradevexDBLibrary Connect(string database = Database)
        {
            var library = new BradevexDBLibrary();
            // An empty string from ConnectDatabase means success; any other text fails the test
            // and shows as the mismatch.
            Assert.Equal(string.Empty, library.ConnectDatabase(DatabaseType.MySql, null, database, Server, User, Password, 3306));
            return library;
        }

        /// <summary>The values of a field of the items of a page</summary>
        private static string[] Values(string page, string item, string field)
        {
            // Items lacking the field are skipped rather than yielding null, so the array can be
            // shorter than the item count.
            return XDocument.Parse(page).Root.Descendants(item).Where(e => e.Element(field) != null).Select(e => (string)e.Element(field)).ToArray();
        }

        private static string Plays(string chart, string track)
        {
            // Finds the track's index among the name values and reads plays at that index, which
            // lines up only when every track has both elements. A name absent from the chart gives
            // index -1, and the lookup throws.
            return Values(chart, "track", "plays")[Array.IndexOf(Values(chart, "track", "name"), track)];
        }

        private static string Paging(string page, string attribute)
        {
            // A missing attribute gives null; a missing paging element throws.
            return (string)XDocument.Parse(page).Root.Element("paging").Attribute(attribute);
        }

        [Fact]
        public void PagesOfEachJobAreComputedFromTheLibraryForTheirArguments()
        {
            BradevexDBLibrary library = Connect();
            // browse pages
            Assert.Equal(new[] { "Homogenic", "OK Computer" }, Values(library.GetMIBYearPage(1997, 1), "album", "name"));
            Assert.Equal(new[] { "Kid A" }, Values(library.GetMIBYearPage(2000, 1), "album", "name"));
            Assert.Equal(new[] { "Teardrop", "Airbag", "Paranoid Android" }, Values(library.GetMIBPlaylistContents(1, 3), "track", "title"));
            Assert.Equal(new[] { "Joga", "Paranoid Android", "Airbag" }, Values(library.GetMIBPlaylistContents(1, 1), "track", "title"));
            // paged lists: the user's favourites
            Assert.Equal(new[] { "Mezzanine", "OK Computer" }, Values(library.GetMIBFavAlbumPage(1, 1), "album", "name"));
            Assert.Equal(new[] { "Homogenic" }, Values(library.GetMIBFavAlbumPage(1, 2), "album", "name"));
            // charts and top lists
            Assert.Equal("Airbag", Values(library.GetMIBRollingOverallChartsByTrack(1), "track", "name")[0]);
            Assert.Equal(new[] { "Massive Attack", "Radiohead", "Portishead", "Bjork" }, Values(library.GetMIBTopArtists(1), "item", "name"));
            // search and its paging documents
            Assert.Equal(new[] { "Teardrop", "Teardrop", "Teardrop (Mad Professor Mix)" }, Values(library.GetMIBSearch(1, "Tear", 0), "track", "title"));
            Assert.Equal(new[] { "Teardrop" }, Values(library.GetMIBSearchAlbumPaging(1, 1), "album", "name"));
            // now playing, summaries, gadgets
            Assert.Equal(new[] { "Angel", "Teardrop" }, XDocument.Parse(library.GetNowPlayingPage(1, 9, 0)).Root.Element("albumtracks").Elements("track").Select(t => (string)t.Element("title")));
            Assert.Equal(new[] { "3" }, Values(library.GetSummaryForAlbum(1, 1), "totals", "tracks"));
            Assert.Equal(new[] { "In the next world war" }, Values(library.GetGadgetLyrics(1, 1), "lyrics", "text"));
            // the cached start page stays until the cache is cleared
            string start = library.GetCachedStartPage(1, "tab2");
            // NOW() makes this the newest album, yet the cached page must equal the earlier string
            // because nothing has cleared the cache.
            Sql(Database, "INSERT INTO tblAlbums (AlbumName, AlbumArtist, ReleaseYear, Releasetype, AddedDate) VALUES ('Aaa New', 'Various', 1951, 2, NOW())");
            Assert.Equal(start, library.GetCachedStartPage(1, "tab2"));
            library.ClearMIBCahe(0);
            Assert.Equal("Aaa New", Values(library.GetCachedStartPage(1, "tab2"), "album", "name")[0]);
            // discover: the host's similar artists matched against the library, the online album from 7digital through the stand-in
            string similar = library.GetDiscoverArtistsPageSimilar("Radiohead", 1,
                "<lfm><similarartists><artist><name>Portishead</name><match>0.9</match></artist><artist><name>Tricky</name></artist></similarartists></lfm>");
            Assert.Equal(new[] { "1", "0" }, Values(similar, "artist", "inlibrary"));
            // Sets WebRequest.DefaultWebProxy to the in-process WebServer, so the online album and
            // video requests below are answered locally.
            StandIn.Use();
            string album = library.GetMIBOnlineAlbum("555");
            Assert.Equal(new[] { "Isbre", "Midnattssol", "Nordavind" }, Values(album, "track", "title"));
            Assert.Equal(new[] { "1" }, Values(album, "album", "inlibrary"));
            Assert.Equal(new[] { "Nordlys - Isbre (official video)" }, Values(library.GetMIBAjaxVideos(5, 1), "video", "title"));
            // a hidden track counts nowhere; an album of another artist is not the online artist's release
            Sql(Database, "INSERT INTO tblDetail (Detail_ID, Title, Artist, Hidden) VALUES (99, 'Hidden demo', 'Radiohead', 1); " +
                "INSERT INTO tblRating (Detail_ID, User_ID, Rating, Favourite) VALUES (99, 1, 5, 1); " +
                "INSERT INTO tblAlbums (AlbumName, AlbumArtist, Releasetype) VALUES ('Frost (Deluxe Edition)', 'Other', 2)");
            Assert.Equal(new[] { "6", "3" }, new[] { "rated", "favourites" }.Select(f => Values(library.GetMIBStatisticsPage(1), "statistics", f).Single()));
            Assert.Equal(new[] { "2" }, Values(library.GetSummaryForMultipleFiles("1,2,99"), "artist", "tracks"));
            Assert.Equal(new[] { "0", "1" }, Values(library.GetMIBOnlineArtist("6a1f3b7e-0b1c-4d2e-9f3a-1b2c3d4e5f60"), "release", "inlibrary"));
        }

        [Fact]
        public void PagingBoundaries()
        {
            BradevexDBLibrary library = Connect();
            library.SetAlbumFilterChar("Z");
            // The Z filter set just before applies to this call, so only the 21 added albums are
            // listed.
            string first = library.GetMIBAlbumDetailsPage(1, 1, -1);
            Assert.Equal(20, Values(first, "album", "name").Length);
            Assert.Equal("2", Paging(first, "pages"));
            Assert.Equal("21", Paging(first, "total"));
            Assert.Equal(new[] { "Zz 21" }, Values(library.GetMIBAlbumDetailsPage(2, 1, -1), "album", "name"));
            // A page past the last yields an empty list rather than an error page.
            Assert.Empty(Values(library.GetMIBAlbumDetailsPage(3, 1, -1), "album", "name"));
            Assert.Equal(string.Empty, library.VisibleAlbumsList());
        }

        [Fact]
        public void SortToggledTwiceReversesTheNextPage()
        {
            BradevexDBLibrary library = Connect();
            // The sort state is held by the library object, so each AlbumListSortByYear call
            // changes the order of the next page. One toggle gives ascending order, and a second
            // reverses it.
            library.GetMIBAlbumDetailsPage(1, 1, 0);
            library.AlbumListSortByYear(1);
            string[] ascending = Values(library.GetMIBAlbumDetailsPage(1, 1, 0), "album", "year");
            library.AlbumListSortByYear(1);
            string[] descending = Values(library.GetMIBAlbumDetailsPage(1, 1, 0), "album", "year");
            Assert.Equal(new[] { "1994", "1997", "1997", "1998", "2000", "2009" }, ascending);
            Assert.Equal(Enumerable.Reverse(ascending), descending);
        }

        [Fact]
        public void ChartPeriodsLeaveOutPlaysOutsideThem()
        {
            BradevexDBLibrary library = Connect();
            // Both charts come from the same play rows. Airbag has 4 plays overall but 2 inside
            // the rolling window, and Paranoid Android has none inside it.
            string rolling = library.GetMIBRolling3MonthChartsByTrack(1), overall = library.GetMIBRollingOverallChartsByTrack(1);
            Assert.DoesNotContain("Paranoid Android", Values(rolling, "track", "name"));
            Assert.Equal("2", Plays(rolling, "Airbag"));
            Assert.Equal("4", Plays(overall, "Airbag"));
            Assert.Equal("2", Plays(overall, "Paranoid Android"));
            Assert.Equal(new[] { "Airbag", "Paranoid Android" }, Values(library.GetMIBTrackChartsByYear(1, 2020), "track", "name"));
            Assert.Empty(Values(library.GetMIBTrackChartsByYear(1, 2021), "track", "name"));
        }

        [Fact]
        public void FilterCharacterKeepsTheItemsThatStartWithIt()
        {
            BradevexDBLibrary library = Connect();
            library.SetAlbumFilterChar("K");
            Assert.Equal(new[] { "Kid A" }, Values(library.GetMIBAlbumDetailsPage(1, 1, -1), "album", "name"));
            library.SetArtistFilterChar("P");
            Assert.Equal(new[] { "Portishead" }, Values(library.GetMIBArtistDetailsPage(1, 1, 0), "artist", "name"));
            // a cached root page is the page of its filter character
            Assert.Equal(new[] { "Kid A" }, Values(library.GetCachedMIBAlbumRoot(1, "tab1"), "album", "name"));
            Assert.Equal(new[] { "Portishead" }, Values(library.GetCachedMIBArtistRoot(1, "tab1"), "artist", "name"));
            // The cached root for the same tab key follows the current filter character, so after
            // these calls the same requests return the pages for O and R.
            library.SetAlbumFilterChar("O");
            library.SetArtistFilterChar("R");
            Assert.Equal(new[] { "OK Computer" }, Values(library.GetCachedMIBAlbumRoot(1, "tab1"), "album", "name"));
            Assert.Equal(new[] { "Radiohead" }, Values(library.GetCachedMIBArtistRoot(1, "tab1"), "artist", "name"));
        }

        [Fact]
        public void FailingPageGivesTheErrorPage()
        {
            // Connects to a database the fixture never creates. Connect still expects no error, so
            // the failure appears only when the page query runs, as an error document naming that
            // database.
            BradevexDBLibrary library = Connect("helium_pages_missing");
            XElement page = XDocument.Parse(library.GetMIBYearPage(1997, 1)).Root;
            Assert.Equal("error", page.Name.LocalName);
            Assert.Contains("helium_pages_missing", (string)page.Element("message"));
        }
    }
}
