/*
 * Builds the paged list documents of the MiB pages and the search page. Each public method hands
 * PageOf a paging list, a key and a query closure. PageOf lets the list load through that closure,
 * takes one page, records the page's ids for albums and artists, and returns a paging element plus
 * the items, which Doc wraps into the finished document string. Keys combine the user, the current
 * filter character and any count or release-type filter, so changing one of those properties
 * between calls gives a different key. The search methods that take a page number pass no query
 * and page the rows the last GetMIBSearchDocument call put into each list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Helium.Models;

namespace RenbeZo.Helium.DB.Data
{
    /// <summary>
    /// The paged MiB lists and the search: the lists hold the rows of their last query; a page is taken
    /// from the held (sorted) rows
    /// </summary>
    public partial class Manager
    {
        /// <summary>
        /// Appended after the Artists query's WHERE clause, so it begins with AND. It keeps only
        /// artists whose name is the AlbumArtist of at least one album that is not hidden.
        /// </summary>
        private const String AlbumArtistsOnly = " AND ar.ArtistName IN (SELECT a.AlbumArtist FROM tblAlbums a WHERE a.Hidden = 0)";

        public ArtistListSort ArtistListSort { get; set; }
        public Boolean ArtistListSortAsc { get; set; }
        public AlbumListSort AlbumListSort { get; set; }
        public Boolean AlbumListSortAsc { get; set; }
        public TrackListSort TrackListSort { get; set; }
        public Boolean TrackListSortAsc { get; set; }
        public PublisherListSort PublisherListSort { get; set; }
        public Boolean PublisherListSortAsc { get; set; }
        public FavArtListSort FavArtListSort { get; set; }
        public Boolean FavArtListSortAsc { get; set; }
        public FavAlbListSort FavAlbListSort { get; set; }
        public Boolean FavAlbListSortAsc { get; set; }

        /// <summary>
        /// The paging and the items of a page of the list; query (when given) fills the list when key differs from its last
        /// </summary>
        private XElement[] PageOf(MibPagingList list, String key, Func<List<MibRow>> query, Int32 page, String name, String itemName)
        {
            // A null query leaves the list as it is, which is how the search paging methods page
            // the rows of the last search.
            if (query != null)
                list.Load(key, query);
            List<MibRow> rows = list.Page(page);
            // Comma-separated ids of the rows on this page only, e.g. "12,40,7". They are kept in
            // ActiveAlbumIDs or ActiveArtistIDs when the items are albums or artists, and those
            // properties are left unchanged for other item names.
            String ids = String.Join(",", rows.Select(r => MibXml.Text(r["id"])));
            if (itemName == "album")
                ActiveAlbumIDs = ids;
            if (itemName == "artist")
                ActiveArtistIDs = ids;
            // The page attribute is clamped to at least 1, so a page of 0 or -3 is reported as 1,
            // while total counts every held row, not only those on the page. The items go through
            // List, so albums get their release type text and the active track is marked.
            return new[] { new XElement("paging", new XAttribute("page", Math.Max(page, 1)), new XAttribute("pages", list.Pages),
                new XAttribute("total", list.Items.Count), new XAttribute("size", MibPagingList.PageSize)), List(name, itemName, rows) };
        }

        /// <summary>
        /// Rows with at least minimum in their count column (0: all)
        /// </summary>
        private static List<MibRow> AtLeast(List<MibRow> rows, Int32 minimum)
        {
            // Convert.ToInt32 turns a null count into 0. The counts come from COUNT(*) and so are
            // never negative, which means a minimum of 0 keeps every row; with minimum 5, rows
            // with counts 3 and 7 leave only the 7.
            return rows.Where(r => Convert.ToInt32(r["count"]) >= minimum).ToList();
        }

        public String GetMIBFavArtistsDocument(Int32 pageId, Int32 userId, FavArtistsPagingList list)
        {
            // The favourite lists use per-user keys that include the filter character. The letter
            // filter runs in memory on sortname after the query.
            return Doc("favartists", PageOf(list, "fav|" + userId + "|" + FavArtistFilterChar, () => Filter(Rows(Artists + " AND rr.Favourite = 1 ORDER BY ar.ArtistName", userId),
                FavArtistFilterChar, "sortname"), pageId, "artists", "artist"));
        }

        public String GetMIBFavAlbumsDocument(Int32 pageId, Int32 userId, FavAlbumsPagingList list)
        {
            return Doc("favalbums", PageOf(list, "fav|" + userId + "|" + FavAlbumFilterChar, () => Filter(Rows(Albums + " AND ar.Favourite = 1 ORDER BY a.AlbumName", userId),
                FavAlbumFilterChar, "sortname"), pageId, "albums", "album"));
        }

        public String GetMIBFavTracksDocument(Int32 pageId, Int32 userId, TracksPagingList list)
        {
            return Doc("favtracks", PageOf(list, "fav|" + userId + "|" + FavTrackFilterChar, () => Filter(Rows(Tracks + " AND r.Favourite = 1 ORDER BY d.Title", userId),
                FavTrackFilterChar, "title"), pageId, "tracks", "track"));
        }

        public String GetMIBRecentAlbumsDocument(Int32 pageId, Int32 userId, AlbumsPagingList list)
        {
            // Newest additions come first. There is no letter filter, so the key changes only with
            // the user.
            return Doc("recentalbums", PageOf(list, "recent|" + userId, () => Rows(Albums + " ORDER BY a.AddedDate DESC", userId), pageId, "albums", "album"));
        }

        public String GetMIBAlbumDetailsListDocument(Int32 pageId, Int32 userId, AlbumsPagingList list, Int32 releaseTypeFilter)
        {
            return Doc("albumdetails", AlbumPage(pageId, userId, list, releaseTypeFilter));
        }

        public String GetMIBAlbumDetailsListDocumentDetails(Int32 pageId, Int32 userId, AlbumsPagingList list, Int32 releaseTypeFilter)
        {
            return Doc("albumthumbnails", AlbumPage(pageId, userId, list, releaseTypeFilter));
        }

        /// <summary>
        /// releaseTypeFilter: a release type, or a negative number for all
        /// </summary>
        private XElement[] AlbumPage(Int32 pageId, Int32 userId, AlbumsPagingList list, Int32 releaseTypeFilter)
        {
            // The release type is always passed as @p1, but the SQL only refers to it when the
            // filter is 0 or more. The key carries the filter, so switching release type gives a
            // new key. The details and thumbnails documents share this page and differ only in the
            // root element name.
            return PageOf(list, "albums|" + userId + "|" + AlbumFilterChar + "|" + releaseTypeFilter, () => Filter(Rows(Albums + (releaseTypeFilter < 0 ? String.Empty
                : " AND a.Releasetype = @p1") + " ORDER BY a.AlbumName", userId, releaseTypeFilter), AlbumFilterChar, "sortname"), pageId, "albums", "album");
        }

        /// <summary>
        /// artistFilter: the least number of tracks an artist listed has (0: all)
        /// </summary>
        public String GetMIBArtistDetailsListDocument(Int32 pageId, Int32 userId, ArtistsPagingList list, Int32 artistFilter)
        {
            // The letter filter runs first, and AtLeast then drops artists with fewer non-hidden
            // tracks than artistFilter. For example, artistFilter 3 with letter "B" keeps only B
            // artists that have 3 or more tracks.
            return Doc("artistdetails", PageOf(list, "artists|" + userId + "|" + ArtistFilterChar + "|" + artistFilter, () => AtLeast(Filter(Rows(Artists + " ORDER BY ar.ArtistName", userId),
                ArtistFilterChar, "sortname"), artistFilter), pageId, "artists", "artist"));
        }

        public String GetMIBAlbumArtistDetailsListDocument(Int32 pageId, Int32 userId, ArtistsPagingList list, Int32 artistFilter)
        {
            // Works like the artist details list, but is restricted by AlbumArtistsOnly and uses
            // its own key prefix, so the two lists never share a key.
            return Doc("albumartistdetails", PageOf(list, "albumartists|" + userId + "|" + ArtistFilterChar + "|" + artistFilter, () => AtLeast(Filter(Rows(Artists + AlbumArtistsOnly +
                " ORDER BY ar.ArtistName", userId), ArtistFilterChar, "sortname"), artistFilter), pageId, "artists", "artist"));
        }

        /// <summary>
        /// publisherFilter: the least number of albums a publisher listed has (0: all)
        /// </summary>
        public String GetMIBPublisherDetailsListDocument(Int32 pageId, Int32 userId, PublishersPagingList list, Int32 publisherFilter)
        {
            return Doc("publisherdetails", PublisherPage(pageId, userId, list, publisherFilter));
        }

        public String GetMIBPublisherThumbsListDocument(Int32 pageId, Int32 userId, PublishersPagingList list, Int32 publisherFilter)
        {
            return Doc("publisherthumbnails", PublisherPage(pageId, userId, list, publisherFilter));
        }

        private XElement[] PublisherPage(Int32 pageId, Int32 userId, PublishersPagingList list, Int32 publisherFilter)
        {
            // Publishers are filtered by the first letter of name, since they have no sortname
            // column, and then by their count of non-hidden albums.
            return PageOf(list, "publishers|" + userId + "|" + PublisherFilterChar + "|" + publisherFilter, () => AtLeast(Filter(Rows(Publishers + " ORDER BY p.PublisherName", userId),
                PublisherFilterChar, "name"), publisherFilter), pageId, "publishers", "publisher");
        }

        /// <summary>
        /// The search: searchType 0 searches all five lists, 1 to 5 only artists, albums, publishers, genres or tracks
        /// </summary>
        public String GetMIBSearchDocument(Int32 userId, String searchArg, Int32 searchType, ArtistsPagingList artists, AlbumsPagingList albums,
                                           PublishersPagingList publishers, GenresPagingList genres, TracksPagingList tracks)
        {
            // The search text is wrapped in wildcards and passed as parameter @p1, so "abba"
            // matches any name containing abba.
            String like = "%" + searchArg + "%";
            // A single key is shared by all five lists; a new text, type or user gives a new key.
            String key = userId + "|" + searchArg + "|" + searchType;
            // Builds, per list, a query closure that runs its SQL only when searchType is 0 or
            // equals that list's type number, and otherwise returns an empty list. With searchType
            // 2, only the albums closure runs its SQL and the other four return empty rows.
            Func<Int32, String, Func<List<MibRow>>> search = (type, sql) => () => searchType == 0 || searchType == type ? Rows(sql, userId, like) : new List<MibRow>();
            // Every list is loaded with page 1; later pages come from the search paging methods
            // below, which reuse these same lists. Each list's paging and items sit under their
            // own element, and the search text is placed in value.
            return Doc("search", new XElement("value", searchArg),
                new XElement("artists", PageOf(artists, key, search(1, Artists + " AND ar.ArtistName LIKE @p1 ORDER BY ar.ArtistName"), 1, "items", "artist")),
                new XElement("albums", PageOf(albums, key, search(2, Albums + " AND a.AlbumName LIKE @p1 ORDER BY a.AlbumName"), 1, "items", "album")),
                new XElement("publishers", PageOf(publishers, key, search(3, Publishers + " AND p.PublisherName LIKE @p1 ORDER BY p.PublisherName"), 1, "items", "publisher")),
                new XElement("genres", PageOf(genres, key, search(4, Genres + " AND g.GenreName LIKE @p1 ORDER BY g.GenreName"), 1, "items", "genre")),
                new XElement("tracks", PageOf(tracks, key, search(5, Tracks + " AND d.Title LIKE @p1 ORDER BY d.Title"), 1, "items", "track")));
        }

        public String GetMIBSearchArtistPagingDocument(Int32 userId, Int32 pageId, ArtistsPagingList list)
        {
            // No query is passed, so this pages whatever rows the list holds from the last search.
            return Doc("searchartists", PageOf(list, null, null, pageId, "artists", "artist"));
        }

        public String GetMIBSearchAlbumPagingDocument(Int32 userId, Int32 pageId, AlbumsPagingList list)
        {
            return Doc("searchalbums", PageOf(list, null, null, pageId, "albums", "album"));
        }

        public String GetMIBSearchPublisherPagingDocument(Int32 userId, Int32 pageId, PublishersPagingList list)
        {
            return Doc("searchpublishers", PageOf(list, null, null, pageId, "publishers", "publisher"));
        }

        public String GetMIBSearchGenrePagingDocument(Int32 userId, Int32 pageId, GenresPagingList list)
        {
            return Doc("searchgenres", PageOf(list, null, null, pageId, "genres", "genre"));
        }

        public String GetMIBSearchTrackPagingDocument(Int32 userId, Int32 pageId, TracksPagingList list)
        {
            return Doc("searchtracks", PageOf(list, null, null, pageId, "tracks", "track"));
        }
    }
}
