/*
 * Plain data holders for artist, album and track metadata, plus release and track items with their
 * own id fields and an artist relation. Every collection and CDATA property starts as a new
 * instance, so callers can add to it or read it without a null check. Every other string starts
 * null, except TrackInformation.TotalTracks.
 */
using System.Collections.Generic;
using Lornevik.APIs.APIBase.Audio.Relations;
using Lornevik.APIs.APIBase.Editorial;
using Lornevik.APIs.APIBase.URL;
using Lornevik.APIs.APIBase.Video;

namespace Lornevik.APIs.APIBase.Audio
{
    public class ArtistInformation
    {
        /// <summary>
        /// Starts true and no code in this class changes it, so it reads false only once a caller
        /// sets it.
        /// </summary>
        public bool IsEmpty { get; set; } = true;
        public string Name { get; set; }
        public string SortName { get; set; }
        public string BornName { get; set; }
        public string PictureFile { get; set; }
        /// <summary>
        /// The years are ints that stay 0 until set; the matching dates are separate strings that
        /// nothing here parses or checks against the year.
        /// </summary>
        public int FormedYear { get; set; }
        public string FormedDate { get; set; }
        public int DisbandedYear { get; set; }
        public string DisbandedDate { get; set; }
        public string Country { get; set; }
        public bool IsGroup { get; set; }
        public string MusicBrainzArtistID { get; set; }
        public CDATA Biography { get; set; } = new CDATA();
        public List<URLItem> URLList { get; set; } = new List<URLItem>();
        public List<RelationItem> RelationList { get; set; } = new List<RelationItem>();
        public List<VideoInformation> Videos { get; set; } = new List<VideoInformation>();
        public List<Biography> Biographies { get; set; } = new List<Biography>();
        public List<News> News { get; set; } = new List<News>();
        public List<Review> Reviews { get; set; } = new List<Review>();
        public string TwitterID { get; set; }
        public string SevenDigitalArtistId { get; set; }
        public string FacebookArtistId { get; set; }
    }

    public class AlbumInformation
    {
        /// <summary>
        /// Same default as ArtistInformation.IsEmpty: true until a caller sets it.
        /// </summary>
        public bool IsEmpty { get; set; } = true;
        public string Title { get; set; }
        public string SortTitle { get; set; }
        public string Artist { get; set; }
        public string SortArtist { get; set; }
        public string AlbumArtist { get; set; }
        public string PictureFile { get; set; }
        public int ReleaseYear { get; set; }
        public string ReleaseDate { get; set; }
        public string Publisher { get; set; }
        public string CatalogNumber { get; set; }
        public string Composer { get; set; }
        public int TotalCDs { get; set; }
        public CDATA AlbumReview { get; set; } = new CDATA();
        /// <summary>
        /// Each entry is a whole TrackInformation, so album-level values such as TotalCDs here and
        /// TotalCDs on each track are stored apart, and nothing keeps them in step.
        /// </summary>
        public List<TrackInformation> TrackList { get; set; } = new List<TrackInformation>();
        public List<InvolvedPersonItem> InvolvedPersons { get; set; } = new List<InvolvedPersonItem>();
        public string MusicBrainzReleaseID { get; set; }
        public string DiscogsURL { get; set; }
        public string Price { get; set; }
        public string Format { get; set; }
        /// <summary>
        /// Kept as text here, unlike the int Bitrate of Helium.Model.Album.
        /// </summary>
        public string Bitrate { get; set; }
    }

    public class TrackInformation
    {
        public int Duration { get; set; }
        public string Title { get; set; }
        public string SortTitle { get; set; }
        public string Subtitle { get; set; }
        public string Remix { get; set; }
        public string Artist { get; set; }
        public string Album { get; set; }
        public string AlbumArtist { get; set; }
        public string SortArtist { get; set; }
        public string Media { get; set; }
        public string Genre { get; set; }
        public int CurrentTrack { get; set; }
        /// <summary>
        /// The only string in TrackInformation that starts empty rather than null, while
        /// CurrentTrack beside it is an int.
        /// </summary>
        public string TotalTracks { get; set; } = string.Empty;
        public int CurrentCD { get; set; }
        public int TotalCDs { get; set; }
        public int ReleaseYear { get; set; }
        public string ReleaseDate { get; set; }
        public string Publisher { get; set; }
        public string Comment { get; set; }
        public string Language { get; set; }
        public string BPM { get; set; }
        public string Composer { get; set; }
        public string RecordingMBID { get; set; }
        public string ArtistMBID { get; set; }
        public string AlbumMBID { get; set; }
        public string Custom1 { get; set; }
        public string Custom2 { get; set; }
        public string Custom3 { get; set; }
        public string Custom4 { get; set; }
        public string Custom5 { get; set; }
        public string Custom6 { get; set; }
        public string Custom7 { get; set; }
        public string Custom8 { get; set; }
        public string Custom9 { get; set; }
        public string Custom10 { get; set; }
        public string AlbumVersion { get; set; }
        public CDATA Lyrics { get; set; } = new CDATA();
        public string Lyricist { get; set; }
        public string Produced { get; set; }
        public string ISRC { get; set; }
        public string Copyright { get; set; }
        public string Studio { get; set; }
        public string AlbumSubtitle { get; set; }
        public string PartOfSeries { get; set; }
        public string Grouping { get; set; }
        public string Mood { get; set; }
        public string Popularity { get; set; }
        public string Situation { get; set; }
        public string SevenDigitalTrackId { get; set; }
        /// <summary>
        /// Two separate lists of the same item type; nothing here moves or checks entries between
        /// them.
        /// </summary>
        public List<InvolvedPersonItem> Musicians { get; set; } = new List<InvolvedPersonItem>();
        public List<InvolvedPersonItem> InvolvedPersons { get; set; } = new List<InvolvedPersonItem>();
    }

    /// <summary>
    /// Every field, Year and TotalTracks included, is kept as a string, so callers convert before
    /// any numeric use.
    /// </summary>
    public class ReleaseItem7Digital
    {
        public string id { get; set; }
        public string AlbumName { get; set; }
        public string Year { get; set; }
        public string Publisher { get; set; }
        public string PictureFilename { get; set; }
        public string TotalTracks { get; set; }
    }

    /// <summary>
    /// Duration is a number here, but Price stays text, as in AlbumInformation.
    /// </summary>
    public class TrackItem7Digital
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Artist { get; set; }
        public int Duration { get; set; }
        public string ISRC { get; set; }
        public string Price { get; set; }
    }
}

namespace Lornevik.APIs.APIBase.Audio.Relations
{
    /// <summary>
    /// An artist name with a relation type kept as text; each constructor with arguments ends in
    /// the two-string form.
    /// </summary>
    public class RelationItem
    {
        /// <summary>
        /// Leaves both properties null.
        /// </summary>
        public RelationItem()
        {
        }

        public RelationItem(string artistName, string relationType)
        {
            ArtistName = artistName;
            RelationType = relationType;
        }

        /// <summary>
        /// Converts the number with ToString, so 3 is stored as "3"; readers only ever see the
        /// string form.
        /// </summary>
        public RelationItem(string artistName, int relationType) : this(artistName, relationType.ToString())
        {
        }

        /// <summary>
        /// Copies both values from src; a null src throws NullReferenceException when the arguments
        /// are read.
        /// </summary>
        public RelationItem(RelationItem src) : this(src.ArtistName, src.RelationType)
        {
        }

        public string ArtistName { get; set; }
        public string RelationType { get; set; }
    }
}
