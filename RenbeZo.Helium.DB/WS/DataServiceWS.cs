/*
 * Builds the web service's read-only library queries. Each service method picks a WHERE fragment
 * and its arguments. The shared WSService helpers append that fragment to one fixed SELECT per
 * item kind, run it through ManagerHelpers.Query and map each row to a list item. The track, album
 * and artist helpers put the user id first so that per-user ratings, play counts and favourites
 * can be joined, which moves the caller's own arguments to @p1 and on. Letter and date helpers
 * reduce a single column to distinct display strings, and every call works on the connection it is
 * given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using RenbeZo.Helium.DB.Data.WS;
using RenbeZo.Helium.DB.Helpers;

namespace RenbeZo.Helium.DB.Services
{
    /// <summary>
    /// The web service's data services, one for each kind of item.
    /// </summary>
    public class DataServiceWS
    {
        /// <summary>
        /// A single shared instance; its services have no fields of their own, so callers share
        /// nothing through it but the code.
        /// </summary>
        public static readonly DataServiceWS Instance = new DataServiceWS();

        /// <summary>
        /// One service per item kind, created with the instance and never replaced because the
        /// fields are readonly.
        /// </summary>
        public readonly AlbumService Albums = new AlbumService();
        public readonly ArtistService Artists = new ArtistService();
        public readonly GenreService Genres = new GenreService();
        public readonly PublisherService Publishers = new PublisherService();
        public readonly RatingService Ratings = new RatingService();
        public readonly YearService Years = new YearService();
        public readonly TrackService Tracks = new TrackService();
        public readonly PlaylistService Playlists = new PlaylistService();
        public readonly SearchService Search = new SearchService();
    }

    /// <summary>
    /// The lists the services fill. A track, album or artist query binds the user to @p0 and its own arguments to @p1, ...
    /// </summary>
    public abstract class WSService
    {
        /// <summary>
        /// Base SELECT for tracks. The LEFT JOIN keeps tracks the user has never rated, and their
        /// Rating and PlayCount then read as 0 through WSHelpers.Int. The text ends in "AND ", so
        /// every where fragment must begin with a condition and carry any ORDER BY at its end.
        /// </summary>
        private const String Tracks = "SELECT d.Detail_ID, d.Title, d.Artist, d.Album, d.Album_ID, d.Genre, d.RelYear, d.TrackNo, d.SongLength, r.Rating, r.PlayCount " +
            "FROM tblDetail d LEFT JOIN tblRating r ON r.Detail_ID = d.Detail_ID AND r.User_ID = @p0 WHERE d.Hidden = 0 AND ";
        /// <summary>
        /// Base SELECT for albums. The subquery gives the user's highest album rating, or NULL
        /// (read as 0) when there is none, so an album never repeats because of several rating
        /// rows.
        /// </summary>
        private const String Albums = "SELECT a.Album_ID, a.AlbumName, a.AlbumArtist, a.ReleaseYear, a.AlbumLabel, a.Genre, a.TotalItems, a.TotalLength, " +
            "(SELECT MAX(r.Rating) FROM tblAlbumRating r WHERE r.Album_ID = a.Album_ID AND r.User_ID = @p0) FROM tblAlbums a WHERE a.Hidden = 0 AND ";
        /// <summary>
        /// Base SELECT for artists. String.Format fills {0} with either nothing or a biography
        /// column, which then lands at index 5 just before FROM. The track count leaves out hidden
        /// tracks and subtracks (rows with a Parent_Detail_ID).
        /// </summary>
        private const String Artists = "SELECT a.Artist_ID, a.ArtistName, a.Country, (SELECT COUNT(*) FROM tblDetail d WHERE d.Artist_ID = a.Artist_ID AND d.Hidden = 0 AND d.Parent_Detail_ID IS NULL), " +
            "(SELECT MAX(r.Rating) FROM tblArtistRating r WHERE r.Artist_ID = a.Artist_ID AND r.User_ID = @p0){0} FROM tblArtists a WHERE a.Hidden = 0 AND ";

        protected static List<TrackListItem> TrackList(IDbConnection connection, Int32 userId, String where, params Object[] args)
        {
            return ManagerHelpers.Query(connection, Tracks + where, r => new TrackListItem
            {
                ID = WSHelpers.Int(r, 0), Title = WSHelpers.Str(r, 1), Artist = WSHelpers.Str(r, 2), Album = WSHelpers.Str(r, 3),
                AlbumID = WSHelpers.Int(r, 4), Genre = WSHelpers.Str(r, 5), Year = WSHelpers.Int(r, 6), TrackNo = WSHelpers.Int(r, 7),
                Length = WSHelpers.Int(r, 8), Rating = WSHelpers.Int(r, 9), PlayCount = WSHelpers.Int(r, 10)
            }, new Object[] { userId }.Concat(args).ToArray());
        }

        /// <summary>
        /// Follows the same pattern as TrackList; column 8 is the rating subquery.
        /// </summary>
        protected static List<AlbumListItem> AlbumList(IDbConnection connection, Int32 userId, String where, params Object[] args)
        {
            return ManagerHelpers.Query(connection, Albums + where, r => new AlbumListItem
            {
                ID = WSHelpers.Int(r, 0), Name = WSHelpers.Str(r, 1), Artist = WSHelpers.Str(r, 2), Year = WSHelpers.Int(r, 3),
                Publisher = WSHelpers.Str(r, 4), Genre = WSHelpers.Str(r, 5), Tracks = WSHelpers.Int(r, 6), Length = WSHelpers.Int(r, 7),
                Rating = WSHelpers.Int(r, 8)
            }, new Object[] { userId }.Concat(args).ToArray());
        }

        /// <summary>
        /// The artists of the query, with their biography when asked.
        /// </summary>
        protected static List<ArtistListItem> ArtistList(IDbConnection connection, Int32 userId, Boolean biography, String where, params Object[] args)
        {
            // Biography is read from column 5 only when that column was added to the select;
            // otherwise it stays null.
            return ManagerHelpers.Query(connection, String.Format(Artists, biography ? ", a.Biography" : "") + where, r => new ArtistListItem
            {
                ID = WSHelpers.Int(r, 0), Name = WSHelpers.Str(r, 1), Country = WSHelpers.Str(r, 2), Tracks = WSHelpers.Int(r, 3),
                Rating = WSHelpers.Int(r, 4), Biography = biography ? WSHelpers.Str(r, 5) : null
            }, new Object[] { userId }.Concat(args).ToArray());
        }

        /// <summary>
        /// The first letters of the names the query returns, each once, in order.
        /// </summary>
        protected static List<String> Letters(IDbConnection connection, String sql)
        {
            List<String> result = new List<String>();
            foreach (String name in ManagerHelpers.Query(connection, sql, r => WSHelpers.Str(r, 0)))
            {
                // Only the first character is taken, upper-cased with invariant rules, so "abba"
                // and "ACDC" both give "A"; null or empty names add nothing.
                String letter = String.IsNullOrEmpty(name) ? null : name.Substring(0, 1).ToUpperInvariant();
                // Duplicates are dropped here by a linear Contains, not by the SQL.
                if (letter != null && !result.Contains(letter))
                    result.Add(letter);
            }
            // Ordinal order compares character codes, not culture rules: ["A", "1"] becomes ["1",
            // "A"], and letters with accents sort after Z.
            result.Sort(StringComparer.Ordinal);
            return result;
        }

        /// <summary>
        /// The dates the query returns, written in the format, each once, in the query's order.
        /// </summary>
        protected static List<String> Dates(IDbConnection connection, String format, String sql, params Object[] args)
        {
            List<String> result = new List<String>();
            // Several rows can format to the same text, such as two times on one day with
            // "yyyy-MM-dd" or any two days of a month with "MM". Only the first is kept and
            // nothing is re-sorted, so the result follows the query's row order.
            foreach (DateTime date in ManagerHelpers.Query(connection, sql, r => r.GetDateTime(0), args))
            {
                String text = date.ToString(format, CultureInfo.InvariantCulture);
                if (!result.Contains(text))
                    result.Add(text);
            }
            return result;
        }

        /// <summary>
        /// The day that a date argument (yyyy-MM-dd) names.
        /// </summary>
        protected static DateTime Day(String date)
        {
            // ParseExact with the invariant culture accepts only this pattern and throws on any
            // other shape or on null. The result is midnight of that day, which callers use as the
            // start of a half-open range up to the next midnight.
            return DateTime.ParseExact(date, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Album queries; most lists are ordered by the sort-name column or the display name, as
    /// useSortOrder picks.
    /// </summary>
    public class AlbumService : WSService
    {
        /// <summary>
        /// The album with the id, or the album of the track with the id.
        /// </summary>
        public List<AlbumListItem> AlbumInfo(Int32 id, Int32 userId, Boolean isAlbum, IDbConnection connection)
        {
            // With isAlbum false the id is a track id and the subquery finds that track's album;
            // an unknown id gives an empty list, not an error.
            return AlbumList(connection, userId, isAlbum ? "a.Album_ID = @p1" : "a.Album_ID IN (SELECT Album_ID FROM tblDetail WHERE Detail_ID = @p1)", id);
        }

        /// <summary>
        /// The albums whose name (sort name) starts with the letter.
        /// </summary>
        public List<AlbumListItem> AlbumListItems(Int32 userId, String searchArg, IDbConnection connection, Boolean useSortOrder)
        {
            // A trailing % makes LIKE match a prefix, so "B" becomes "B%"; an empty searchArg
            // gives "%", which matches every album with a non-null name.
            return AlbumList(connection, userId, "a." + SortName(useSortOrder) + " LIKE @p1" + OrderBy(useSortOrder), searchArg + "%");
        }

        /// <summary>
        /// The albums added to the library on the day (yyyy-MM-dd).
        /// </summary>
        public List<AlbumListItem> AlbumsFromAddedDate(Int32 userId, String addedDate, IDbConnection connection, Boolean useSortOrder)
        {
            // The day is matched as a half-open range from its midnight to the next, so a row
            // added at any time that day counts, where AddedDate = @p1 would match midnight only.
            return AlbumList(connection, userId, "a.AddedDate >= @p1 AND a.AddedDate < @p2" + OrderBy(useSortOrder), Day(addedDate), Day(addedDate).AddDays(1));
        }

        /// <summary>
        /// The albums that hold tracks of the artist.
        /// </summary>
        public List<AlbumListItem> AlbumsFromArtist(Int32 userId, String searchArg, IDbConnection connection, Boolean useSortOrder)
        {
            // The artist is matched against track rows, so an album counts when any one of its
            // tracks names the artist, even if its album artist differs; ordered by release year
            // first, then name.
            return AlbumList(connection, userId, "a.Album_ID IN (SELECT Album_ID FROM tblDetail WHERE Artist = @p1) ORDER BY a.ReleaseYear, a." + SortName(useSortOrder), searchArg);
        }

        public List<AlbumListItem> AlbumsFromPublisher(Int32 userId, String publisher, IDbConnection connection, Boolean useSortOrder)
        {
            return AlbumList(connection, userId, "a.AlbumLabel = @p1" + OrderBy(useSortOrder), publisher);
        }

        public List<AlbumListItem> AlbumsFromYear(Int32 userId, Int32 year, IDbConnection connection, Boolean useSortOrder)
        {
            return AlbumList(connection, userId, "a.ReleaseYear = @p1" + OrderBy(useSortOrder), year);
        }

        public List<AlbumListItem> FavouriteAlbumListItems(Int32 userId, IDbConnection connection, Boolean useSortOrder)
        {
            // The user id goes in again as @p1 for the favourites subquery, beside the @p0 copy
            // that the base select's rating subquery uses.
            return AlbumList(connection, userId, "a.Album_ID IN (SELECT Album_ID FROM tblAlbumRating WHERE User_ID = @p1 AND Favourite = 1)" + OrderBy(useSortOrder), userId);
        }

        public List<String> AlbumLetters(IDbConnection connection, Boolean useSortOrder)
        {
            // Hidden albums are left out so the letters match what AlbumListItems can return.
            return Letters(connection, "SELECT " + SortName(useSortOrder) + " FROM tblAlbums WHERE Hidden = 0");
        }

        /// <summary>
        /// The tracks of the album with the id, or of the album of the track with the id.
        /// </summary>
        public List<TrackListItem> GetTracksFromAlbum(Int32 id, Int32 userId, Boolean isAlbum, IDbConnection connection, Boolean useSortOrder)
        {
            // Subtracks are excluded so a track split into parts is listed once; CDNo sorts before
            // TrackNo so albums with several discs stay in disc order.
            return TrackList(connection, userId, "d.Parent_Detail_ID IS NULL AND " +
                (isAlbum ? "d.Album_ID = @p1" : "d.Album_ID IN (SELECT Album_ID FROM tblDetail WHERE Detail_ID = @p1)") + " ORDER BY d.CDNo, d.TrackNo", id);
        }

        /// <summary>
        /// Returns one of two fixed column names. They are spliced into the SQL text because a
        /// column name cannot be a bound parameter.
        /// </summary>
        private static String SortName(Boolean useSortOrder)
        {
            return useSortOrder ? "AlbumSortorder" : "AlbumName";
        }

        private static String OrderBy(Boolean useSortOrder)
        {
            return " ORDER BY a." + SortName(useSortOrder);
        }
    }

    public class ArtistService : WSService
    {
        /// <summary>
        /// The album artists whose name (sort name) starts with the letter.
        /// </summary>
        public List<ArtistListItem> AlbumArtistListItems(Int32 userId, String letter, IDbConnection connection, Boolean useSortOrder)
        {
            // Only artists named as the album artist of a visible album qualify, matched by name
            // rather than by id; the letter is bound as a LIKE prefix.
            return ArtistList(connection, userId, false, "a.ArtistName IN (SELECT AlbumArtist FROM tblAlbums WHERE Hidden = 0) AND a." + SortName(useSortOrder) +
                " LIKE @p1" + OrderBy(useSortOrder), letter + "%");
        }

        /// <summary>
        /// The artists whose name (sort name) starts with the letter.
        /// </summary>
        public List<ArtistListItem> ArtistListItems(Int32 userId, String searchArg, IDbConnection connection, Boolean useSortOrder)
        {
            return ArtistList(connection, userId, false, "a." + SortName(useSortOrder) + " LIKE @p1" + OrderBy(useSortOrder), searchArg + "%");
        }

        /// <summary>
        /// The other artists of the library that play the artist's genres.
        /// </summary>
        public List<ArtistListItem> DiscoverArtists(Int32 userId, String artist, IDbConnection connection)
        {
            // The artist is bound twice, as @p1 and @p2, because each placeholder takes its own
            // argument in order. One shared genre on any track is enough to qualify, and the given
            // artist is excluded by name, not id.
            return ArtistList(connection, userId, false, "a.ArtistName <> @p1 AND a.Artist_ID IN (SELECT d.Artist_ID FROM tblDetail d " +
                "WHERE d.Genre IN (SELECT g.Genre FROM tblDetail g WHERE g.Artist = @p2)) ORDER BY a.ArtistName", artist, artist);
        }

        public List<ArtistListItem> FavouriteArtistListItems(Int32 userId, IDbConnection connection, Boolean useSortOrder)
        {
            // userId appears again as @p1 for the favourites subquery, beside the @p0 copy in the
            // base select.
            return ArtistList(connection, userId, false, "a.Artist_ID IN (SELECT Artist_ID FROM tblArtistRating WHERE User_ID = @p1 AND Favourite = 1)" + OrderBy(useSortOrder), userId);
        }

        /// <summary>
        /// The artist with the id, or the artist of the track with the id, with the biography.
        /// </summary>
        public List<ArtistListItem> GetArtistInformation(Int32 userId, Int32 id, Boolean isArtist, IDbConnection connection)
        {
            // Only this call asks ArtistList for the biography column, so only its items carry a
            // non-null Biography.
            return ArtistList(connection, userId, true, isArtist ? "a.Artist_ID = @p1" : "a.Artist_ID IN (SELECT Artist_ID FROM tblDetail WHERE Detail_ID = @p1)", id);
        }

        public List<String> AlbumArtistLetters(IDbConnection connection, Boolean useSortOrder)
        {
            // Reads from albums, not artists, so only album artists count; with useSortOrder the
            // album's ArtistSortOrder column is used.
            return Letters(connection, "SELECT " + (useSortOrder ? "ArtistSortOrder" : "AlbumArtist") + " FROM tblAlbums WHERE Hidden = 0");
        }

        public List<String> ArtistLetters(IDbConnection connection, Boolean useSortOrder)
        {
            return Letters(connection, "SELECT " + SortName(useSortOrder) + " FROM tblArtists WHERE Hidden = 0");
        }

        public List<TrackListItem> GetTracksFromArtist(Int32 userId, String searchArg, IDbConnection connection, Boolean useSortOrder)
        {
            // Lists top-level tracks with exactly this artist name, grouped by album, then disc,
            // then track.
            return TrackList(connection, userId, "d.Parent_Detail_ID IS NULL AND d.Artist = @p1 ORDER BY d.Album, d.CDNo, d.TrackNo", searchArg);
        }

        private static String SortName(Boolean useSortOrder)
        {
            return useSortOrder ? "ArtistSortOrder" : "ArtistName";
        }

        private static String OrderBy(Boolean useSortOrder)
        {
            return " ORDER BY a." + SortName(useSortOrder);
        }
    }

    public class GenreService : WSService
    {
        /// <summary>
        /// The genres whose name starts with the letter, with the count of their tracks.
        /// </summary>
        public List<GenreListItem> GenreListItems(Int32 userId, String searchArg, IDbConnection connection)
        {
            // Queries genres directly rather than through WSService, so the letter is bound as @p0
            // and no user is bound. The count covers visible top-level tracks, and a genre with
            // none still appears with 0.
            return ManagerHelpers.Query(connection, "SELECT g.GenreName, (SELECT COUNT(*) FROM tblDetail d WHERE d.Genre = g.GenreName AND d.Hidden = 0 AND d.Parent_Detail_ID IS NULL) " +
                "FROM tblGenres g WHERE g.GenreName LIKE @p0 ORDER BY g.GenreName", r => new GenreListItem { Name = WSHelpers.Str(r, 0), Tracks = WSHelpers.Int(r, 1) }, searchArg + "%");
        }

        public List<String> GenreLetters(IDbConnection connection)
        {
            // tblGenres is read with no Hidden filter, so every genre gives its letter.
            return Letters(connection, "SELECT GenreName FROM tblGenres");
        }

        public List<TrackListItem> GetTracksFromGenre(Int32 userId, String searchArg, IDbConnection connection)
        {
            return TrackList(connection, userId, "d.Parent_Detail_ID IS NULL AND d.Genre = @p1 ORDER BY d.Artist, d.Album, d.TrackNo", searchArg);
        }
    }

    public class PublisherService : WSService
    {
        public List<String> PublisherLetters(IDbConnection connection, Boolean useSortOrder)
        {
            return Letters(connection, "SELECT PublisherName FROM tblPublishers WHERE Hidden = 0");
        }

        /// <summary>
        /// The names of the publishers that start with the letter.
        /// </summary>
        public List<String> PublisherListItems(String letter, IDbConnection connection)
        {
            // The letter is @p0 here because only the WSService list helpers put a user id in
            // front.
            return ManagerHelpers.Query(connection, "SELECT PublisherName FROM tblPublishers WHERE Hidden = 0 AND PublisherName LIKE @p0 ORDER BY PublisherName",
                r => WSHelpers.Str(r, 0), letter + "%");
        }
    }

    public class RatingService : WSService
    {
        /// <summary>
        /// The ratings the user has given, highest first.
        /// </summary>
        public List<String> RatingValues(Int32 userId, IDbConnection connection)
        {
            // DISTINCT with Rating > 0 yields the set of values the user has used, each returned
            // as text; rows 5, 3, 5, 0 give ["5", "3"].
            return ManagerHelpers.Query(connection, "SELECT DISTINCT Rating FROM tblRating WHERE User_ID = @p0 AND Rating > 0 ORDER BY Rating DESC", r => WSHelpers.Str(r, 0), userId);
        }

        public List<TrackListItem> GetTracksFromRating(Int32 userId, Int32 rating, IDbConnection connection)
        {
            // Filtering on r.Rating drops tracks with no rating row, since the left-joined column
            // is NULL for them; only the user's own ratings are joined, through @p0.
            return TrackList(connection, userId, "r.Rating = @p1 ORDER BY d.Artist, d.Album, d.TrackNo", rating);
        }
    }

    public class YearService : WSService
    {
        public List<String> GetAddedDates(Int32 year, Int32 month, IDbConnection connection)
        {
            // The month runs from its first day up to the first day of the next, and AddMonths(1)
            // rolls December over into January of the next year; new DateTime throws for a month
            // outside 1 to 12.
            return Dates(connection, "yyyy-MM-dd", "SELECT DISTINCT AddedDate FROM tblAlbums WHERE Hidden = 0 AND AddedDate >= @p0 AND AddedDate < @p1 ORDER BY AddedDate",
                new DateTime(year, month, 1), new DateTime(year, month, 1).AddMonths(1));
        }

        public List<String> GetAddedMonths(Int32 year, IDbConnection connection)
        {
            // Every day in the year's range formats as a two-digit month such as "03", so days
            // collapse to months, listed in ascending order.
            return Dates(connection, "MM", "SELECT DISTINCT AddedDate FROM tblAlbums WHERE Hidden = 0 AND AddedDate >= @p0 AND AddedDate < @p1 ORDER BY AddedDate",
                new DateTime(year, 1, 1), new DateTime(year + 1, 1, 1));
        }

        public List<String> GetAddedYears(IDbConnection connection)
        {
            // Newest first because the query sorts descending, and keeping each year's first
            // occurrence preserves that order.
            return Dates(connection, "yyyy", "SELECT DISTINCT AddedDate FROM tblAlbums WHERE Hidden = 0 AND AddedDate IS NOT NULL ORDER BY AddedDate DESC");
        }

        public List<String> GetPlayingHistoryDates(Int32 year, Int32 month, Int32 userId, IDbConnection connection)
        {
            // userId is @p0 here, since Dates, unlike the list helpers, puts no user in front of
            // the arguments.
            return Dates(connection, "yyyy-MM-dd", "SELECT DISTINCT PlayDate FROM tblPlayHistory WHERE User_ID = @p0 AND PlayDate >= @p1 AND PlayDate < @p2 ORDER BY PlayDate",
                userId, new DateTime(year, month, 1), new DateTime(year, month, 1).AddMonths(1));
        }

        public List<String> GetPlayingHistoryMonths(Int32 year, Int32 userId, IDbConnection connection)
        {
            return Dates(connection, "MM", "SELECT DISTINCT PlayDate FROM tblPlayHistory WHERE User_ID = @p0 AND PlayDate >= @p1 AND PlayDate < @p2 ORDER BY PlayDate",
                userId, new DateTime(year, 1, 1), new DateTime(year + 1, 1, 1));
        }

        public List<String> GetPlayingHistoryYears(IDbConnection connection, Int32 userId)
        {
            return Dates(connection, "yyyy", "SELECT DISTINCT PlayDate FROM tblPlayHistory WHERE User_ID = @p0 ORDER BY PlayDate DESC", userId);
        }

        /// <summary>
        /// The release years of the albums, latest first.
        /// </summary>
        public List<String> GetYears(Int32 userId, IDbConnection connection)
        {
            // Years come back as strings, newest first, and years of 0 or below are left out.
            return ManagerHelpers.Query(connection, "SELECT DISTINCT ReleaseYear FROM tblAlbums WHERE Hidden = 0 AND ReleaseYear > 0 ORDER BY ReleaseYear DESC", r => WSHelpers.Str(r, 0));
        }
    }

    public class TrackService : WSService
    {
        public String GetLyrics(Int32 id, IDbConnection connection)
        {
            // Returns null both when no track has the id and when its Lyrics column is NULL.
            return ManagerHelpers.Query(connection, "SELECT Lyrics FROM tblDetail WHERE Detail_ID = @p0", r => WSHelpers.Str(r, 0), id).FirstOrDefault();
        }

        public List<TrackListItem> GetFavouriteTracksForUser(Int32 userId, IDbConnection connection)
        {
            // Needs no own arguments: r.Favourite belongs to the rating row joined for @p0, so
            // only this user's favourites match.
            return TrackList(connection, userId, "r.Favourite = 1 ORDER BY d.Artist, d.Album, d.TrackNo");
        }

        /// <summary>
        /// The subtrack at the index (from 0) of the track's subtracks.
        /// </summary>
        public List<TrackListItem> GetSubtrackInformation(Int32 id, Int32 index, Int32 userId, IDbConnection connection)
        {
            // Loads every subtrack and picks one in memory. An index past the end gives an empty
            // list, and a negative index skips nothing, so it returns the first.
            return GetSubtracks(id, userId, connection).Skip(index).Take(1).ToList();
        }

        public List<TrackListItem> GetSubtracks(Int32 id, Int32 userId, IDbConnection connection)
        {
            // Detail_ID breaks ties between equal track numbers, which keeps the order stable, and
            // with it the index that GetSubtrackInformation uses.
            return TrackList(connection, userId, "d.Parent_Detail_ID = @p1 ORDER BY d.TrackNo, d.Detail_ID", id);
        }

        /// <summary>
        /// The other tracks of the track's genre, best rated first.
        /// </summary>
        public List<TrackListItem> GetSuggestedTracks(Int32 id, Int32 userId, IDbConnection connection)
        {
            // The id is bound twice, once to exclude the track itself and once to find its genre.
            return TrackList(connection, userId, "d.Parent_Detail_ID IS NULL AND d.Detail_ID <> @p1 AND d.Genre IN (SELECT Genre FROM tblDetail WHERE Detail_ID = @p2) " +
                "ORDER BY r.Rating DESC, d.Artist, d.Title", id, id);
        }

        public List<TrackListItem> GetTrackInformation(Int32 id, Int32 userId, IDbConnection connection)
        {
            return TrackList(connection, userId, "d.Detail_ID = @p1", id);
        }

        /// <summary>
        /// The tracks the user played on the day (yyyy-MM-dd).
        /// </summary>
        public List<TrackListItem> GetTracksFromPlayedDate(Int32 userId, String playedDate, IDbConnection connection)
        {
            // userId is bound as @p1 for the history subquery beside the @p0 copy. A track played
            // several times that day is listed once, since the IN test does not repeat rows.
            return TrackList(connection, userId, "d.Detail_ID IN (SELECT Detail_ID FROM tblPlayHistory WHERE User_ID = @p1 AND PlayDate >= @p2 AND PlayDate < @p3) " +
                "ORDER BY d.Artist, d.Title", userId, Day(playedDate), Day(playedDate).AddDays(1));
        }
    }

    public class PlaylistService : WSService
    {
        /// <summary>
        /// The user's playlists in the folder (0: the top folder), with the count of the tracks that GetTracksFromPlaylist lists.
        /// </summary>
        public List<PlaylistItem> GetPlaylists(Int32 userId, Int32 folderId, IDbConnection connection)
        {
            // Folder 0 also matches playlists with a NULL folder, so the top level shows both.
            // userId is @p0 and folderId @p1 because this query does not go through TrackList.
            List<PlaylistItem> playlists = ManagerHelpers.Query(connection, "SELECT p.Playlist_ID, p.PlaylistName, p.PlaylistType FROM tblPlaylists p WHERE p.User_ID = @p0 AND " +
                (folderId == 0 ? "(p.Folder_ID IS NULL OR p.Folder_ID = @p1)" : "p.Folder_ID = @p1") + " ORDER BY p.PlaylistName",
                r => new PlaylistItem { ID = WSHelpers.Int(r, 0), Name = WSHelpers.Str(r, 1), Type = WSHelpers.Int(r, 2) }, userId, folderId);
            // Each count runs GetTracksFromPlaylist in full, so it matches what that call returns,
            // including a smart playlist's MaxItems limit, at the cost of one or more queries per
            // playlist.
            foreach (PlaylistItem playlist in playlists)
                playlist.Tracks = GetTracksFromPlaylist(userId, playlist.ID, connection).Count;
            return playlists;
        }

        /// <summary>
        /// The tracks of the user's playlist in its order or, for a smart playlist, the tracks its rules
        /// (ManagerHelpers.SmartPlaylistRule) select, at most MaxItems.
        /// </summary>
        public List<TrackListItem> GetTracksFromPlaylist(Int32 userId, Int32 playlistId, IDbConnection connection)
        {
            // Rule rows are the playlist's source rows that have a SourceField. The join on
            // User_ID means another user's playlist yields no rules, and each row carries that
            // playlist's MaxItems as text.
            List<String[]> rules = ManagerHelpers.Query(connection, "SELECT s.SourceField, s.SourceOperator, s.SourceValue, p.MaxItems FROM tblPlaylistSource s " +
                "INNER JOIN tblPlaylists p ON p.Playlist_ID = s.Playlist_ID WHERE p.Playlist_ID = @p0 AND p.User_ID = @p1 AND s.SourceField IS NOT NULL",
                r => new[] { WSHelpers.Str(r, 0), WSHelpers.Str(r, 1), WSHelpers.Str(r, 2), WSHelpers.Str(r, 3) }, playlistId, userId);
            // No rules means a plain playlist: its tracks come from the source rows, ordered by
            // each track's lowest Position, so a track listed twice appears once, at its first
            // place. playlistId is bound as both @p1 and @p3, and a user who does not own the
            // playlist gets no tracks.
            if (rules.Count == 0)
                return TrackList(connection, userId, "d.Detail_ID IN (SELECT s.Detail_ID FROM tblPlaylistSource s INNER JOIN tblPlaylists p ON p.Playlist_ID = s.Playlist_ID " +
                    "WHERE p.Playlist_ID = @p1 AND p.User_ID = @p2) ORDER BY (SELECT MIN(s.Position) FROM tblPlaylistSource s WHERE s.Playlist_ID = @p3 AND s.Detail_ID = d.Detail_ID)",
                    playlistId, userId, playlistId);
            // Smart playlist: rules are joined with AND, so a track must meet every rule, and
            // subtracks are always left out.
            String where = "d.Parent_Detail_ID IS NULL";
            // args starts with userId in the @p0 slot while SmartPlaylistRule receives the list;
            // Skip(1) removes that entry before TrackList, which puts userId in front itself.
            List<Object> args = new List<Object> { userId };
            foreach (String[] rule in rules)
                where += " AND " + ManagerHelpers.SmartPlaylistRule(rule[0], rule[1], rule[2], args);
            List<TrackListItem> tracks = TrackList(connection, userId, where + " ORDER BY d.Artist, d.Album, d.TrackNo", args.Skip(1).ToArray());
            // MaxItems comes from the first rule row, and NULL or 0 means no limit, while
            // non-numeric text makes Int32.Parse throw. Example: MaxItems "25" with 40 matching
            // tracks returns the first 25 in artist, album, track order.
            Int32 maxItems = rules[0][3] == null ? 0 : Int32.Parse(rules[0][3]);
            return maxItems > 0 ? tracks.Take(maxItems).ToList() : tracks;
        }
    }

    public class SearchService : WSService
    {
        /// <summary>
        /// The tracks whose artist, album, genre or title (searchType; the title for any other) is the argument (exact) or holds it.
        /// </summary>
        public List<TrackListItem> GetSearchResult(String searchArg, String searchType, Boolean exact, Int32 userId, IDbConnection connection, Boolean useSortOrder)
        {
            // A null searchType becomes empty and falls through to the title. The type name is
            // compared without regard to case, so "Artist" and "ARTIST" both pick d.Artist.
            String type = (searchType ?? "").ToLowerInvariant();
            String column = type == "artist" ? "d.Artist" : type == "album" ? "d.Album" : type == "genre" ? "d.Genre" : "d.Title";
            // exact compares with =; otherwise the argument is wrapped so LIKE finds it anywhere
            // in the column, so "love" becomes "%love%".
            return TrackList(connection, userId, "d.Parent_Detail_ID IS NULL AND " + column + (exact ? " = @p1" : " LIKE @p1") +
                " ORDER BY " + (useSortOrder ? "d.ArtistSortOrder" : "d.Artist") + ", d.Album, d.TrackNo", exact ? searchArg : "%" + searchArg + "%");
        }
    }
}
