/*
 * Checks the AcoustID, AcoustID Track and MusicBrainz plug-ins through the plug-in manager, and
 * the Echo Nest and Discogs clients directly, using fixed fingerprints, release ids and names.
 * Input and Prints build the mbinput XML the plug-ins take. Album and Titles parse the answers
 * back to XML so fields and track titles can be compared. The static constructor calls
 * StandIn.Use() once before any test, and Manager builds a fresh manager for each test. The last
 * tests cover a release dialog answered by a timer, empty and Discogs results, and how
 * BradevexPluginResult merges several albums and artists and writes them out.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.Serialization;
using Lornevik.APIs.APIBase.Audio;
using Lornevik.APIs.APIBase.Audio.Relations;
using Lornevik.APIs.APIBase.Forms;
using Lornevik.APIs.APIBase.URL;
using Lornevik.APIs.Discogs;
using Lornevik.APIs.EchoNest;
using Lornevik.BrilaLix.ResultTypes;
using RenbeZo;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The AcoustID, AcoustID Track and MusicBrainz plug-ins and the Echo Nest client against the web-services stand-in, started in-process</summary>
    public class MetadataTests
    {
        /// <summary>
        /// Artist identifier passed to the Echo Nest client; the same value is expected as
        /// mb-artist-id of the deluxe album.
        /// </summary>
        private const string Nordlys = "6a1f3b7e-0b1c-4d2e-9f3a-1b2c3d4e5f60";
        /// <summary>
        /// Each fingerprint element carries a duration attribute and is passed inside Prints
        /// exactly as written.
        /// </summary>
        private const string Isbre = "<fingerprint duration=\"215\">AQADpU3KGCUwux1tEyze1iN7LtkeP3IfyxlxF0SU1kk8nVw0YL4xIB5p_tqg7ui5</fingerprint>";
        private const string Fjord = "<fingerprint duration=\"300\">AQADtnKocmN6zXRm_LYODo_xhGOw5LK6KXA0dPBkrGj3APWwKz3GZvRb3qosyu3N</fingerprint>";
        private const string Stille = "<fingerprint duration=\"187\">AQADK1FXQQ5N7krys09DCgc0R95jbA6AbJV7poTWQx-16tdCTQnhXQJMWEjyPR-m</fingerprint>";
        private const string Unknown = "<fingerprint duration=\"200\">AQADunknownfingerprint</fingerprint>";

        /// <summary>
        /// A static constructor, so StandIn.Use() runs once for the class before the first test.
        /// </summary>
        static MetadataTests()
        {
            StandIn.Use();
        }

        private static string Input(string content)
        {
            return "<mbinput>" + content + "</mbinput>";
        }

        /// <summary>
        /// Concatenates any number of fingerprint elements into one fingerprints element. For
        /// example, Prints(Fjord, Stille) gives mbinput holding one fingerprints element with both
        /// fingerprints in that order.
        /// </summary>
        private static string Prints(params string[] prints)
        {
            return Input("<fingerprints>" + string.Concat(prints) + "</fingerprints>");
        }

        /// <summary>
        /// Each call initializes a new manager from the plug-in folder and hands back the plug-in's
        /// index through index.
        /// </summary>
        private static IBradevexPluginManager Manager(string plugin, out int index)
        {
            IBradevexPluginManager manager = new BradevexPluginManager();
            manager.Initialize(PluginManagerTests.PluginFolder);
            index = PluginManagerTests.IndexOf(manager, plugin);
            return manager;
        }

        /// <summary>
        /// Takes the root of any XML answer, not only albums. An answer that is not XML makes Parse
        /// throw.
        /// </summary>
        private static XElement Album(string xml)
        {
            return XDocument.Parse(xml).Root;
        }

        private static string[] Titles(XElement album)
        {
            // Reads only the direct track children of tracks. A missing tracks element makes this
            // throw a NullReferenceException.
            return album.Element("tracks").Elements("track").Select(t => (string)t.Element("title")).ToArray();
        }

        [Fact]
        public void AcoustIDPluginFindsArtistsAlbumsAndTracks()
        {
            int i;
            IBradevexPluginManager manager = Manager("AcoustID Plug-in", out i);

            // From one fingerprint the plug-in must return the artist and that artist's first
            // relation.
            XElement artist = Album(manager.GetArtistResultByMBID(i, Prints(Fjord), false));
            Assert.Equal("Nordlys", (string)artist.Element("name"));
            Assert.Equal("Marta Solberg", (string)artist.Element("relations").Element("relation").Element("ArtistName"));
            Assert.Equal("Marta Solberg", (string)Album(manager.GetArtistResultByMBID(i, Prints(Stille), false)).Element("name"));

            // An album from a fingerprint must come with two discs, five tracks in order, the
            // artist id and a picture address.
            XElement deluxe = Album(manager.GetAlbumResultByMBID(i, Prints(Fjord), "", false, true));
            Assert.Equal("Frost (Deluxe Edition)", (string)deluxe.Element("title"));
            Assert.Equal(2, (int)deluxe.Element("total-cds"));
            Assert.Equal(new[] { "Isbre", "Midnattssol", "Nordavind", "Isbre (live)", "Fjord" }, Titles(deluxe));
            Assert.Equal(Nordlys, (string)deluxe.Element("mb-artist-id"));
            Assert.Equal("http://userserve-ak.last.fm/serve/500/frost-deluxe.png", (string)deluxe.Element("picture"));

            XElement byId = Album(manager.GetAlbumResultByMBID(i, Input("<releaseid>2b3c4d5e-6f70-4182-93a4-b5c6d7e8f9a0</releaseid>"), "", false, true));
            Assert.Equal(new[] { "Stille", "Havet" }, Titles(byId));
            // The album name is given in lower case and must still match.
            XElement byName = Album(manager.GetAlbumResultByMBID(i, Input("<artist>Nordlys</artist><album>frost</album>"), "", false, true));
            Assert.Equal("0f1e2d3c-4b5a-4968-8776-a5b4c3d2e1f0", (string)byName.Element("mb-release-id"));
            Assert.Equal("2009", (string)byName.Element("release-year"));

            // Track search by album name alone must return a single id, the release id used above.
            Assert.Equal("2b3c4d5e-6f70-4182-93a4-b5c6d7e8f9a0", (string)Album(manager.GetTrackInformationSearch(i, Input("<album>Stille Vann</album>"), "", "", 1)).Descendants("id").Single());
            // Given fingerprints as the third argument, GetTrackInformationResult returns a bare
            // identifier string, not XML.
            Assert.Equal("a1c0ffee-0006-4abc-8def-000000000006", manager.GetTrackInformationResult(i, "", Prints(Stille)));
        }

        [Fact]
        public void AcoustIDTrackPluginFindsTheRecordingAndItsAlbum()
        {
            int i;
            IBradevexPluginManager manager = Manager("AcoustID Track Plug-in", out i);

            // With two fingerprints the search returns several results, and the last one must
            // carry the second fingerprint's title.
            XElement search = Album(manager.GetTrackInformationSearch(i, Prints(Fjord, Stille), "", "", 1));
            XElement result = search.Descendants("result").Last();
            Assert.Equal("Marta Solberg - Stille", (string)result.Element("title"));

            // The result's id is passed back to fetch the album. The matched track's details must
            // sit in its first track element.
            XElement album = Album(manager.GetTrackInformationResult(i, (string)result.Element("id"), ""));
            XElement track = album.Element("tracks").Element("track");
            Assert.Equal("2b3c4d5e-6f70-4182-93a4-b5c6d7e8f9a0", (string)album.Element("mb-release-id"));
            Assert.Equal(new[] { "Stille", "Marta Solberg", "Stille Vann", "1" },
                new[] { "title", "artist", "album", "current-track" }.Select(n => (string)track.Element(n)));
            // Fingerprints can also be passed as the first argument of GetTrackInformationResult,
            // and the album's first title is checked.
            Assert.Equal("Havet", Titles(Album(manager.GetTrackInformationResult(i, Prints("<fingerprint duration=\"264\">AQAD9zYdf2GNFTLnDiDipmaN5_R-hGflRtU-yOKhJXvbJWybPk-7SYFG73Awy_lT</fingerprint>"), "")))[0]);
            // An mbinput with no content must give exactly the empty plug-in result.
            Assert.Equal(new BradevexEmptyPluginResult().toXML(), manager.GetTrackInformationResult(i, Input(""), ""));
        }

        [Fact]
        public void MusicBrainzPluginFindsTracksByPUIDAndAlbums()
        {
            int i;
            IBradevexPluginManager manager = Manager("MusicBrainz Plug-in", out i);

            // The extra argument lists files with a length and a puid, and the second file has an
            // empty puid.
            string extra = "<?xml version=\"1.0\"?><tracks><track length=\"302\" puid=\"b1d0cafe-0005-4abc-8def-000000000005\">05 Fjord.mp3</track>"
                + "<track length=\"100\" puid=\"\">unknown.mp3</track><track length=\"187\" puid=\"b1d0cafe-0006-4abc-8def-000000000006\">01 Stille.mp3</track></tracks>";
            // The search answer carries a single data element, which is passed back unchanged to
            // get the result.
            string data = (string)Album(manager.GetTrackInformationSearch(i, "", "", extra, 1)).Descendants("data").Single();
            XElement album = Album(manager.GetTrackInformationResult(i, "", data));
            // The album holds one title per input file, in input order. The file with no puid
            // keeps its position with an empty title.
            Assert.Equal(new[] { "Fjord", "", "Stille" }, Titles(album));
            // Without the XML declaration, the same data must come back.
            Assert.Equal(data, (string)Album(manager.GetTrackInformationSearch(i, "", "", extra.Replace("<?xml version=\"1.0\"?>", ""), 1)).Descendants("data").Single());
            // Each track names its own album, empty for the unmatched file.
            Assert.Equal(new[] { "Frost (Deluxe Edition)", "", "Stille Vann" }, album.Descendants("album").Select(a => a.Value));
            Assert.Equal("Solberg, Marta", (string)album.Descendants("sort-artist").Last());

            XElement byId = Album(manager.GetAlbumResultByMBID(i, Input("<releaseid>1a2b3c4d-5e6f-4071-8293-a4b5c6d7e8f9</releaseid>"), "", false, true));
            // The release fetched by id must have two discs and five tracks in all.
            Assert.Equal(2, (int)byId.Element("total-cds"));
            Assert.Equal(5, Titles(byId).Length);
            XElement byName = Album(manager.GetAlbumResultByMBID(i, Input("<artist>Marta Solberg</artist><album>Stille Vann</album>"), "", false, true));
            Assert.Equal("A quiet solo record by the singer of Nordlys.", byName.Element("album-review").Value);
            Assert.Equal("HBM-12", (string)byName.Element("catalog-number"));
        }

        [Fact]
        public void EchoNestClientReadsArtistsAnd7digitalReleases()
        {
            var client = new EchoNestClient();

            // A single call by artist identifier must fill the social ids, URLs, biographies,
            // videos, news and reviews.
            ArtistInformation artist = client.GetArtistInformationByMBID(Nordlys);
            Assert.Equal(new[] { "nordlysband", "10101", "100200300" }, new[] { artist.TwitterID, artist.SevenDigitalArtistId, artist.FacebookArtistId });
            Assert.Equal(URLType.Wikipedia, artist.URLList[1].Type);
            Assert.Equal(2, artist.Biographies.Count);
            Assert.Equal("Nordlys - Isbre (official video)", artist.Videos.Single().Title);
            Assert.Equal(2012, artist.News.Single().DateFound.Year);
            Assert.Equal("Frost", artist.Reviews.Single().Release);

            // 7digital lookups: an id by identifier, the releases of artist 10101 for GB in answer
            // order, and the details and tracks of release 557.
            Assert.Equal("10202", client.Get7DigitalIdByMBID("7b2e4c8f-1c2d-4e3f-8a4b-2c3d4e5f6071"));
            Assert.Equal(new[] { "Frost (Deluxe Edition)", "Frost" }, client.Get7DigitalReleases("10101", "GB").Select(r => r.AlbumName));
            AlbumInformation release = client.Get7DigitalReleaseInformation("557", "GB");
            // ReleaseYear is compared as an int and Price as text that includes the currency sign.
            Assert.Equal(new object[] { "Stille Vann", "Marta Solberg", 2012, "£8.99" }, new object[] { release.Title, release.Artist, release.ReleaseYear, release.Price });
            Assert.Equal(new[] { "Stille", "Havet" }, client.GetTracksFromRelease("557", "GB").Select(t => t.Title));
            Assert.Equal(new[] { "Isbre Nordlys 55501", "Isbre (live) Nordlys 55604" }, client.SearchSong("Nordlys", "Isbre").Select(s => s.Title + " " + s.Artist + " " + s.SevenDigitalTrackId));
            // Unlike the Yahoo query, a title with an ampersand must yield no songs here.
            Assert.Empty(client.SearchSong("Nordlys", "Isbre & Fjord"));
        }

        [Fact]
        public void AFingerprintOfSeveralReleasesOpensTheReleaseDialog()
        {
            int i;
            IBradevexPluginManager manager = Manager("AcoustID Plug-in", out i);
            string[] shown = null;
            // A Windows Forms Timer ticks on the thread running the message loop, so it fires
            // while the modal release dialog is open inside GetAlbumResultByMBID and can answer
            // it.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                SelectReleaseForm form = Application.OpenForms.OfType<SelectReleaseForm>().FirstOrDefault();
                // Ticks before the dialog opens do nothing, and polling continues every 100 ms.
                if (form == null)
                    return;
                // The timer is stopped first, so no later tick touches the closed form.
                timer.Stop();
                ListView list = form.Controls.OfType<ListView>().Single();
                shown = list.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();
                // The second item is chosen. Setting DialogResult then closes the modal dialog and
                // lets the call return.
                list.Items[1].Selected = true;
                form.DialogResult = DialogResult.OK;
            };
            timer.Start();

            // Unlike the other album calls, the last argument here is false, and this is the call
            // expected to show the dialog.
            XElement album = Album(manager.GetAlbumResultByMBID(i, Prints(Isbre), "", false, false));

            // shown stays null if the dialog never opened, which fails here.
            Assert.Equal(new[] { "Frost", "Frost (Deluxe Edition)" }, shown);
            Assert.Equal("Frost (Deluxe Edition)", (string)album.Element("title"));
        }

        [Fact]
        public void UnknownInputGivesTheEmptyResultAndDiscogsIsTheLastResort()
        {
            int i;
            IBradevexPluginManager manager = Manager("AcoustID Plug-in", out i);
            string empty = new BradevexEmptyPluginResult().toXML();
            // Every unresolved input must return the exact empty result text, not an exception.
            Assert.Equal(empty, manager.GetArtistResultByMBID(i, Prints(Unknown), false));
            Assert.Equal(empty, manager.GetAlbumResultByMBID(i, Prints(Unknown), "", false, true));
            Assert.Equal(empty, manager.GetAlbumResultByMBID(i, Prints(Isbre, Stille), "", false, true)); // no release holds both
            Assert.Equal(empty, manager.GetAlbumResultByMBID(i, Input("<artist>Nordlys</artist><album>Unreleased</album>"), "", false, true));

            // MusicBrainz does not know it, Discogs has exactly one match
            XElement album = Album(manager.GetAlbumResultByMBID(i, Input("<artist>Marta Solberg</artist><album>Lost Tapes</album>"), "", false, true));
            Assert.Equal(new[] { "Demo i mai", "Kveldssang", "Vinterhage" }, Titles(album));
            // Each track must carry the album's track count, 3.
            Assert.Equal(new[] { "3", "3", "3" }, album.Descendants("total-tracks").Select(t => t.Value));
            Assert.Equal("http://api.discogs.com/image/R-600-2001.jpg", (string)album.Element("picture"));

            // the https address of the code cannot be served: an empty album, no failure
            var discogs = new DiscogsClient();
            Assert.True(discogs.GetAlbumWithTrackInformation("https://api.discogs.com/releases/1001", "").IsEmpty);
            // The http form of the same release address must give the album.
            Assert.Equal("Frost", discogs.GetAlbumWithTrackInformation("http://api.discogs.com/releases/1001", "").Title);
            // Searching by artist and album name must find two releases.
            Assert.Equal(2, discogs.SearchAlbumByTrack("Nordlys", "Frost", 1).Count);
        }

        [Fact]
        public void ResultsMergeAndSerialize()
        {
            // An empty result writes nothing, and the error flag writes only the error element.
            Assert.Equal(string.Empty, new BradevexPluginResult().toXML());
            Assert.Equal("<error>error</error>", new BradevexPluginResult { ErrorFetchingResult = true }.toXML());

            // first sets the title and has tracks on CurrentCD 1 and 2. second adds a publisher
            // and per-track genre and duration. third has one track against two.
            var first = new AlbumInformation { Title = "Frost", TotalCDs = 1 };
            first.TrackList.Add(new TrackInformation { Title = "Isbre", CurrentCD = 1, TotalTracks = "" });
            first.TrackList.Add(new TrackInformation { Title = "Fjord", CurrentCD = 2, TotalTracks = "0" });
            var second = new AlbumInformation { Title = "Other", Publisher = "Polarlys Records" };
            second.TrackList.Add(new TrackInformation { Title = "Other", Genre = "rock", Duration = 215 });
            second.TrackList.Add(new TrackInformation { Genre = "folk" });
            var third = new AlbumInformation();
            third.TrackList.Add(new TrackInformation { Genre = "jazz" });

            var result = new BradevexPluginResult();
            result.Album.IsEmpty = false;
            // Merges run in order. Values already set are kept, so the title stays Frost and the
            // track titles stay Isbre and Fjord. Empty fields take second's values, such as the
            // publisher, the genres and the first track's duration.
            result.Album.MergeWithAlbumInformation(first);
            result.Album.MergeWithAlbumInformation(second);
            result.Album.MergeWithAlbumInformation(third); // other track count: its tracks are left out
            // UpdateTotalCDs must give 2 here although first set TotalCDs to 1, matching the
            // highest CurrentCD among the tracks.
            result.Album.UpdateTotalCDs();
            result.Artist.MergeWithArtistInformation(new ArtistInformation { IsEmpty = false, Name = "Nordlys" });
            var more = new ArtistInformation { Name = "Other", Country = "NO" };
            more.RelationList.Add(new RelationItem("Marta Solberg", "member of band"));
            more.URLList.Add(new URLItem("http://www.nordlys-band.no/", URLType.Official));
            // Merging the same artist twice leaves one relation and one URL, so the merged lists
            // hold no duplicates. Its name does not replace the one already set, but its country
            // fills the empty one.
            result.Artist.MergeWithArtistInformation(more);
            result.Artist.MergeWithArtistInformation(more);

            // Each part may carry its own XML declaration. The regex strips any of them so the
            // parts can be wrapped in one root and read in order.
            XElement[] parts = XDocument.Parse("<r>" + Regex.Replace(result.toXML(), "<\\?xml[^>]*\\?>", "") + "</r>").Root.Elements().ToArray();
            Assert.Equal(new[] { "artist", "album" }, parts.Select(p => p.Name.LocalName));
            Assert.Equal(new[] { "Nordlys", "NO" }, new[] { (string)parts[0].Element("name"), (string)parts[0].Element("country") });
            Assert.Single(parts[0].Element("relations").Elements());
            Assert.Single(parts[0].Element("urls").Elements());
            // Reading the artist back with XmlSerializer must also yield exactly one URL.
            Assert.Single(((ArtistResult)new XmlSerializer(typeof(ArtistResult)).Deserialize(parts[0].CreateReader())).URLList);
            XElement album = parts[1];
            Assert.Equal(new[] { "Frost", "Polarlys Records", "2" }, new[] { "title", "publisher", "total-cds" }.Select(n => (string)album.Element(n)));
            Assert.Equal(new[] { "Isbre", "Fjord" }, Titles(album));
            Assert.Equal(new[] { "rock", "folk" }, album.Descendants("genre").Select(g => g.Value));
            // Positions and totals are filled per track: track 1 of 2 on cd 1 of 2, with second's
            // 215 s duration, and track 2 of 2 on cd 2 with duration 0. Both the empty and the "0"
            // TotalTracks become 2.
            Assert.Equal(new[] { "1/2 cd 1/2 215s", "2/2 cd 2/2 0s" }, album.Descendants("track").Select(t => string.Format("{0}/{1} cd {2}/{3} {4}s",
                (string)t.Element("current-track"), (string)t.Element("total-tracks"), (string)t.Element("current-cd"), (string)t.Element("total-cds"), (string)t.Element("duration"))));
        }
    }
}
