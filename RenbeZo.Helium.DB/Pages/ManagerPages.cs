/*
 * Builds the MiB browse pages and holds the helpers every page uses. The query constants select
 * rows with fixed column aliases (id, name, sortname, count, ...) that become the keys of each
 * MibRow. Rows runs them on ActiveConnection, List and One turn rows into XML items, and Doc wraps
 * the items into a document string whose root names the page and carries the active tab and the
 * translated texts. Properties set between calls (filter characters, ActiveTab, the active track)
 * change what later documents contain. Cached keeps finished documents per connection, so a
 * repeated key returns the stored string without querying.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using RenbeZo.Helium.DB.Helpers;
using RenbeZo.Helium.DB.Helpers.Translation;

namespace RenbeZo.Helium.DB.Data
{
    /// <summary>
    /// The MiB browse pages: each a document of the library's rows for its arguments
    /// </summary>
    public partial class Manager
    {
        /// <summary>
        /// The cap for the short lists (recent, last played, top tracks, suggestions). It is
        /// applied with Take after all rows are read.
        /// </summary>
        private const Int32 Top = 10;

        private const String Albums = "SELECT a.Album_ID AS id, a.AlbumName AS name, COALESCE(NULLIF(a.AlbumSortorder, ''), a.AlbumName) AS sortname, " +
            "a.AlbumArtist AS artist, a.ReleaseYear AS year, a.Releasetype AS releasetype, a.TotalItems AS items, a.TotalLength AS length, " +
            "a.AlbumLabel AS publisher, a.Genre AS genre, a.Country AS country, a.AlbumPicturePath AS picture, a.AddedDate AS added, " +
            "ar.Rating AS rating, ar.Favourite AS favourite FROM tblAlbums a LEFT JOIN tblAlbumRating ar ON ar.Album_ID = a.Album_ID AND ar.User_ID = @p0 " +
            "WHERE a.Hidden = 0";

        private const String Tracks = "SELECT d.Detail_ID AS id, d.Title AS title, d.Subtitle AS subtitle, d.Remix AS remix, d.Artist AS artist, " +
            "d.Album AS album, d.Album_ID AS albumid, d.AlbumArtist AS albumartist, d.CDNo AS cd, d.TrackNo AS trackno, d.RelYear AS year, " +
            "d.SongLength AS length, d.Genre AS genre, d.Publisher AS publisher, d.Composer AS composer, d.Bitrate AS bitrate, d.Path AS path, " +
            "d.FileName AS filename, r.Rating AS rating, r.PlayCount AS played, r.LastPlayed AS lastplayed, r.Favourite AS favourite " +
            "FROM tblDetail d LEFT JOIN tblRating r ON r.Detail_ID = d.Detail_ID AND r.User_ID = @p0 WHERE d.Hidden = 0 AND d.Parent_Detail_ID IS NULL";

        /// <summary>
        /// count is the number of non-hidden tracks whose Artist text equals the artist name, and
        /// AtLeast filters on it. sortname falls back to the name, as it does for albums.
        /// </summary>
        private const String Artists = "SELECT ar.Artist_ID AS id, ar.ArtistName AS name, COALESCE(NULLIF(ar.ArtistSortOrder, ''), ar.ArtistName) AS sortname, " +
            "ar.Country AS country, ar.Formed AS formed, ar.Disbanded AS disbanded, " +
            "(SELECT COUNT(*) FROM tblDetail d WHERE d.Artist = ar.ArtistName AND d.Hidden = 0) AS count, rr.Rating AS rating, rr.Favourite AS favourite " +
            "FROM tblArtists ar LEFT JOIN tblArtistRating rr ON rr.Artist_ID = ar.Artist_ID AND rr.User_ID = @p0 WHERE ar.Hidden = 0";

        /// <summary>
        /// count is the number of non-hidden albums whose label equals the publisher name.
        /// </summary>
        private const String Publishers = "SELECT p.Publisher_ID AS id, p.PublisherName AS name, p.Country AS country, p.Website AS website, " +
            "(SELECT COUNT(*) FROM tblAlbums a WHERE a.AlbumLabel = p.PublisherName AND a.Hidden = 0) AS count FROM tblPublishers p WHERE p.Hidden = 0";

        private const String Genres = "SELECT g.Genre_ID AS id, g.GenreName AS name, g.Style_ID AS styleid, g.Category_ID AS categoryid, " +
            "(SELECT COUNT(*) FROM tblDetail d WHERE d.Genre = g.GenreName AND d.Hidden = 0) AS count FROM tblGenres g WHERE 1 = 1";

        /// <summary>tblID rows of this IDType hold an artist's MusicBrainz id (ReferenceID = Artist_ID)</summary>
        private const Int32 ArtistMbidType = 2;

        /// <summary>
        /// Set by SetActiveTrackId and read by List, which marks the track item with this id.
        /// </summary>
        private Int32 _activeTrackId;

        /// <summary>
        /// The filter character properties feed Filter and are part of the list and cache keys, so
        /// a new letter gives new keys.
        /// </summary>
        public String ArtistFilterChar { get; set; }
        public String AlbumFilterChar { get; set; }
        public String FavArtistFilterChar { get; set; }
        public String FavAlbumFilterChar { get; set; }
        public String FavTrackFilterChar { get; set; }
        public String PublisherFilterChar { get; set; }
        /// <summary>
        /// Written into the tab attribute of every document. Cached sets it only when it builds a
        /// new document.
        /// </summary>
        public String ActiveTab { get; set; }
        /// <summary>
        /// Written by PageOf with the ids of the last album page and artist page built.
        /// </summary>
        public String ActiveAlbumIDs { get; private set; }
        public String ActiveArtistIDs { get; private set; }

        public void SetActiveTrackId(Int32 trackId)
        {
            _activeTrackId = trackId;
        }

        #region Helpers

        /// <summary>
        /// The rows of a query; its parameters are @p0, @p1, ... in the order of args
        /// </summary>
        private List<MibRow> Rows(String sql, params Object[] args)
        {
            // Each record becomes a MibRow keyed by the column names, that is, the SQL aliases,
            // with database nulls stored as null.
            return ManagerHelpers.Query(ActiveConnection, sql, reader =>
            {
                MibRow row = new MibRow();
                for (Int32 i = 0; i < reader.FieldCount; i++)
                    row.Add(reader.GetName(i), reader.IsDBNull(i) ? null : reader.GetValue(i));
                return row;
            }, args);
        }

        private String Doc(String name, params Object[] content)
        {
            // The root element is named after the page, and its tab attribute is "tab1" when
            // ActiveTab is null. The name also chooses the texts.
            return MibXml.Document(new XElement(name, new XAttribute("tab", ActiveTab ?? "tab1"), Texts(name), content));
        }

        /// <summary>
        /// The translations of the template the page is shown with: Now Playing, Summary or MiB
        /// </summary>
        private static XElement Texts(String page)
        {
            // Chosen by page name: "nowplayingnofile" starts with nowplaying, and "albumsummary"
            // and "tracksummarynotindb" contain summary. All others, the gadgets and "trackpage"
            // included, get the MiB texts.
            return MibXml.Texts(page.StartsWith("nowplaying") ? TranslationHelper.NowPlayingTexts
                : page.Contains("summary") ? TranslationHelper.SummaryTexts : TranslationHelper.MiBTexts);
        }

        /// <summary>
        /// The rows as a list element; the active track is marked, an album's release type gets its text
        /// </summary>
        private XElement List(String name, String itemName, IEnumerable<MibRow> rows)
        {
            XElement list = MibXml.Rows(name, itemName, rows);
            // Only direct item elements named album are checked, and empty release types are
            // skipped. The value is used as an index, so release type 2 gets entry 2 of
            // ReleaseTypeTexts. A negative index or one past the end gets the default value
            // instead of an exception.
            foreach (XElement type in list.Elements("album").Elements("releasetype").Where(t => t.Value != String.Empty))
                type.AddAfterSelf(new XElement("releasetypetext", GeneralHelper.ReleaseTypeTexts.ElementAtOrDefault(Int32.Parse(type.Value))));
            // Compares the id text with the active track id written in invariant culture, and sets
            // active="1" on matching track items only.
            foreach (XElement track in list.Elements("track").Where(t => (String)t.Element("id") == _activeTrackId.ToString(CultureInfo.InvariantCulture)))
                track.SetAttributeValue("active", 1);
            return list;
        }

        private XElement One(String name, List<MibRow> rows)
        {
            // An empty result gives an empty element with the name. Otherwise only the first row
            // is kept, built through List so it gets the same release type text and active mark as
            // list items.
            return rows.Count == 0 ? new XElement(name) : List("x", name, rows.Take(1)).Element(name);
        }

        private String ArtistMbid(Int32 artistId)
        {
            // Here @p0 is the id type, not a user. The method returns the first mbid text, or null
            // when the artist has none.
            return Rows("SELECT i.ID AS mbid FROM tblID i WHERE i.IDType = @p0 AND i.ReferenceID = @p1", ArtistMbidType, artistId).Select(r => MibXml.Text(r["mbid"])).FirstOrDefault();
        }

        /// <summary>
        /// Rows whose column starts with the filter character ("#": not a letter; empty: all)
        /// </summary>
        private static List<MibRow> Filter(List<MibRow> rows, String filterChar, String column)
        {
            if (String.IsNullOrEmpty(filterChar))
                return rows;
            // Letter gives one upper-case letter or "#", so the filter is upper-cased before
            // comparing. Filter "b" keeps "beatles", filter "#" keeps "2Pac", and a filter of more
            // than one character keeps nothing.
            return rows.Where(r => Letter(r[column]) == filterChar.ToUpperInvariant()).ToList();
        }

        private static String Letter(Object value)
        {
            String text = MibXml.Text(value);
            // Char.IsLetter accepts any Unicode letter, so "Édith" gives "É"; digits, punctuation
            // and empty text give "#".
            return text.Length > 0 && Char.IsLetter(text[0]) ? text.Substring(0, 1).ToUpperInvariant() : "#";
        }

        private static XElement Letters(List<MibRow> rows, String column)
        {
            // Counts rows per first letter. For the sortnames Abba, ACDC and 10cc it gives "#"
            // with count 1 and "A" with count 2.
            return new XElement("letters", rows.GroupBy(r => Letter(r[column])).OrderBy(g => g.Key)
                .Select(g => new XElement("letter", new XAttribute("count", g.Count()), g.Key)));
        }

        private String Cached(String key, String tabName, Func<String> page)
        {
            // The cache is per connection and keyed by the page key plus "|" and the tab name. A
            // null tab name leaves the key ending in "|".
            Dictionary<String, String> cache = MibPagingList.PageCache(ActiveConnection);
            String document;
            if (!cache.TryGetValue(key + "|" + tabName, out document))
            {
                // On a miss, the tab is set before page() runs so the new document carries it, and
                // ActiveTab keeps that value afterwards. On a hit, the stored string is returned
                // exactly as built, with its old tab, filter and active-track marks. page() and
                // its side effects, such as list loading and ActiveAlbumIDs, do not run on a hit.
                if (tabName != null)
                    ActiveTab = tabName;
                cache[key + "|" + tabName] = document = page();
            }
            return document;
        }

        #endregion

        public String GetMIBStartDocument(Int32 userId)
        {
            // Each short list reads all matching rows and keeps the first Top. Last played
            // includes only tracks this user has played, where LastPlayed is not null.
            return Doc("start", Statistics(userId),
                List("recentalbums", "album", Rows(Albums + " ORDER BY a.AddedDate DESC", userId).Take(Top)),
                List("lastplayed", "track", Rows(Tracks + " AND r.LastPlayed IS NOT NULL ORDER BY r.LastPlayed DESC", userId).Take(Top)),
                List("favouritealbums", "album", Rows(Albums + " AND ar.Favourite = 1 ORDER BY a.AlbumName", userId).Take(Top)));
        }

        public String GetMIBStartDocumentCached(Int32 userId, String tabName)
        {
            // Cached per user and tab only, so later changes to the active track or the data do
            // not show while the entry is kept.
            return Cached("start|" + userId, tabName, () => GetMIBStartDocument(userId));
        }

        public String GetMIBYearDocument(Int32 year, Int32 userId)
        {
            return Doc("year", new XElement("value", year),
                List("albums", "album", Rows(Albums + " AND a.ReleaseYear = @p1 ORDER BY a.AlbumArtist, a.AlbumName", userId, year)),
                List("tracks", "track", Rows(Tracks + " AND d.RelYear = @p1 ORDER BY d.Artist, d.Title", userId, year)));
        }

        public String GetMIBGenreDocument(String genre, Int32 userId)
        {
            // The album list includes every album with at least one track of this genre, whatever
            // the album's own genre field says.
            return Doc("genre", One("genre", Rows(Genres + " AND g.GenreName = @p1", userId, genre)),
                List("albums", "album", Rows(Albums + " AND a.Album_ID IN (SELECT d.Album_ID FROM tblDetail d WHERE d.Genre = @p1) ORDER BY a.AlbumArtist, a.AlbumName", userId, genre)),
                List("tracks", "track", Rows(Tracks + " AND d.Genre = @p1 ORDER BY d.Artist, d.Title", userId, genre)));
        }

        public String GetMIBPublisherDocument(String publisher, Int32 userId)
        {
            return Doc("publisher", One("publisher", Rows(Publishers + " AND p.PublisherName = @p1", userId, publisher)),
                List("albums", "album", Rows(Albums + " AND a.AlbumLabel = @p1 ORDER BY a.ReleaseYear, a.AlbumName", userId, publisher)));
        }

        public String GetMIBCountryDocument(String country, Int32 userId)
        {
            return Doc("country", new XElement("value", country),
                List("artists", "artist", Rows(Artists + " AND ar.Country = @p1 ORDER BY ar.ArtistName", userId, country)),
                List("albums", "album", Rows(Albums + " AND a.Country = @p1 ORDER BY a.AlbumArtist, a.AlbumName", userId, country)));
        }

        public String GetMIBAlbumDocument(Int32 albumId, Int32 userId)
        {
            return Doc("album", One("album", Rows(Albums + " AND a.Album_ID = @p1", userId, albumId)),
                List("tracks", "track", Rows(Tracks + " AND d.Album_ID = @p1 ORDER BY d.CDNo, d.TrackNo", userId, albumId)));
        }

        public String GetMIBArtistDocument(String artist, Int32 userId)
        {
            // Top tracks are the artist's tracks ordered by this user's play count, most played
            // first, cut to Top in memory.
            return Doc("artist", One("artist", Rows(Artists + " AND ar.ArtistName = @p1", userId, artist)),
                List("albums", "album", Rows(Albums + " AND a.AlbumArtist = @p1 ORDER BY a.ReleaseYear, a.AlbumName", userId, artist)),
                List("toptracks", "track", Rows(Tracks + " AND d.Artist = @p1 ORDER BY r.PlayCount DESC, d.Title", userId, artist).Take(Top)));
        }

        public String GetMIBArtistDocumentCached(String artist, Int32 userId, String tabName)
        {
            return Cached("artist|" + artist + "|" + userId, tabName, () => GetMIBArtistDocument(artist, userId));
        }

        public String GetMIBAjaxDiscography(String artist, Int32 userId)
        {
            return Doc("discography", List("albums", "album", Rows(Albums + " AND a.AlbumArtist = @p1 ORDER BY a.Releasetype, a.ReleaseYear", userId, artist)));
        }

        public String GetMIBAjaxAppearances(String artist, Int32 userId)
        {
            // Lists albums by another album artist that contain at least one track by this artist.
            return Doc("appearances", List("albums", "album", Rows(Albums + " AND a.AlbumArtist <> @p1 AND a.Album_ID IN " +
                "(SELECT d.Album_ID FROM tblDetail d WHERE d.Artist = @p1) ORDER BY a.ReleaseYear", userId, artist)));
        }

        public String GetMIBAjaxRemixes(String artist, Int32 userId)
        {
            // The artist name is wrapped in wildcards, so any track whose Remix field contains it
            // is listed.
            return Doc("remixes", List("tracks", "track", Rows(Tracks + " AND d.Remix LIKE @p1 ORDER BY d.RelYear, d.Title", userId, "%" + artist + "%")));
        }

        public String GetMIBAjaxRelations(String artist, Int32 userId)
        {
            // Lists other artists with tracks on albums where this artist is track artist or album
            // artist. count is the number of their tracks on those albums.
            return Doc("relations", List("artists", "artist", Rows("SELECT d.Artist AS name, COUNT(*) AS count FROM tblDetail d WHERE d.Artist <> @p1 " +
                "AND d.Album_ID IN (SELECT d2.Album_ID FROM tblDetail d2 WHERE d2.Artist = @p1 OR d2.AlbumArtist = @p1) GROUP BY d.Artist ORDER BY d.Artist", userId, artist)));
        }

        public String GetMIBTrackDocument(Int32 userId, Int32 detailId)
        {
            // A missing or hidden track gives an empty MibRow, which is shown as an empty track
            // element.
            MibRow track = Rows(Tracks + " AND d.Detail_ID = @p1", userId, detailId).FirstOrDefault() ?? new MibRow();
            return Doc("trackpage", track.Count == 0 ? new XElement("track") : List("x", "track", new[] { track }).Element("track"),
                One("album", Rows(Albums + " AND a.Album_ID = @p1", userId, track["albumid"])));
        }

        public String GetMIBStatisticsDocument(Int32 userId)
        {
            // Genres are grouped by track genre text with the most tracks first; years count
            // albums per release year.
            return Doc("statistics", Statistics(userId),
                List("genres", "genre", Rows("SELECT d.Genre AS name, COUNT(*) AS tracks, SUM(d.SongLength) AS length FROM tblDetail d " +
                    "WHERE d.Hidden = 0 GROUP BY d.Genre ORDER BY COUNT(*) DESC", userId)),
                List("years", "year", Rows("SELECT a.ReleaseYear AS name, COUNT(*) AS albums FROM tblAlbums a WHERE a.Hidden = 0 GROUP BY a.ReleaseYear ORDER BY a.ReleaseYear", userId)));
        }

        private XElement Statistics(Int32 userId)
        {
            // Returns one row of subquery counts. Plays, rated and favourites use the user in @p0.
            // Rated and favourites only count ratings of non-hidden tracks, and rated also needs a
            // rating above 0.
            return One("statistics", Rows("SELECT (SELECT COUNT(*) FROM tblDetail WHERE Hidden = 0) AS tracks, (SELECT COUNT(*) FROM tblAlbums WHERE Hidden = 0) AS albums, " +
                "(SELECT COUNT(*) FROM tblArtists WHERE Hidden = 0) AS artists, (SELECT COUNT(*) FROM tblGenres) AS genres, " +
                "(SELECT COUNT(*) FROM tblPublishers WHERE Hidden = 0) AS publishers, (SELECT SUM(SongLength) FROM tblDetail WHERE Hidden = 0) AS length, " +
                "(SELECT SUM(FileSize) FROM tblDetail WHERE Hidden = 0) AS size, (SELECT COUNT(*) FROM tblPlayHistory WHERE User_ID = @p0) AS plays, " +
                "(SELECT COUNT(*) FROM tblRating WHERE User_ID = @p0 AND Rating > 0 AND Detail_ID IN (SELECT Detail_ID FROM tblDetail WHERE Hidden = 0)) AS rated, " +
                "(SELECT COUNT(*) FROM tblRating WHERE User_ID = @p0 AND Favourite = 1 AND Detail_ID IN (SELECT Detail_ID FROM tblDetail WHERE Hidden = 0)) AS favourites", userId));
        }

        public String GetMIBGenreOverviewDocument(Int32 userId)
        {
            return Doc("genreoverview",
                List("categories", "category", Rows("SELECT c.Category_ID AS id, c.CategoryName AS name, (SELECT COUNT(*) FROM tblGenres g " +
                    "WHERE g.Category_ID = c.Category_ID) AS genres FROM tblGenreCategories c ORDER BY c.CategoryName", userId)),
                List("genres", "genre", Rows(Genres + " ORDER BY g.GenreName", userId)));
        }

        public String GetMIBGenreOverviewDocumentCached(Int32 userId)
        {
            return Cached("genreoverview|" + userId, null, () => GetMIBGenreOverviewDocument(userId));
        }

        public String GetMIBGenreCategoryDocument(Int32 categoryId, Int32 userId)
        {
            // Albums and genres are matched through the genre names of the category's genres.
            return Doc("genrecategory", One("category", Rows("SELECT c.Category_ID AS id, c.CategoryName AS name FROM tblGenreCategories c WHERE c.Category_ID = @p1", userId, categoryId)),
                List("styles", "style", Rows("SELECT s.Style_ID AS id, s.StyleName AS name FROM tblGenreStyles s WHERE s.Category_ID = @p1 ORDER BY s.StyleName", userId, categoryId)),
                List("genres", "genre", Rows(Genres + " AND g.Category_ID = @p1 ORDER BY g.GenreName", userId, categoryId)),
                List("albums", "album", Rows(Albums + " AND a.Genre IN (SELECT g.GenreName FROM tblGenres g WHERE g.Category_ID = @p1) ORDER BY a.AlbumArtist, a.AlbumName", userId, categoryId)));
        }

        public String GetMIBGenreStyleDocument(Int32 styleId, Int32 userId)
        {
            return Doc("genrestyle", One("style", Rows("SELECT s.Style_ID AS id, s.StyleName AS name, s.Category_ID AS categoryid FROM tblGenreStyles s WHERE s.Style_ID = @p1", userId, styleId)),
                List("genres", "genre", Rows(Genres + " AND g.Style_ID = @p1 ORDER BY g.GenreName", userId, styleId)),
                List("tracks", "track", Rows(Tracks + " AND d.Genre IN (SELECT g.GenreName FROM tblGenres g WHERE g.Style_ID = @p1) ORDER BY d.Artist, d.Title", userId, styleId)));
        }

        public String GetMIBCountriesListDocument(Int32 userId)
        {
            // Artists with an empty or NULL country are left out; each country carries its number
            // of visible artists.
            return Doc("countries", List("countries", "country", Rows("SELECT ar.Country AS name, COUNT(*) AS artists FROM tblArtists ar " +
                "WHERE ar.Hidden = 0 AND ar.Country <> '' GROUP BY ar.Country ORDER BY ar.Country", userId)));
        }

        public String GetMIBFavouriteRootPage(Int32 userId)
        {
            return Doc("favourites",
                List("artists", "artist", Rows(Artists + " AND rr.Favourite = 1 ORDER BY ar.ArtistName", userId)),
                List("albums", "album", Rows(Albums + " AND ar.Favourite = 1 ORDER BY a.AlbumName", userId)),
                List("tracks", "track", Rows(Tracks + " AND r.Favourite = 1 ORDER BY d.Artist, d.Title", userId)));
        }

        public String GetMIBYearRootPage(Int32 userId)
        {
            return Doc("years", List("years", "year", Rows("SELECT a.ReleaseYear AS name, COUNT(*) AS albums FROM tblAlbums a " +
                "WHERE a.Hidden = 0 GROUP BY a.ReleaseYear ORDER BY a.ReleaseYear DESC", userId)));
        }

        public String GetMIBYearRootPageCached(Int32 userId)
        {
            return Cached("years|" + userId, null, () => GetMIBYearRootPage(userId));
        }

        public String GetMIBAlbumRootDocument(Int32 userId, AlbumsPagingList list)
        {
            List<MibRow> rows = Rows(Albums + " ORDER BY a.AlbumName", userId);
            // The letter index is built from all rows, and the page from the rows of the current
            // letter, always page 1. The rows are queried on every call, and the closure reuses
            // them instead of querying again.
            return Doc("albumroot", Letters(rows, "sortname"), PageOf(list, "albumroot|" + userId + "|" + AlbumFilterChar,
                () => Filter(rows, AlbumFilterChar, "sortname"), 1, "albums", "album"));
        }

        public String GetMIBCachedAlbumRootDocument(Int32 userId, AlbumsPagingList list, String tabName)
        {
            // The cache key includes the filter letter, so each letter's root page is built once
            // per user and tab.
            return Cached("albumroot|" + userId + "|" + AlbumFilterChar, tabName, () => GetMIBAlbumRootDocument(userId, list));
        }

        public String GetMIBArtistRootDocument(Int32 userId, ArtistsPagingList list, Boolean albumArtists)
        {
            List<MibRow> rows = Rows(Artists + (albumArtists ? AlbumArtistsOnly : String.Empty) + " ORDER BY ar.ArtistName", userId);
            // albumArtists switches both the AlbumArtistsOnly restriction and the root name. It is
            // part of the key as "True" or "False".
            return Doc(albumArtists ? "albumartistroot" : "artistroot", Letters(rows, "sortname"),
                PageOf(list, "artistroot|" + userId + "|" + albumArtists + "|" + ArtistFilterChar, () => Filter(rows, ArtistFilterChar, "sortname"), 1, "artists", "artist"));
        }

        public String GetMIBCachedArtistRootDocument(Int32 userId, ArtistsPagingList list, Boolean albumArtists, String tabName)
        {
            return Cached("artistroot|" + userId + "|" + albumArtists + "|" + ArtistFilterChar, tabName, () => GetMIBArtistRootDocument(userId, list, albumArtists));
        }

        public String GetMIBPlaylists(Int32 folderId, Int32 userId)
        {
            // A negative folder id is treated as the root, 0, and NULL parents and folders count
            // as 0 through COALESCE, so top-level items appear for folder 0. The folder element
            // still shows the id as passed: -1 queries folder 0 but shows -1.
            Int32 folder = Math.Max(folderId, 0);
            return Doc("playlists", new XElement("folder", folderId),
                List("folders", "folder", Rows("SELECT f.Folder_ID AS id, f.FolderName AS name FROM tblPlaylistFolders f " +
                    "WHERE f.User_ID = @p0 AND COALESCE(f.Parent_Folder_ID, 0) = @p1 ORDER BY f.FolderName", userId, folder)),
                List("playlists", "playlist", Rows("SELECT p.Playlist_ID AS id, p.PlaylistName AS name, p.PlaylistType AS type FROM tblPlaylists p " +
                    "WHERE p.User_ID = @p0 AND COALESCE(p.Folder_ID, 0) = @p1 ORDER BY p.PlaylistName", userId, folder)));
        }
    
        /// <summary>
        /// A playlist's tracks: those of its sources in order, or for a smart playlist (type 1) those its rules select
        /// (field, operator =, <>, <, >, <=, >=, "contains" or "inlast" days, value), at most MaxItems
        /// </summary>
        public String GetMIBPlaylistContents(Int32 playlistId, Int32 userId)
        {
            List<MibRow> playlist = Rows("SELECT p.Playlist_ID AS id, p.PlaylistName AS name, p.PlaylistType AS type, p.MaxItems AS maxitems " +
                "FROM tblPlaylists p WHERE p.Playlist_ID = @p1", userId, playlistId);
            List<MibRow> sources = Rows("SELECT s.Detail_ID AS id, s.SourceField AS field, s.SourceOperator AS op, s.SourceValue AS value " +
                "FROM tblPlaylistSource s WHERE s.Playlist_ID = @p1 ORDER BY s.Position, s.Source_ID", userId, playlistId);
            List<MibRow> tracks;
            if (playlist.Count > 0 && Convert.ToInt32(playlist[0]["type"]) == 1)
            {
                // args starts with the user as @p0, and the same list goes to every rule.
                List<Object> args = new List<Object> { userId };
                // C# evaluates the arguments of Rows left to right, so all rules have run on args
                // before args.ToArray() copies it. Rules are joined with AND, so a smart playlist
                // with no sources lists every visible top-level track.
                tracks = Rows(Tracks + String.Concat(sources.Select(s => " AND " + ManagerHelpers.SmartPlaylistRule(MibXml.Text(s["field"]), MibXml.Text(s["op"]), s["value"], args))) + " ORDER BY d.Artist, d.Title", args.ToArray());
                // A null or non-positive MaxItems means no cap. With MaxItems 25 and 40 matches,
                // the first 25 by artist and title remain.
                Int32 max = Convert.ToInt32(playlist[0]["maxitems"] ?? 0);
                tracks = max > 0 ? tracks.Take(max).ToList() : tracks;
            }
            else
            {
                // All source tracks come from one query and are then put in source order, one
                // entry per source row. Sources 7, 3, 7 give tracks 7, 3, 7, and a source whose
                // track is hidden or missing gives nothing. This branch also runs when the
                // playlist row is not found.
                List<MibRow> all = Rows(Tracks + " AND d.Detail_ID IN (SELECT s.Detail_ID FROM tblPlaylistSource s WHERE s.Playlist_ID = @p1)", userId, playlistId);
                tracks = sources.SelectMany(s => all.Where(t => MibXml.Text(t["id"]) == MibXml.Text(s["id"]))).ToList();
            }
            return Doc("playlist", One("playlist", playlist), List("tracks", "track", tracks));
        }
    }
}
