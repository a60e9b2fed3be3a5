/*
 * Holds one track's metadata as an object XmlSerializer can write, with root element "track" and
 * one child element per property. It can be filled from a TrackInformation in two ways.
 * CreateFromTrackInformation overwrites every field. MergeWithTrackInformation only fills fields
 * that are still empty, so values already present win. A string counts as empty when null or "",
 * and an int when zero or negative. The lyrics object is created in the constructor, and both fill
 * methods write into its Text rather than replacing it.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace RenbeZo
{
    [XmlRoot("track")]
    public class TrackResult
    {
        /// <summary>
        /// Backing store for Lyrics; being private, it reaches the serializer only through the
        /// Lyrics property.
        /// </summary>
        private CDATA lyrics;

        /// <summary>
        /// XmlSerializer always writes value-type properties like this one, so an unset number
        /// appears as 0, while null strings are left out.
        /// </summary>
        [XmlElement("duration")]
        public int Duration { get; set; }
        [XmlElement("title")]
        public string Title { get; set; }
        [XmlElement("sort-title")]
        public string SortTitle { get; set; }
        [XmlElement("subtitle")]
        public string Subtitle { get; set; }
        [XmlElement("remix")]
        public string Remix { get; set; }
        [XmlElement("artist")]
        public string Artist { get; set; }
        [XmlElement("album")]
        public string Album { get; set; }
        [XmlElement("album-artist")]
        public string AlbumArtist { get; set; }
        [XmlElement("sort-artist")]
        public string SortArtist { get; set; }
        [XmlElement("media")]
        public string Media { get; set; }
        [XmlElement("genre")]
        public string Genre { get; set; }
        [XmlElement("current-track")]
        public int CurrentTrack { get; set; }
        /// <summary>
        /// Text, unlike the int TotalCDs, so the merge tests it with IsNullOrEmpty instead of a
        /// number check.
        /// </summary>
        [XmlElement("total-tracks")]
        public string TotalTracks { get; set; }
        [XmlElement("current-cd")]
        public int CurrentCD { get; set; }
        [XmlElement("total-cds")]
        public int TotalCDs { get; set; }

        /// <summary>
        /// Year and date are separate elements; neither is derived from the other here.
        /// </summary>
        [XmlElement("release-year")]
        public int ReleaseYear { get; set; }

        [XmlElement("release-date")]
        public string ReleaseDate { get; set; }
        [XmlElement("publisher")]
        public string Publisher { get; set; }
        [XmlElement("comment")]
        public string Comment { get; set; }
        [XmlElement("language")]
        public string Language { get; set; }
        [XmlElement("bpm")]
        public string BPM { get; set; }
        [XmlElement("composer")]
        public string Composer { get; set; }
        [XmlElement("mb-recording-id")]
        public string MBRecordingID { get; set; }
        [XmlElement("mb-artist-id")]
        public string MBArtistID { get; set; }
        [XmlElement("custom1")]
        public string Custom1 { get; set; }
        [XmlElement("custom2")]
        public string Custom2 { get; set; }
        [XmlElement("custom3")]
        public string Custom3 { get; set; }
        [XmlElement("custom4")]
        public string Custom4 { get; set; }
        [XmlElement("custom5")]
        public string Custom5 { get; set; }

        /// <summary>
        /// The Type argument makes the serializer treat the lyrics element as CDATA; the instance
        /// starts non-null because the constructor creates one.
        /// </summary>
        [XmlElement("lyrics", Type = typeof(CDATA))]
        public CDATA Lyrics
        {
            get { return lyrics; }
            set { lyrics = value; }
        }

        /// <summary>
        /// Creating the lyrics object here lets both fill methods assign Lyrics.Text without first
        /// checking for null.
        /// </summary>
        public TrackResult()
        {
            this.lyrics = new CDATA();
        }

        /// <summary>
        /// Copies every field from src and overwrites existing values, even with null or empty
        /// ones. src and src.Lyrics must be non-null. Use MergeWithTrackInformation instead when
        /// values already set should be kept.
        /// </summary>
        public void CreateFromTrackInformation(Lornevik.APIs.APIBase.Audio.TrackInformation src)
        {
            this.Album = src.Album;
            this.AlbumArtist = src.AlbumArtist;
            this.Artist = src.Artist;
            this.BPM = src.BPM;
            this.Comment = src.Comment;
            this.Composer = src.Composer;
            this.CurrentCD = src.CurrentCD;
            this.CurrentTrack = src.CurrentTrack;
            this.Duration = src.Duration;
            this.Genre = src.Genre;
            this.Language = src.Language;
            // Copies the text into this object's own CDATA instead of sharing the lyrics object of
            // src.
            this.Lyrics.Text = src.Lyrics.Text;
            this.Media = src.Media;
            this.Publisher = src.Publisher;
            this.ReleaseDate = src.ReleaseDate;
            this.ReleaseYear = src.ReleaseYear;
            this.Remix = src.Remix;
            this.SortArtist = src.SortArtist;
            this.SortTitle = src.SortTitle;
            this.Subtitle = src.Subtitle;
            this.Title = src.Title;
            this.TotalCDs = src.TotalCDs;
            this.TotalTracks = src.TotalTracks;
            // The source names the ids ArtistMBID and RecordingMBID; here they map to the
            // mb-artist-id and mb-recording-id elements.
            this.MBArtistID = src.ArtistMBID;
            this.MBRecordingID = src.RecordingMBID;
            this.Custom1 = src.Custom1;
            this.Custom2 = src.Custom2;
            this.Custom3 = src.Custom3;
            this.Custom4 = src.Custom4;
            this.Custom5 = src.Custom5;
        }

        /// <summary>
        /// Fills only the fields that are still empty, so existing values take priority over src,
        /// and src is read only for those empty fields. Example: with Title "Intro" and
        /// CurrentTrack 0, merging a src that has Title "Other" and CurrentTrack 5 keeps "Intro"
        /// and sets CurrentTrack to 5. If the value in src is also empty, the field stays empty.
        /// </summary>
        public void MergeWithTrackInformation(Lornevik.APIs.APIBase.Audio.TrackInformation src)
        {
            if (string.IsNullOrEmpty(this.Album))
            {
                this.Album = src.Album;
            }

            if (string.IsNullOrEmpty(this.AlbumArtist))
            {
                this.AlbumArtist = src.AlbumArtist;
            }

            if (string.IsNullOrEmpty(this.Artist))
            {
                this.Artist = src.Artist;
            }

            if (string.IsNullOrEmpty(this.BPM))
            {
                this.BPM = src.BPM;
            }

            if (string.IsNullOrEmpty(this.Comment))
            {
                this.Comment = src.Comment;
            }

            if (string.IsNullOrEmpty(this.Composer))
            {
                this.Composer = src.Composer;
            }
 
            // A number counts as missing when it is 0 or below, which is the default an int has
            // when it was never set or was absent from the XML.
            if (this.CurrentCD <= 0)
            {
                this.CurrentCD = src.CurrentCD;
            }

            if (this.CurrentTrack <= 0)
            {
                this.CurrentTrack = src.CurrentTrack;
            }

            if (this.Duration <= 0)
            {
                this.Duration = src.Duration;
            }
            if (string.IsNullOrEmpty(this.Genre))
            {
                this.Genre = src.Genre;
            }

            if (string.IsNullOrEmpty(this.Language))
            {
                this.Language = src.Language;
            }

            // Lyrics is compared by its text, because the constructor already supplies a lyrics
            // object.
            if (string.IsNullOrEmpty(this.Lyrics.Text))
            {
                this.Lyrics.Text = src.Lyrics.Text;
            }

            if (string.IsNullOrEmpty(this.Media))
            {
                this.Media = src.Media;
            }

            if (string.IsNullOrEmpty(this.Publisher))
            {
                this.Publisher = src.Publisher;
            }

            if (string.IsNullOrEmpty(this.ReleaseDate))
            {
                this.ReleaseDate = src.ReleaseDate;
            }

            if (this.ReleaseYear <= 0)
            {
                this.ReleaseYear = src.ReleaseYear;
            }

            if (string.IsNullOrEmpty(this.Remix))
            {
                this.Remix = src.Remix;
            }

            if (string.IsNullOrEmpty(this.SortArtist))
            {
                this.SortArtist = src.SortArtist;
            }

            if (string.IsNullOrEmpty(this.SortTitle))
            {
                this.SortTitle = src.SortTitle;
            }

            if (string.IsNullOrEmpty(this.Subtitle))
            {
                this.Subtitle = src.Subtitle;
            }

            if (string.IsNullOrEmpty(this.Title))
            {
                this.Title = src.Title;
            }

            if (this.TotalCDs <= 0)
            {
                this.TotalCDs = src.TotalCDs;
            }

            // TotalTracks is a string, so a value of "0" counts as filled and is kept.
            if (string.IsNullOrEmpty(this.TotalTracks)) 
            {
                this.TotalTracks = src.TotalTracks;
            }

            // An id already present is never replaced, even when src carries a different one.
            if (string.IsNullOrEmpty(this.MBRecordingID))
            {
                this.MBRecordingID = src.RecordingMBID;
            }

            if (string.IsNullOrEmpty(this.MBArtistID))
            {
                this.MBArtistID = src.ArtistMBID;
            }

            // The five custom fields follow the same rule, each copied only when empty.
            if (string.IsNullOrEmpty(this.Custom1))
            {
                this.Custom1 = src.Custom1;
            }

            if (string.IsNullOrEmpty(this.Custom2))
            {
                this.Custom2 = src.Custom2;
            }

            if (string.IsNullOrEmpty(this.Custom3))
            {
                this.Custom3 = src.Custom3;
            }
            
            if (string.IsNullOrEmpty(this.Custom4))
            {
                this.Custom4 = src.Custom4;
            }

            if (string.IsNullOrEmpty(this.Custom5))
            {
                this.Custom5 = src.Custom5;
            }            
        }
    }
};
