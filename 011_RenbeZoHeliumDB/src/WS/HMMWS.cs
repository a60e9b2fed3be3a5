using System;
using System.Collections.Generic;

namespace RenbeZo.Helium.DB.Data.WS
{
    /// <summary>
    /// The answer of a web service call, serialized to XML or JSON.
    /// </summary>
    public class HMMWS
    {
        public String Status { get; set; }
        public PlayerCommand PlayerCommand { get; set; } = new PlayerCommand();
        public List<String> Letters { get; set; }
        public List<ArtistListItem> ArtistListItems { get; set; }
        public List<AlbumListItem> AlbumListItems { get; set; }
        public List<GenreListItem> GenreListItems { get; set; }
        public List<TrackListItem> TrackListItems { get; set; }
        public List<PlaylistItem> Playlists { get; set; }
    }

    public class PlayerCommand
    {
        public String Command { get; set; }
        public String Value1 { get; set; }
        public String Value2 { get; set; }
        public String Value3 { get; set; }
    }

    public class ArtistListItem
    {
    }

    public class AlbumListItem
    {
    }

    public class GenreListItem
    {
    }

    public class TrackListItem
    {
    }

    public class PlaylistItem
    {
    }
}
