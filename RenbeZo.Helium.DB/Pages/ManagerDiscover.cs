using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Lornevik.APIs.APIBase;
using Lornevik.APIs.APIBase.Audio;
using Lornevik.APIs.EchoNest;

namespace RenbeZo.Helium.DB.Data
{
    /// <summary>
    /// The Discover pages: the library's artists and tracks, the similar ones that the host passes as XML matched
    /// against the library, and the online pages from the Echo Nest client and 7digital
    /// </summary>
    public partial class Manager
    {
        /// <summary>The 7digital store of the Echo Nest catalog that EchoNestClient reads (7digital-UK)</summary>
        private const String SevenDigitalStore = "GB";

        /// <summary>
        /// The simple properties of an object (a text for CDATA) as a row
        /// </summary>
        private static MibRow RowOf(Object item)
        {
            MibRow row = new MibRow();
            // Each public property becomes a column under its lower-cased name.
            foreach (var property in item.GetType().GetProperties())
            {
                Object value = property.GetValue(item, null);
                // A CDATA value is stored as its text.
                if (value is CDATA)
                    value = ((CDATA)value).Text;
                // Nulls and strings are kept. Other enumerables, such as lists, are left out, so a
                // row holds only single values.
                if (value == null || !(value is IEnumerable) || value is String)
                    row.Add(property.Name.ToLowerInvariant(), value);
            }
            return row;
        }

        private static MibRow With(MibRow row, String column, Object value)
        {
            // Adds to the row passed in and returns that same row, so calls can nest.
            row.Add(column, value);
            return row;
        }

        /// <summary>
        /// The names of the elements named item in the host's XML (its child "name", or its own text), and their "match"
        /// </summary>
        private static List<XElement> Similar(String xmlData, String item)
        {
            // An element directly inside another of the same name is skipped, so it is not listed
            // twice. The root counts when it has the name. Malformed XML throws from
            // XElement.Parse.
            return XElement.Parse(xmlData).DescendantsAndSelf(item).Where(e => e.Parent == null || e.Parent.Name != item).ToList();
        }

        private static String NameOf(XElement item)
        {
            // A "name" child wins. An element with other children but no name gives an empty
            // string; otherwise its own text is used.
            return (String)item.Element("name") ?? (item.HasElements ? String.Empty : item.Value);
        }

        public String GetMIBDiscoverArtists(String artist, Int32 userId)
        {
            return Doc("discoverartists", One("artist", Rows(Artists + " AND ar.ArtistName = @p1", userId, artist)),
                List("albums", "album", Rows(Albums + " AND a.AlbumArtist = @p1 ORDER BY a.ReleaseYear", userId, artist)),
                List("related", "artist", Related(artist, userId)));
        }

        private List<MibRow> Related(String artist, Int32 userId)
        {
            // Other artists that appear on any album where the artist is track artist or album
            // artist.
            return Rows(Artists + " AND ar.ArtistName <> @p1 AND ar.ArtistName IN (SELECT d.Artist FROM tblDetail d WHERE d.Album_ID IN " +
                "(SELECT d2.Album_ID FROM tblDetail d2 WHERE d2.Artist = @p1 OR d2.AlbumArtist = @p1)) ORDER BY ar.ArtistName", userId, artist);
        }

        /// <summary>
        /// The similar artists of the host's XML (elements "artist" with "name" and "match"), each with its library row when the library has it
        /// </summary>
        public String GetMIBDiscoverArtistsPageSimilar(String artist, Int32 userId, String xmlData)
        {
            // Keyed by lower-cased name. When two rows share a name apart from case, the first is
            // kept, so ToDictionary never sees a duplicate key.
            Dictionary<String, MibRow> library = Rows(Artists, userId).GroupBy(r => MibXml.Text(r["name"]).ToLowerInvariant()).ToDictionary(g => g.Key, g => g.First());
            return Doc("discoverartistssimilar", new XElement("value", artist), List("similar", "artist", Similar(xmlData, "artist").Select(e =>
            {
                MibRow row;
                // No match leaves row null. Then a new row holding only the XML name is used and
                // inlibrary is 0; a library row gets match and inlibrary added to it.
                library.TryGetValue(NameOf(e).ToLowerInvariant(), out row);
                return With(With(row ?? With(new MibRow(), "name", NameOf(e)), "match", (String)e.Element("match")), "inlibrary", row == null ? 0 : 1);
            })));
        }

        public String GetMIBDiscoverArtistsPageMain(String artist, Int32 userId)
        {
            return Doc("discoverartistsmain", One("artist", Rows(Artists + " AND ar.ArtistName = @p1", userId, artist)),
                Totals("d.Artist = @p1", userId, artist),
                List("toptracks", "track", Rows(Tracks + " AND d.Artist = @p1 ORDER BY r.PlayCount DESC, r.Rating DESC, d.Title", userId, artist).Take(Top)));
        }

        public String GetMIBDiscoverArtistsTracklist(String artist, Int32 userId, String divId)
        {
            return Doc("discoverartiststracklist", new XElement("div", divId),
                List("tracks", "track", Rows(Tracks + " AND d.Artist = @p1 ORDER BY d.Album, d.CDNo, d.TrackNo", userId, artist)));
        }

        public String GetDiscoverArtistsAsXML(String artist, Int32 userId)
        {
            return MibXml.Document(List("artists", "artist", Related(artist, userId)));
        }

        public String GetMIBDiscoverTracks(Int32 detailId, Int32 userId)
        {
            return Doc("discovertracks", Track(detailId, userId),
                List("artisttracks", "track", Rows(Tracks + " AND d.Detail_ID <> @p1 AND d.Artist = " + TrackArtist + " ORDER BY d.Title", userId, detailId)),
                List("genretracks", "track", Rows(Tracks + " AND d.Detail_ID <> @p1 AND d.Genre = (SELECT d2.Genre FROM tblDetail d2 WHERE d2.Detail_ID = @p1) " +
                    "AND d.Artist <> " + TrackArtist + " ORDER BY r.Rating DESC, d.Title", userId, detailId).Take(Top)));
        }

        /// <summary>
        /// The similar tracks of the host's XML (elements "track" with "name", "artist" and "match"), each with its library row when the library has it
        /// </summary>
        public String GetMIBDiscoverTracksPageAjax(Int32 detailId, String xmlData, Int32 userId)
        {
            List<MibRow> library = Rows(Tracks, userId);
            return Doc("discovertracksajax", Track(detailId, userId), List("similar", "track", Similar(xmlData, "track").Select(e =>
            {
                // An item without an artist child gets an empty artist.
                String title = NameOf(e), artist = e.Element("artist") == null ? String.Empty : NameOf(e.Element("artist"));
                // A linear search over all the user's tracks for each similar track; the first
                // match on title and artist, ignoring case, is used.
                MibRow row = library.FirstOrDefault(r => String.Equals(MibXml.Text(r["title"]), title, StringComparison.OrdinalIgnoreCase)
                                                         && String.Equals(MibXml.Text(r["artist"]), artist, StringComparison.OrdinalIgnoreCase));
                return With(With(row ?? With(With(new MibRow(), "title", title), "artist", artist), "match", (String)e.Element("match")), "inlibrary", row == null ? 0 : 1);
            })));
        }

        public String GetMIBDiscoverTracksPageMain(Int32 detailId, Int32 userId)
        {
            return Doc("discovertracksmain", Track(detailId, userId),
                One("album", Rows(Albums + " AND a.Album_ID = (SELECT d2.Album_ID FROM tblDetail d2 WHERE d2.Detail_ID = @p1)", userId, detailId)),
                One("artist", Rows(Artists + " AND ar.ArtistName = " + TrackArtist, userId, detailId)));
        }

        /// <summary>
        /// The videos of the artist, from the Echo Nest artist profile of its MusicBrainz id
        /// </summary>
        public String GetMIBAjaxVideos(Int32 artistId, Int32 userId)
        {
            // An artist the Echo Nest does not know gives an empty profile instead of null.
            ArtistInformation info = new EchoNestClient().GetArtistInformationByMBID(ArtistMbid(artistId)) ?? new ArtistInformation();
            return Doc("videos", One("artist", Rows(Artists + " AND ar.Artist_ID = @p1", userId, artistId)), List("videos", "video", info.Videos.Select(RowOf)));
        }

        /// <summary>
        /// The online album page: a 7digital release with its tracks, and whether the library holds it
        /// </summary>
        public String GetMIBNewDiscoverAlbumPage(String albumId)
        {
            EchoNestClient client = new EchoNestClient();
            AlbumInformation album = client.Get7DigitalReleaseInformation(albumId, SevenDigitalStore);
            // inlibrary is the number of library albums with exactly this name and album artist,
            // so it can be more than 1.
            return Doc("onlinealbum", MibXml.Row("album", With(With(RowOf(album), "id", albumId), "inlibrary", Rows("SELECT a.Album_ID AS id FROM tblAlbums a " +
                    "WHERE a.AlbumName = @p0 AND a.AlbumArtist = @p1", album.Title, album.Artist).Count)),
                List("tracks", "track", client.GetTracksFromRelease(albumId, SevenDigitalStore).Select(RowOf)));
        }

        /// <summary>
        /// The online artist page of a MusicBrainz artist id: the Echo Nest profile and the 7digital releases, each marked when the library holds it
        /// </summary>
        public String GetMIBNewDiscoverArtistPage(String artistId)
        {
            EchoNestClient client = new EchoNestClient();
            ArtistInformation info = client.GetArtistInformationByMBID(artistId) ?? new ArtistInformation();
            // The profile's 7digital id when it has one, otherwise a separate lookup by MBID.
            String sevenDigitalId = String.IsNullOrEmpty(info.SevenDigitalArtistId) ? client.Get7DigitalIdByMBID(artistId) : info.SevenDigitalArtistId;
            // Lower-cased album names, compared with lower-cased release names for the inlibrary
            // mark; hidden albums never count as held.
            HashSet<String> albums = new HashSet<String>(Rows("SELECT a.AlbumName AS name FROM tblAlbums a WHERE a.Hidden = 0 AND a.AlbumArtist = @p0", info.Name ?? String.Empty).Select(r => MibXml.Text(r["name"]).ToLowerInvariant()));
            return Doc("onlineartist", MibXml.Row("artist", With(RowOf(info), "mbid", artistId)), One("libraryartist", Rows(Artists +
                    " AND ar.Artist_ID IN (SELECT i.ReferenceID FROM tblID i WHERE i.IDType = @p1 AND i.ID = @p2)", 0, ArtistMbidType, artistId)),
                List("biographies", "biography", info.Biographies.Select(RowOf)), List("news", "news", info.News.Select(RowOf)),
                List("reviews", "review", info.Reviews.Select(RowOf)), List("urls", "url", info.URLList.Select(RowOf)), List("videos", "video", info.Videos.Select(RowOf)),
                List("releases", "release", client.Get7DigitalReleases(sevenDigitalId, SevenDigitalStore).Select(r =>
                    With(RowOf(r), "inlibrary", albums.Contains((r.AlbumName ?? String.Empty).ToLowerInvariant()) ? 1 : 0))));
        }
    }
}
