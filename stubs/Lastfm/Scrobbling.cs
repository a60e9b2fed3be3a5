// STAND-IN: lastfm-sharp's Lastfm.Scrobbling (see Lib.cs): scrobbles and now playing through track.scrobble
// and track.updateNowPlaying of the 2.0 API.
using System;

namespace Lastfm.Scrobbling
{
    /// <summary>
    /// Turns played and now-playing tracks into track.scrobble and track.updateNowPlaying calls
    /// through Lib.Call on the connection's session. The start time is sent as UTC Unix seconds,
    /// and a zero duration or missing album is left out of the request.
    /// </summary>
    public enum PlaybackSource
    {
        User
    }

    public enum ScrobbleMode
    {
        Played
    }

    public class Entry
    {
        /// <summary>A played track; the 2.0 API scrobbles played tracks only</summary>
        public Entry(string artist, string title, DateTime timeStarted, PlaybackSource source, TimeSpan duration, ScrobbleMode mode)
        {
            Artist = artist;
            Title = title;
            TimeStarted = timeStarted;
            Source = source;
            Duration = duration;
        }

        public string Artist { get; private set; }

        public string Title { get; private set; }

        public DateTime TimeStarted { get; set; }

        public PlaybackSource Source { get; private set; }

        public TimeSpan Duration { get; private set; }

        public string Album { get; set; }
    }

    public class NowplayingTrack
    {
        public NowplayingTrack(string artist, string title)
        {
            Artist = artist;
            Title = title;
        }

        public string Artist { get; private set; }

        public string Title { get; private set; }

        public TimeSpan Duration { get; set; }

        public string Album { get; set; }
    }

    public class Connection
    {
        private readonly Session session;

        /// <summary>The 2.0 API takes the user from the session key; the client's id and version are not sent</summary>
        public Connection(string clientId, string clientVersion, string username, Session session)
        {
            this.session = session;
        }

        public void Scrobble(Entry entry)
        {
            long timestamp = (long)(entry.TimeStarted.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            Lib.Call(session, "track.scrobble", "artist", entry.Artist, "track", entry.Title, "album", entry.Album,
                "timestamp", timestamp.ToString(), "duration", Seconds(entry.Duration),
                "chosenByUser", entry.Source == PlaybackSource.User ? "1" : "0");
        }

        public void ReportNowplaying(NowplayingTrack track)
        {
            Lib.Call(session, "track.updateNowPlaying", "artist", track.Artist, "track", track.Title, "album", track.Album,
                "duration", Seconds(track.Duration));
        }

        private static string Seconds(TimeSpan duration)
        {
            return duration > TimeSpan.Zero ? ((int)duration.TotalSeconds).ToString() : null;
        }
    }
}
