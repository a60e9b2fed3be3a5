/*
 * Builds the Now Playing, summary and gadget documents, each from fixed queries keyed on a track,
 * album, artist or podcast id. Most lookups start from a track's Detail_ID and reach its album,
 * artist or genre through subqueries on tblDetail. This lets a single id in @p1 serve every part
 * of a document, with the user in @p0 for ratings. Totals adds aggregate figures, and Track gives
 * the single track element with the active mark applied. Pages with nothing to show return a
 * document that holds only the name, tab and texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace RenbeZo.Helium.DB.Data
{
    /// <summary>
    /// Now playing, the summaries and the gadgets
    /// </summary>
    public partial class Manager
    {
        private const String TrackArtist = "(SELECT d2.Artist FROM tblDetail d2 WHERE d2.Detail_ID = @p1)";

        /// <summary>
        /// The count, length, size, average rating and plays of the tracks that where selects
        /// </summary>
        private XElement Totals(String where, params Object[] args)
        {
            // Aggregates over non-hidden tracks matching where. The rating join uses the user in
            // @p0, so args must start with the user id, and where refers to its own values from
            // @p1 on. One returns the single aggregate row as totals.
            return One("totals", Rows("SELECT COUNT(*) AS tracks, SUM(d.SongLength) AS length, SUM(d.FileSize) AS size, AVG(r.Rating) AS rating, " +
                "SUM(r.PlayCount) AS played FROM tblDetail d LEFT JOIN tblRating r ON r.Detail_ID = d.Detail_ID AND r.User_ID = @p0 WHERE d.Hidden = 0 AND " + where, args));
        }

        private XElement Track(Int32 detailId, Int32 userId)
        {
            // Takes the first track element, which List has already marked if it is the active
            // track. An unknown or hidden id yields an empty track element.
            return List("x", "track", Rows(Tracks + " AND d.Detail_ID = @p1", userId, detailId)).Element("track") ?? new XElement("track");
        }

        public String GetNowPlayingDocument(Int32 userId, Int32 detailId, Boolean useLastFm)
        {
            // The album is found through the track's Album_ID and the artist through the track's
            // artist text, so every part follows from detailId alone. The album's tracks run in CD
            // then track order. The play history is read in full and then cut to the Top most
            // recent in memory.
            return Doc("nowplaying", new XElement("lastfm", useLastFm), Track(detailId, userId),
                One("album", Rows(Albums + " AND a.Album_ID = (SELECT d2.Album_ID FROM tblDetail d2 WHERE d2.Detail_ID = @p1)", userId, detailId)),
                One("artist", Rows(Artists + " AND ar.ArtistName = " + TrackArtist, userId, detailId)),
                List("albumtracks", "track", Rows(Tracks + " AND d.Album_ID = (SELECT d2.Album_ID FROM tblDetail d2 WHERE d2.Detail_ID = @p1) ORDER BY d.CDNo, d.TrackNo", userId, detailId)),
                List("history", "play", Rows("SELECT h.PlayDate AS played FROM tblPlayHistory h WHERE h.User_ID = @p0 AND h.Detail_ID = @p1 ORDER BY h.PlayDate DESC", userId, detailId).Take(Top)));
        }

        public String GetNowPlayingNoFileDocument()
        {
            return Doc("nowplayingnofile");
        }

        public String GetNowPlayingNotInDBDocument()
        {
            return Doc("nowplayingnotindb");
        }

        public String GetSummaryForAlbum(Int32 albumId, Int32 userId)
        {
            return Doc("albumsummary", One("album", Rows(Albums + " AND a.Album_ID = @p1", userId, albumId)), Totals("d.Album_ID = @p1", userId, albumId));
        }

        public String GetSummaryForArtist(Int32 artistId, Int32 userId)
        {
            const String name = "(SELECT ar2.ArtistName FROM tblArtists ar2 WHERE ar2.Artist_ID = @p1)";
            // name resolves the artist id to its name inside SQL. The totals then count tracks by
            // that artist text, and the album list uses it as album artist, ordered by release
            // year.
            return Doc("artistsummary", One("artist", Rows(Artists + " AND ar.Artist_ID = @p1", userId, artistId)), Totals("d.Artist = " + name, userId, artistId),
                List("albums", "album", Rows(Albums + " AND a.AlbumArtist = " + name + " ORDER BY a.ReleaseYear", userId, artistId)));
        }

        public String GetSummaryForAlbumEmpty()
        {
            return Doc("albumsummaryempty");
        }

        public String GetSummaryForArtistEmpty()
        {
            return Doc("artistsummaryempty");
        }

        public String GetSummaryForTrack(Int32 detailId, Int32 userId)
        {
            return Doc("tracksummary", Track(detailId, userId), One("album", Rows(Albums + " AND a.Album_ID = (SELECT d2.Album_ID FROM tblDetail d2 WHERE d2.Detail_ID = @p1)", userId, detailId)));
        }

        public String GetSummaryForTrackEmpty()
        {
            return Doc("tracksummaryempty");
        }

        public String GetSummaryForTrackNotInDB()
        {
            return Doc("tracksummarynotindb");
        }

        public String GetSummaryForPodcast(Int32 podcastId, Int32 userId)
        {
            // Episodes are listed newest first; the user id only fills @p0.
            return Doc("podcastsummary", One("podcast", Rows("SELECT p.Podcast_ID AS id, p.PodcastName AS name, p.PodcastUrl AS url, p.Description AS description, " +
                    "p.PicturePath AS picture, p.LastUpdate AS updated FROM tblPodcasts p WHERE p.Podcast_ID = @p1", userId, podcastId)),
                List("episodes", "episode", Rows("SELECT e.Episode_ID AS id, e.Title AS title, e.PublishDate AS published, e.SongLength AS length, e.Downloaded AS downloaded " +
                    "FROM tblPodcastEpisodes e WHERE e.Podcast_ID = @p1 ORDER BY e.PublishDate DESC", userId, podcastId)));
        }

        /// <summary>
        /// The summary of several tracks: data holds their ids, separated by commas, semicolons or spaces
        /// </summary>
        public String GetSummaryMulti(String data)
        {
            Int32 id;
            // Tokens that do not parse as integers are dropped. For "3, 5;x 7" the tokens are 3,
            // 5, x and 7, and the ids are 3, 5 and 7.
            List<Int32> ids = (data ?? String.Empty).Split(new[] { ',', ';', ' ', '|', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(s => Int32.TryParse(s, out id)).Select(Int32.Parse).ToList();
            // The ids are parsed integers written straight into the SQL. An empty list becomes -1,
            // so the IN list is never empty.
            String where = "d.Detail_ID IN (" + (ids.Count == 0 ? "-1" : String.Join(",", ids)) + ")";
            // Totals and the track list run with user 0 as @p0, so ratings and plays come from
            // user 0's rating rows. The artist list counts the selected tracks per artist text and
            // takes no parameters.
            return Doc("multisummary", Totals(where, 0), List("tracks", "track", Rows(Tracks + " AND " + where + " ORDER BY d.Artist, d.Title", 0)),
                List("artists", "artist", Rows("SELECT d.Artist AS name, COUNT(*) AS tracks FROM tblDetail d WHERE d.Hidden = 0 AND " + where + " GROUP BY d.Artist ORDER BY d.Artist")));
        }

        public String GetGadgetFavourites(Int32 detailId, Int32 userId)
        {
            // Lists this user's favourite tracks by the same artist text as the given track, with
            // titles ascending.
            return Doc("gadgetfavourites", Track(detailId, userId),
                List("tracks", "track", Rows(Tracks + " AND r.Favourite = 1 AND d.Artist = " + TrackArtist + " ORDER BY d.Title", userId, detailId)));
        }

        public String GetGadgetLyrics(Int32 detailId, Int32 userId)
        {
            return Doc("gadgetlyrics", Track(detailId, userId), One("lyrics", Rows("SELECT d.Lyrics AS text FROM tblDetail d WHERE d.Detail_ID = @p1", userId, detailId)));
        }

        /// <summary>
        /// Other tracks of the track's genre, best rated and most played first
        /// </summary>
        public String GetGadgetSuggested(Int32 detailId, Int32 userId)
        {
            // Finds tracks of the same genre as the given track, excluding the track itself. The
            // whole result is read, and only the first Top rows are kept.
            return Doc("gadgetsuggested", Track(detailId, userId), List("tracks", "track", Rows(Tracks + " AND d.Detail_ID <> @p1 AND " +
                "d.Genre = (SELECT d2.Genre FROM tblDetail d2 WHERE d2.Detail_ID = @p1) ORDER BY r.Rating DESC, r.PlayCount DESC, d.Title", userId, detailId).Take(Top)));
        }

        public String GetGadgetAlbum(Int32 albumId, Int32 userId)
        {
            // The album row, followed by its tracks in disc and track order.
            return Doc("gadgetalbum", One("album", Rows(Albums + " AND a.Album_ID = @p1", userId, albumId)),
                List("tracks", "track", Rows(Tracks + " AND d.Album_ID = @p1 ORDER BY d.CDNo, d.TrackNo", userId, albumId)));
        }

        public String GetGadgetArtist(Int32 detailId, Int32 userId)
        {
            // The artist and the albums are both found through the track's artist text, with the
            // albums ordered by release year.
            return Doc("gadgetartist", One("artist", Rows(Artists + " AND ar.ArtistName = " + TrackArtist, userId, detailId)),
                List("albums", "album", Rows(Albums + " AND a.AlbumArtist = " + TrackArtist + " ORDER BY a.ReleaseYear", userId, detailId)));
        }
    }
}
