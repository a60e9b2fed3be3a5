/*
 * Drives the image and lookup plug-ins through BradevexPluginManager, finding each by display name
 * with PluginManagerTests.IndexOf, and checks what they return. Download calls report each match
 * through the IBradevexPluginCOMCallback passed in. Matches collects those matches and can stop a
 * download by answering false. xUnit builds a new instance for every test, so each test gets a
 * freshly initialized manager after StandIn.Use() has run. Some tests load a plug-in assembly by
 * file and call its types through dynamic. The language test changes a stored setting and restores
 * it in finally.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Lornevik.APIs.LastFM;
using Lornevik.BrilaLix.Settings;
using RenbeZo;
using WebServices;
using Xunit;

namespace Backend.Tests
{
    /// <summary>Image downloads and pictures through the plug-in manager, against the stand-in</summary>
    public class ImageTests
    {
        /// <summary>
        /// An instance field, so each test constructs and initializes its own manager.
        /// </summary>
        private readonly IBradevexPluginManager manager = new BradevexPluginManager();

        public ImageTests()
        {
            // Called on every construction, before the manager loads the plug-ins from the shared
            // folder.
            StandIn.Use();
            manager.Initialize(PluginManagerTests.PluginFolder);
        }

        /// <summary>The host's callback: keeps each match, answers false once it holds as many as it wants</summary>
        private class Matches : List<IBradevexImageMatchInfoCOM>, IBradevexPluginCOMCallback
        {
            /// <summary>
            /// No limit by default, so the callback keeps answering true.
            /// </summary>
            public int Wanted = int.MaxValue;

            /// <summary>
            /// The match is added before the count is checked, so the one that reaches Wanted is
            /// kept. With Wanted 2, the second call stores its match and returns false, leaving
            /// exactly two.
            /// </summary>
            public bool NotifyClient(IBradevexImageMatchInfoCOM imageMatch)
            {
                Add(imageMatch);
                return Count < Wanted;
            }

            public string[] Descriptions
            {
                // Descriptions are read in arrival order, so assertions on them also check the
                // order in which the plug-in reported matches.
                get { return this.Select(m => m.Description).ToArray(); }
            }
        }

        private static Size SizeOf(string file)
        {
            // The image is disposed at once, so the test does not keep the thumbnail or download
            // file open.
            using (Image image = Image.FromFile(file))
                return image.Size;
        }

        [Fact]
        public void GoogleDownloadsAlbumArtistAndLabelImagesPageByPage()
        {
            // Plug-ins are addressed by index, looked up by display name, so the tests do not
            // depend on load order.
            int google = PluginManagerTests.IndexOf(manager, "GoogleImage Plug-in");
            var album = new Matches();
            var artist = new Matches();
            var artistPage2 = new Matches();
            var label = new Matches();

            // The second argument is the page. Artist pages 0 and 1 are fetched into separate
            // collections so their contents can be compared.
            manager.MultiDownloadAlbum(google, 0, "ABBA", "Arrival", album);
            manager.MultiDownloadArtist(google, 0, "ABBA", artist);
            manager.MultiDownloadArtist(google, 1, "ABBA", artistPage2);
            manager.MultiDownloadLabel(google, 0, "Blue Note", label);

            Assert.Equal(new[] { "ABBA - Arrival, front cover", "ABBA - Arrival, back cover", "ABBA Arrival vinyl label" }, album.Descriptions);
            Assert.Equal("http://covers.example.org/abba/600x590/arrival-back.jpg", album[1].FullSizeURL);
            // Width and height are the full-size image's, matching the 600x590 in its URL, and
            // ImageType is compared as the int 1.
            Assert.Equal(new[] { 600, 590, 1 }, new[] { album[1].Width, album[1].Height, (int)album[1].ImageType });
            // The expected thumbnail keeps the aspect ratio: 600x590 scaled to 150 wide gives
            // 147.5, expected as 148.
            Assert.Equal(new Size(150, 148), SizeOf(album[1].ThumbnailFile));
            // Page 0 holds eight matches, and page 1, checked next, holds five others.
            Assert.Equal(8, artist.Count);
            Assert.Equal(new[] { "ABBA in concert, Wembley Arena 1979", "ABBA, band portrait 1976", "ABBA logo", "ABBA - Gold, front cover", "ABBA - Ring Ring, front cover" }, artistPage2.Descriptions);
            Assert.Equal(new[] { "Blue Note Records label logo", "Blue Note Records 1500 series label" }, label.Descriptions);
            // Every label match must name its source.
            Assert.All(label, m => Assert.Equal("Google", m.Source));
        }

        [Fact]
        public void YahooDownloadsAlbumAndArtistImagesAndGetsTheSearchAnswer()
        {
            int yahoo = PluginManagerTests.IndexOf(manager, "Yahoo Plug-in");
            var album = new Matches();
            var artist = new Matches();

            manager.MultiDownloadAlbum(yahoo, 0, "ABBA", "Arrival", album);
            manager.MultiDownloadArtist(yahoo, 2, "Kraftwerk", artist);
            // LoadFile loads the plug-in file by path so its downloader can be called without the
            // manager, with dynamic binding getData at run time.
            Assembly plugin = Assembly.LoadFile(Path.Combine(PluginManagerTests.PluginFolder, "YahooPlugin.dll"));
            dynamic downloader = plugin.CreateInstance("YahooPlugin.YahooDownloader");
            string answer = downloader.getData("Polar Music");

            Assert.Equal(new[] { "ABBA - Arrival, front cover", "ABBA - Arrival, back cover", "ABBA Arrival vinyl label" }, album.Descriptions);
            // Yahoo thumbnails are expected at 120x120 for the 500x500 image, a different size
            // from Google's.
            Assert.Equal(new Size(120, 120), SizeOf(album[2].ThumbnailFile));
            Assert.Equal(new[] { 500, 500 }, new[] { album[2].Width, album[2].Height });
            Assert.Equal("Yahoo", album[2].Source);
            // the plug-in passes the page as the first result position
            Assert.Equal(new[] { "Kraftwerk - Trans-Europe Express, front cover", "Kraftwerk - The Man-Machine, front cover", "Kraftwerk live in Dusseldorf" },
                artist.Descriptions);
            // The raw answer is XML text, checked by substring so element order and other fields
            // do not matter.
            Assert.Contains("<Summary>Polar Music label logo</Summary>", answer);
            Assert.Contains("<Summary>Polar Music studio, Stockholm</Summary>", answer);
            // A query containing an ampersand must still return exactly one result.
            Assert.Contains("totalResultsReturned=\"1\"", downloader.getData("Polar Music & studio"));
        }

        [Fact]
        public void CallbackAnsweringFalseStopsTheDownload()
        {
            // Each collection stops at a different count, and the results show the download ends
            // at the first false answer: Google after two matches, Yahoo and Last.fm after one.
            var google = new Matches { Wanted = 2 };
            var yahoo = new Matches { Wanted = 1 };
            var lastFm = new Matches { Wanted = 1 };

            manager.MultiDownloadArtist(PluginManagerTests.IndexOf(manager, "GoogleImage Plug-in"), 0, "ABBA", google);
            manager.MultiDownloadArtist(PluginManagerTests.IndexOf(manager, "Yahoo Plug-in"), 0, "ABBA", yahoo);
            manager.MultiDownloadAlbum(PluginManagerTests.IndexOf(manager, "LastFm Plug-in"), 1, "Nordlys", "Frost", lastFm);

            Assert.Equal(new[] { "ABBA - Arrival, front cover", "ABBA - Arrival, back cover" }, google.Descriptions);
            Assert.Equal(new[] { "ABBA - Arrival, front cover" }, yahoo.Descriptions);
            Assert.Equal(new[] { "Nordlys - Frost" }, lastFm.Descriptions);
        }

        [Fact]
        public void LastFmDownloadsImagesAndFindsArtists()
        {
            int lastFm = PluginManagerTests.IndexOf(manager, "LastFm Plug-in");
            var album = new Matches();
            var artist = new Matches();

            manager.MultiDownloadAlbum(lastFm, 1, "Nordlys", "Frost", album);
            manager.MultiDownloadArtist(lastFm, 1, "Marta", artist);
            // The search answer must hold exactly one result element, whose id and details are
            // passed back unchanged to fetch the artist.
            XElement found = XElement.Parse(manager.GetArtistSearch(lastFm, "Nordlys", 1)).Descendants("result").Single();
            XElement result = XElement.Parse(manager.GetArtistResult(lastFm, (string)found.Element("id"), (string)found.Element("details")));

            Assert.Equal(new[] { "Nordlys - Frost", "Nordlys - Frost (Deluxe Edition)" }, album.Descriptions);
            Assert.Equal("http://userserve-ak.last.fm/serve/500/frost.png", album[0].FullSizeURL);
            Assert.Equal(new Size(500, 500), SizeOf(album[0].ThumbnailFile));
            Assert.Equal(new[] { "Marta Solberg" }, artist.Descriptions);
            // The search result also carries a data element with the artist's identifier.
            Assert.Equal("6a1f3b7e-0b1c-4d2e-9f3a-1b2c3d4e5f60", (string)found.Element("data"));
            Assert.Equal("Nordlys", (string)result.Element("name"));
            Assert.Contains("Marta Solberg", (string)result.Element("biography"));
            Assert.Equal("Marta Solberg", result.Descendants("ArtistName").Single().Value);
            // The picture element is a local file path, and the image there must be 500x500.
            Assert.Equal(new Size(500, 500), SizeOf((string)result.Element("picture")));
            // This lookup passes a full request address as the third argument instead of the
            // details from a search.
            string byUrl = "http://ws.audioscrobbler.com/2.0/?method=artist.getinfo&artist=Nordlys&api_key=YOUR_LASTFM_API_KEY";
            manager.GetArtistResult(lastFm, "Nordlys", byUrl); // its connection must be released for the next calls
            // The repeated call must still return a full biography.
            Assert.Contains("Tromsø", (string)XElement.Parse(manager.GetArtistResult(lastFm, "Nordlys", byUrl)).Element("biography"));
        }

        [Fact]
        public void LastFmFindsAlbumsByIdOrNameAndTracks()
        {
            int lastFm = PluginManagerTests.IndexOf(manager, "LastFm Plug-in");

            // Inputs are mbinput XML: a releaseid selects a release directly, while artist and
            // album select it by name.
            XElement byId = XElement.Parse(manager.GetAlbumResultByMBID(lastFm, "<mbinput><releaseid>2b3c4d5e-6f70-4182-93a4-b5c6d7e8f9a0</releaseid></mbinput>", "", false, true));
            XElement byName = XElement.Parse(manager.GetAlbumResultByMBID(lastFm, "<mbinput><artist>Nordlys</artist><album>Frost</album></mbinput>", "", false, true));
            // An album the service does not know yields text starting with <empty>, not an
            // exception.
            string unknown = manager.GetAlbumResultByMBID(lastFm, "<mbinput><artist>Nordlys</artist><album>Tine</album></mbinput>", "", false, true);
            // Track search by album and artist must find one result, whose id is then passed back
            // to fetch the track list.
            XElement found = XElement.Parse(manager.GetTrackInformationSearch(lastFm, "Frost (Deluxe Edition)", "Nordlys", "", 1)).Descendants("result").Single();
            XElement tracks = XElement.Parse(manager.GetTrackInformationResult(lastFm, (string)found.Element("id"), ""));

            Assert.Equal(new[] { "Stille Vann", "Marta Solberg", "2012" }, new[] { "title", "artist", "release-year" }.Select(e => (string)byId.Element(e)));
            Assert.Equal(new[] { "Stille", "Havet" }, byId.Descendants("track").Select(t => (string)t.Element("title")));
            Assert.Equal("0f1e2d3c-4b5a-4968-8776-a5b4c3d2e1f0", (string)byName.Element("mb-release-id"));
            Assert.Equal(3, byName.Descendants("track").Count());
            Assert.StartsWith("<empty>", unknown);
            Assert.Equal("5 tracks", (string)found.Element("details"));
            // The titles must come back in this exact order.
            Assert.Equal(new[] { "Isbre", "Midnattssol", "Nordavind", "Isbre (live)", "Fjord" }, tracks.Descendants("track").Select(t => (string)t.Element("title")));
        }

        [Fact]
        public void LastFmConfiguredLanguageChangesTheNextArtistSearch()
        {
            int lastFm = PluginManagerTests.IndexOf(manager, "LastFm Plug-in");
            Assembly plugin = Assembly.LoadFile(Path.Combine(PluginManagerTests.PluginFolder, "LastFmPlugin.dll"));
            // The current language is read first so finally can put it back, with 0 as the default
            // when none is stored.
            int saved = new PluginSettings("lastfm-plugin-1.1.dat").GetInt("ActiveLanguage", 0);
            // A settings file holding only five characters checks that GetInt falls back to the
            // given default, 7, instead of failing.
            File.WriteAllText(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Lornevik Software\\truncated.dat", "trunc");
            Assert.Equal(7, new PluginSettings("truncated.dat").GetInt("ActiveLanguage", 7));
            try
            {
                // German is set first and English last, so the plug-in is left in English even
                // before finally runs.
                foreach (string language in new[] { "de", "en" })
                {
                    // A new configuration form is built through reflection for each language. Its
                    // single combo box is set to the language's index in LastFMClient.Languages,
                    // and the choice is saved.
                    dynamic form = plugin.CreateInstance("LastFmPlugin.LastFmConfigForm");
                    ((Form)form).Controls.OfType<ComboBox>().Single().SelectedIndex = Array.IndexOf(LastFMClient.Languages, language);
                    form.SaveSettings();
                    form.Dispose();

                    // The very next search must already use the saved language, checked through
                    // the details text.
                    string details = XElement.Parse(manager.GetArtistSearch(lastFm, "Nordlys", 1)).Descendants("details").Single().Value;
                    Assert.Contains(language == "de" ? "Nordlys ist eine norwegische Rockband" : "Nordlys is a Norwegian rock band", details);
                }
            }
            finally
            {
                // Restores the language read before the test, whatever the loop did, so other
                // tests see the original setting.
                var settings = new PluginSettings("lastfm-plugin-1.1.dat");
                settings.SetInt("ActiveLanguage", saved);
                settings.Save();
            }
        }

        [Fact]
        public void DownloadPictureSavesPlainAndDiscogsImages()
        {
            string plain = manager.DownloadPicture("http://photos.example.com/1974/1024x768/abba-eurovision.jpg");
            string discogs = manager.DownloadPicture("http://api-img.discogs.com/kX3=/fit-in/600x600/filters:strip_icc()/discogs-images/R-4711-1.jpg");
            string missing = manager.DownloadPicture("http://photos.example.com/1974/notes.txt");

            // The plain image is saved in the temp folder under its own file name, but with a .png
            // extension instead of .jpg.
            Assert.Equal(Path.Combine(Path.GetTempPath(), "abba-eurovision.png"), plain);
            Assert.Equal(new Size(1024, 768), SizeOf(plain));
            // The discogs address keeps its last path segment and .jpg extension as the file name,
            // without the segments before it.
            Assert.Equal(Path.Combine(Path.GetTempPath(), "R-4711-1.jpg"), discogs);
            Assert.Equal(new Size(600, 600), SizeOf(discogs));
            // An address that is not an image gives an empty string, not a path or an exception.
            Assert.Equal(string.Empty, missing);
        }
    }
}
