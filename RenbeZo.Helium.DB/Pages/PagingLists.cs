/*
 * Holds the rows of one list query in memory and serves them as fixed pages of 20, sorted in place
 * by a named column. A caller passes a key and a query to Load, and the query runs only when the
 * key differs from the last one; the last chosen sort is then applied to the new rows. Sort orders
 * rows with a comparer that puts nulls first and compares text, dates and numbers each in their
 * own way. A per-connection page cache is shared by every list built on the same connection, and
 * clearing any of those lists empties it. The subclasses only bind sort methods to column names of
 * their queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

namespace RenbeZo.Helium.DB.Data
{
    /// <summary>
    /// One row of a query: its columns by name, in the order of the query
    /// </summary>
    public class MibRow : List<KeyValuePair<String, Object>>
    {
        /// <summary>
        /// Returns the value of the first pair with that column name. For a column the row lacks,
        /// the default pair yields null, so sorting by an absent column treats every row as null.
        /// </summary>
        public Object this[String column]
        {
            get { return this.FirstOrDefault(p => p.Key == column).Value; }
        }

        /// <summary>
        /// Appends a pair, so a row can hold the same column twice; the indexer then reads only the
        /// first one.
        /// </summary>
        public void Add(String column, Object value)
        {
            Add(new KeyValuePair<String, Object>(column, value));
        }
    }

    /// <summary>
    /// The items of a paged MiB list's last query; pages them and sorts them in place. The cached pages of the
    /// connection are dropped with the items.
    /// </summary>
    public class MibPagingList
    {
        public const Int32 PageSize = 20;

        /// <summary>
        /// Keys are connection objects held weakly, so a connection's cache lives only as long as
        /// the connection object does; an entry is created on its first request.
        /// </summary>
        private static readonly ConditionalWeakTable<Object, Dictionary<String, String>> Caches = new ConditionalWeakTable<Object, Dictionary<String, String>>();
        private readonly IDbConnection _connection;
        private String _key;
        /// <summary>
        /// Remembered by Sort so that Load can reapply the same order to the rows of a new query;
        /// null until Sort is first called.
        /// </summary>
        private String _sortColumn;
        private Boolean _sortAscending = true;

        public MibPagingList(IDbConnection connection)
        {
            _connection = connection;
            Items = new List<MibRow>();
        }

        public List<MibRow> Items { get; private set; }

        /// <summary>
        /// The documents cached for a connection, by page and tab, until a list of the connection is cleared
        /// </summary>
        public static Dictionary<String, String> PageCache(IDbConnection connection)
        {
            // ConditionalWeakTable rejects a null key, so a null connection falls back to the
            // table itself as key, and all lists without a connection share one cache.
            return Caches.GetValue((Object)connection ?? Caches, c => new Dictionary<String, String>());
        }

        /// <summary>
        /// Forgetting the key makes the next Load rerun its query even with the same key; the sort
        /// column stays set.
        /// </summary>
        public void Clear()
        {
            Items.Clear();
            _key = null;
            PageCache(_connection).Clear();
        }

        /// <summary>
        /// Holds the rows of the query for key; the same key again keeps the held (sorted) items
        /// </summary>
        public List<MibRow> Load(String key, Func<List<MibRow>> query)
        {
            if (_key != key)
            {
                // The list the query returns becomes Items itself, and later sorts reorder that
                // same list object.
                Items = query();
                _key = key;
                if (_sortColumn != null)
                    Sort(_sortColumn, _sortAscending);
            }
            return Items;
        }

        public Int32 Pages
        {
            // Ceiling division: 41 items give (41 + 19) / 20 = 3 pages, 40 items give 2, and no
            // items give 0.
            get { return (Items.Count + PageSize - 1) / PageSize; }
        }

        public List<MibRow> Page(Int32 page)
        {
            // Pages count from 1, and any number below 1 reads as page 1. Page 3 of 41 items skips
            // 40 and takes the last one; a page past the end gives an empty list.
            return Items.Skip((Math.Max(page, 1) - 1) * PageSize).Take(PageSize).ToList();
        }

        protected void Sort(String column, Boolean ascending)
        {
            _sortColumn = column;
            _sortAscending = ascending;
            // OrderBy is stable, so rows with equal values keep their previous relative order. The
            // result goes into a new list first because Items is the source being enumerated.
            List<MibRow> sorted = ascending ? Items.OrderBy(r => r[column], ValueComparer.Instance).ToList()
                                            : Items.OrderByDescending(r => r[column], ValueComparer.Instance).ToList();
            // Refilling the list rather than replacing it keeps the list object that a caller got
            // from Load or Items up to date.
            Items.Clear();
            Items.AddRange(sorted);
        }

        private class ValueComparer : IComparer<Object>
        {
            public static readonly ValueComparer Instance = new ValueComparer();

            public Int32 Compare(Object x, Object y)
            {
                // Nulls rank below any value: both null give 0, a null x gives -1 and a null y
                // gives 1, so nulls come first when ascending.
                if (x == null || y == null)
                    return (x == null ? 0 : 1) - (y == null ? 0 : 1);
                // A string on either side, or a DateTime on the left, compares as text without
                // regard to case; dates format as yyyy-MM-dd HH:mm:ss, so their text order is also
                // their time order.
                if (x is String || y is String || x is DateTime)
                    return String.Compare(MibXml.Text(x), MibXml.Text(y), true, CultureInfo.InvariantCulture);
                // Everything else compares as decimals, so 9 sorts before 10, where text would put
                // "10" first.
                return Convert.ToDecimal(x, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(y, CultureInfo.InvariantCulture));
            }
        }
    }

    public class ArtistsPagingList : MibPagingList
    {
        public ArtistsPagingList(IDbConnection connection) : base(connection) { }
        public void SortByName(Boolean ascending) { Sort("sortname", ascending); }
        public void SortByCountry(Boolean ascending) { Sort("country", ascending); }
        public void SortByCount(Boolean ascending) { Sort("count", ascending); }
        public void SortByFormed(Boolean ascending) { Sort("formed", ascending); }
        public void SortByDisbanded(Boolean ascending) { Sort("disbanded", ascending); }
    }

    public class FavArtistsPagingList : ArtistsPagingList
    {
        public FavArtistsPagingList(IDbConnection connection) : base(connection) { }
    }

    public class AlbumsPagingList : MibPagingList
    {
        public AlbumsPagingList(IDbConnection connection) : base(connection) { }
        /// <summary>
        /// useSortOrder picks the sortname column over the plain name column.
        /// </summary>
        public void SortByName(Boolean ascending, Boolean useSortOrder) { Sort(useSortOrder ? "sortname" : "name", ascending); }
        public void SortByArtist(Boolean ascending) { Sort("artist", ascending); }
        public void SortByItems(Boolean ascending) { Sort("items", ascending); }
        public void SortByLength(Boolean ascending) { Sort("length", ascending); }
        public void SortByYear(Boolean ascending) { Sort("year", ascending); }
        public void SortByReleaseType(Boolean ascending) { Sort("releasetype", ascending); }
        public void SortByRating(Boolean ascending) { Sort("rating", ascending); }
    }

    public class FavAlbumsPagingList : AlbumsPagingList
    {
        public FavAlbumsPagingList(IDbConnection connection) : base(connection) { }
        /// <summary>
        /// Always sorts by the sortname column.
        /// </summary>
        public void SortByName(Boolean ascending) { SortByName(ascending, true); }
        public void SortByRelType(Boolean ascending) { SortByReleaseType(ascending); }
    }

    public class TracksPagingList : MibPagingList
    {
        public TracksPagingList(IDbConnection connection) : base(connection) { }
        public void SortByTitle(Boolean ascending) { Sort("title", ascending); }
        public void SortByArtist(Boolean ascending) { Sort("artist", ascending); }
        public void SortByAlbum(Boolean ascending) { Sort("album", ascending); }
        public void SortByYear(Boolean ascending) { Sort("year", ascending); }
        public void SortByLength(Boolean ascending) { Sort("length", ascending); }
        public void SortByRating(Boolean ascending) { Sort("rating", ascending); }
        public void SortByPlayed(Boolean ascending) { Sort("played", ascending); }
    }

    public class PublishersPagingList : MibPagingList
    {
        public PublishersPagingList(IDbConnection connection) : base(connection) { }
        public void SortByName(Boolean ascending) { Sort("name", ascending); }
        public void SortByCount(Boolean ascending) { Sort("count", ascending); }
        public void SortByCountry(Boolean ascending) { Sort("country", ascending); }
    }

    public class GenresPagingList : MibPagingList
    {
        public GenresPagingList(IDbConnection connection) : base(connection) { }
    }
}
