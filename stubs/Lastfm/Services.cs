// STAND-IN: lastfm-sharp's Lastfm.Services (see Lib.cs): a track and a playlist of an authenticated session.
namespace Lastfm.Services
{
    public class Track
    {
        private readonly Session session;

        public Track(string artist, string title, Session session)
        {
            Artist = artist;
            Title = title;
            this.session = session;
        }

        internal string Artist { get; private set; }

        internal string Title { get; private set; }

        public void Love()
        {
            Lib.Call(session, "track.love", "artist", Artist, "track", Title);
        }

        public void AddTags(string[] tags)
        {
            Lib.Call(session, "track.addTags", "artist", Artist, "track", Title, "tags", string.Join(",", tags));
        }
    }

    public class Playlist
    {
        private readonly int id;
        private readonly Session session;

        /// <summary>The playlist of that id; the 2.0 API names a playlist by its id alone, not by its user</summary>
        public Playlist(string user, int id, Session session)
        {
            this.id = id;
            this.session = session;
        }

        public void AddTrack(Track track)
        {
            Lib.Call(session, "playlist.addTrack", "playlistID", id.ToString(), "artist", track.Artist, "track", track.Title);
        }
    }
}
