/*
 * Defines the data shapes a web service call returns; XML serializer attributes name each list's
 * elements, and the list items are plain property bags that the data services fill from query
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenbeZo.Helium.DB.Data.WS
{
    /// <summary>
    /// The answer of a web service call, serialized to XML or JSON: its status and the list the call fills.
    /// </summary>
    public class HMMWS
    {
        public String Status { get; set; }
        /// <summary>
        /// Created with the answer, so it is never null, while Status and the lists stay null until
        /// a call sets them.
        /// </summary>
        public PlayerCommand PlayerCommand { get; set; } = new PlayerCommand();
        /// <summary>
        /// XmlArrayItem names each element inside the list's XML array, so Letters becomes a
        /// Letters element holding Letter elements.
        /// </summary>
        [XmlArrayItem("Letter")]
        public List<String> Letters { get; set; }
        [XmlArrayItem("Artist")]
        public List<ArtistListItem> ArtistListItems { get; set; }
        [XmlArrayItem("Album")]
        public List<AlbumListItem> AlbumListItems { get; set; }
        [XmlArrayItem("Genre")]
        public List<GenreListItem> GenreListItems { get; set; }
        [XmlArrayItem("Track")]
        public List<TrackListItem> TrackListItems { get; set; }
        [XmlArrayItem("Playlist")]
        public List<PlaylistItem> Playlists { get; set; }
    }

    public class PlayerCommand
    {
        public String Command { get; set; }
        public String Value3 { get; set; }
    }

    /// <summary>
    /// ArtistList fills Rating with the user's highest artist rating and Tracks with the count of
    /// visible top-level tracks; Biography stays null unless asked for.
    /// </summary>
    public class ArtistListItem
    {
        public Int32 ID { get; set; }
        public String Name { get; set; }
        public String Country { get; set; }
        public Int32 Tracks { get; set; }
        public Int32 Rating { get; set; }
        public String Biography { get; set; }
    }

    /// <summary>
    /// Tracks and Length come from the album row's stored totals rather than from a count; NULL
    /// columns arrive as 0.
    /// </summary>
    public class AlbumListItem
    {
        public Int32 ID { get; set; }
        public String Name { get; set; }
        public String Artist { get; set; }
        public Int32 Year { get; set; }
        public String Publisher { get; set; }
        public String Genre { get; set; }
        public Int32 Tracks { get; set; }
        public Int32 Length { get; set; }
        public Int32 Rating { get; set; }
    }

    public class GenreListItem
    {
        public String Name { get; set; }
        public Int32 Tracks { get; set; }
    }

    /// <summary>
    /// Rating and PlayCount belong to the calling user and are 0 when that user has no rating row
    /// for the track.
    /// </summary>
    public class TrackListItem
    {
        public Int32 ID { get; set; }
        public String Title { get; set; }
        public String Artist { get; set; }
        public String Album { get; set; }
        public Int32 AlbumID { get; set; }
        public String Genre { get; set; }
        public Int32 Year { get; set; }
        public Int32 TrackNo { get; set; }
        public Int32 Length { get; set; }
        public Int32 Rating { get; set; }
        public Int32 PlayCount { get; set; }
    }

    /// <summary>
    /// GetPlaylists sets Tracks after its query, from the length of each playlist's track list.
    /// </summary>
    public class PlaylistItem
    {
        public Int32 ID { get; set; }
        public String Name { get; set; }
        public Int32 Type { get; set; }
        public Int32 Tracks { get; set; }
    }
}
