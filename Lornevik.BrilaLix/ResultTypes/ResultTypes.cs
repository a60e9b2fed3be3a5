/*
 * XML-serializable result shapes that plug-ins fill in: a flat list of search hits and a detailed
 * track record. TrackResult extends AlbumTrackResultBase and is filled from a TrackInformation in
 * one of two ways. CreateFromTrackInformation replaces every field and list.
 * MergeWithTrackInformation keeps current values and takes from the source only where its rules
 * allow. Both build new InvolvedPersonItem objects rather than sharing the source's, and both
 * write into the Lyrics object and musician list that the constructor creates.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Lornevik.APIs.APIBase;
using Lornevik.APIs.APIBase.Audio;
using Lornevik.APIs.APIBase.Audio.Relations;

namespace Lornevik.BrilaLix.ResultTypes
{
    /// <summary>
    /// Serializes as &lt;track-search-result&gt;, with a &lt;results&gt; wrapper holding one
    /// &lt;result&gt; element per item.
    /// </summary>
    [XmlRoot("track-search-result")]
    public class SearchResult
    {
        private List<SearchResultItem> _resultList;

        /// <summary>
        /// Starts with an empty list, so ResultList is never null unless the setter assigns null,
        /// and callers can add items at once.
        /// </summary>
        public SearchResult()
        {
            _resultList = new List<SearchResultItem>();
        }

        [XmlArray("results")]
        [XmlArrayItem("result", typeof (SearchResultItem))]
        public List<SearchResultItem> ResultList
        {
            get { return _resultList; }
            set { _resultList = value; }
        }
    }

    /// <summary>
    /// One search hit; each of its four properties maps to a lowercase child element of
    /// &lt;result&gt;.
    /// </summary>
    [XmlRoot("result")]
    public class SearchResultItem
    {
        /// <summary>
        /// XmlSerializer leaves out null string properties, so a hit with no details simply has no
        /// &lt;details&gt; element.
        /// </summary>
        [XmlElement("title")] public string Title
        {
            get;
            set;
        }

        [XmlElement("details")]
        public string Details
        {
            get;
            set;
        }

        [XmlElement("id")]
        public string ID
        {
            get;
            set;
        }

        [XmlElement("data")]
        public string Data
        {
            get;
            set;
        }

        private CDATA _data;
    }

    /// <summary>
    /// Full track metadata serialized under &lt;track&gt;; fields not declared here come from
    /// AlbumTrackResultBase.
    /// </summary>
    [XmlRoot("track")]
    public class TrackResult : Base.AlbumTrackResultBase
    {
        /// <summary>
        /// Backs Musicians. MergeWithTrackInformation and MusicianExists use this field directly,
        /// so replacing the list through the Musicians setter changes what they see.
        /// </summary>
        private List<InvolvedPersonItem> _mclList;

        /// <summary>
        /// Lyrics must be a live CDATA because both copy methods write to Lyrics.Text instead of
        /// replacing the object; a null Lyrics would make them throw NullReferenceException.
        /// </summary>
        public TrackResult()
        {
            Lyrics = new CDATA();
            _mclList = new List<InvolvedPersonItem>();
        }

        /// <summary>
        /// Numeric fields like this one treat 0 or less as unset: the merge replaces only such
        /// values.
        /// </summary>
        [XmlElement("duration")] public int Duration
        {
            get;
            set;
        }

        [XmlElement("title")]
        public string Title
        {
            get;
            set;
        }

        [XmlElement("sort-title")]
        public string SortTitle
        {
            get;
            set;
        }

        [XmlElement("subtitle")]
        public string Subtitle
        {
            get;
            set;
        }

        [XmlElement("remix")]
        public string Remix
        {
            get;
            set;
        }

        [XmlElement("artist")]
        public string Artist
        {
            get;
            set;
        }

        [XmlElement("album")]
        public string Album
        {
            get;
            set;
        }

        [XmlElement("album-artist")]
        public string AlbumArtist
        {
            get;
            set;
        }

        [XmlElement("sort-artist")]
        public string SortArtist
        {
            get;
            set;
        }

        [XmlElement("media")]
        public string Media
        {
            get;
            set;
        }

        [XmlElement("genre")]
        public string Genre
        {
            get;
            set;
        }

        [XmlElement("current-track")]
        public int CurrentTrack
        {
            get;
            set;
        }

        /// <summary>
        /// A string, unlike TotalCDs, so the merge sends it through OriginalOrUpdated instead of
        /// the &lt;= 0 check.
        /// </summary>
        [XmlElement("total-tracks")]
        public string TotalTracks
        {
            get;
            set;
        }

        [XmlElement("current-cd")]
        public int CurrentCD
        {
            get;
            set;
        }

        [XmlElement("total-cds")]
        public int TotalCDs
        {
            get;
            set;
        }

        [XmlElement("release-year")]
        public int ReleaseYear
        {
            get;
            set;
        }

        [XmlElement("release-date")]
        public string ReleaseDate
        {
            get;
            set;
        }

        [XmlElement("publisher")]
        public string Publisher
        {
            get;
            set;
        }

        [XmlElement("comment")]
        public string Comment
        {
            get;
            set;
        }

        [XmlElement("language")]
        public string Language
        {
            get;
            set;
        }

        [XmlElement("bpm")]
        public string BPM
        {
            get;
            set;
        }

        [XmlElement("composer")]
        public string Composer
        {
            get;
            set;
        }

        [XmlElement("mb-recording-id")]
        public string MBRecordingID
        {
            get;
            set;
        }

        [XmlElement("mb-artist-id")]
        public string MBArtistID
        {
            get;
            set;
        }

        [XmlElement("custom1")]
        public string Custom1
        {
            get;
            set;
        }

        [XmlElement("custom2")]
        public string Custom2
        {
            get;
            set;
        }

        [XmlElement("custom3")]
        public string Custom3
        {
            get;
            set;
        }

        [XmlElement("custom4")]
        public string Custom4
        {
            get;
            set;
        }

        [XmlElement("custom5")]
        public string Custom5
        {
            get;
            set;
        }

        [XmlElement("custom6")]
        public string Custom6
        {
            get;
            set;
        }

        [XmlElement("custom7")]
        public string Custom7
        {
            get;
            set;
        }

        [XmlElement("custom8")]
        public string Custom8
        {
            get;
            set;
        }

        [XmlElement("custom9")]
        public string Custom9
        {
            get;
            set;
        }

        [XmlElement("custom10")]
        public string Custom10
        {
            get;
            set;
        }

        [XmlElement("album-version")]
        public string AlbumVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Written as a CDATA object rather than a plain string; the text itself lives in the
        /// CDATA's Text property.
        /// </summary>
        [XmlElement("lyrics", Type = typeof (CDATA))]
        public CDATA Lyrics
        {
            get;
            set;
        }

        [XmlElement("lyricist")]
        public string Lyricist
        {
            get;
            set;
        }

        [XmlElement("produced")]
        public string Produced
        {
            get;
            set;
        }

        [XmlElement("isrc")]
        public string ISRC
        {
            get;
            set;
        }

        [XmlElement("copyright")]
        public string Copyright
        {
            get;
            set;
        }

        [XmlElement("studio")]
        public string Studio
        {
            get;
            set;
        }

        [XmlElement("album-subtitle")]
        public string AlbumSubtitle
        {
            get;
            set;
        }

        [XmlElement("part-of-series")]
        public string PartOfSeries
        {
            get;
            set;
        }

        [XmlElement("grouping")]
        public string Grouping
        {
            get;
            set;
        }

        [XmlElement("mood")]
        public string Mood
        {
            get;
            set;
        }

        [XmlElement("popularity")]
        public string Popularity
        {
            get;
            set;
        }

        [XmlElement("situation")]
        public string Situation
        {
            get;
            set;
        }

        [XmlArray("musicians")]
        [XmlArrayItem("musician", typeof (InvolvedPersonItem))]
        public List<InvolvedPersonItem> Musicians
        {
            get { return _mclList; }
            set { _mclList = value; }
        }

        /// <summary>
        /// Backed by _involvedPersonList, which this class does not declare and so inherits from
        /// AlbumTrackResultBase.
        /// </summary>
        [XmlArray("involvedpersons")]
        [XmlArrayItem("involvedperson", typeof (InvolvedPersonItem))]
        public List<InvolvedPersonItem> InvolvedPersons
        {
            get { return _involvedPersonList; }
            set { _involvedPersonList = value; }
        }

        /** There's more in the base class AlbumTrackResultBase **/

        public void CreateFromTrackInformation(TrackInformation src)
        {
            // Overwrites every field with the source's value, even empty or zero ones, so none of
            // the previous values of these fields survive. src, src.Lyrics and both source lists
            // must be non-null.
            Album = src.Album;
            AlbumArtist = src.AlbumArtist;
            Artist = src.Artist;
            BPM = src.BPM;
            Comment = src.Comment;
            Composer = src.Composer;
            CurrentCD = src.CurrentCD;
            CurrentTrack = src.CurrentTrack;
            Duration = src.Duration;
            Genre = src.Genre;
            Language = src.Language;
            // Copies only the text into this object's own CDATA, so the two objects never share a
            // CDATA instance.
            Lyrics.Text = src.Lyrics.Text;
            Media = src.Media;
            Publisher = src.Publisher;
            ReleaseDate = src.ReleaseDate;
            ReleaseYear = src.ReleaseYear;
            Remix = src.Remix;
            SortArtist = src.SortArtist;
            SortTitle = src.SortTitle;
            Subtitle = src.Subtitle;
            Title = src.Title;
            TotalCDs = src.TotalCDs;
            TotalTracks = src.TotalTracks;
            // The source's ArtistMBID and RecordingMBID map onto MBArtistID and MBRecordingID.
            MBArtistID = src.ArtistMBID;
            MBRecordingID = src.RecordingMBID;
            Custom1 = src.Custom1;
            Custom2 = src.Custom2;
            Custom3 = src.Custom3;
            Custom4 = src.Custom4;
            Custom5 = src.Custom5;
            Lyricist = src.Lyricist;
            Produced = src.Produced;
            ISRC = src.ISRC;
            Copyright = src.Copyright;
            Studio = src.Studio;
            AlbumSubtitle = src.AlbumSubtitle;
            PartOfSeries = src.PartOfSeries;
            Custom6 = src.Custom6;
            Custom7 = src.Custom7;
            Custom8 = src.Custom8;
            Custom9 = src.Custom9;
            Custom10 = src.Custom10;
            AlbumVersion = src.AlbumVersion;
            Popularity = src.Popularity;
            Grouping = src.Grouping;
            Situation = src.Situation;
            Mood = src.Mood;

            // Clears first so a repeated call does not append a second set. Each entry is rebuilt
            // from Role and Name, so only those two values carry over and no item is shared with
            // the source.
            Musicians.Clear();
            foreach (InvolvedPersonItem ipc in src.Musicians)
            {
                InvolvedPersonItem ip = new InvolvedPersonItem(ipc.Role, ipc.Name);
                Musicians.Add(ip);
            }

            InvolvedPersons.Clear();
            foreach (InvolvedPersonItem ipc in src.InvolvedPersons)
            {
                InvolvedPersonItem ip = new InvolvedPersonItem(ipc.Role, ipc.Name);
                InvolvedPersons.Add(ip);
            }
        }

        /// <summary>
        /// Fills gaps instead of overwriting. Each string goes to OriginalOrUpdated with the
        /// current value first and the source value second, and the result is kept. Unlike
        /// CreateFromTrackInformation, the lists are only added to, never cleared, and TotalCDs,
        /// CurrentCD, CurrentTrack, Duration and ReleaseYear get their own checks below.
        /// </summary>
        public void MergeWithTrackInformation(TrackInformation src)
        {
            Album = OriginalOrUpdated(Album, src.Album);
            AlbumArtist = OriginalOrUpdated(AlbumArtist, src.AlbumArtist);
            Artist = OriginalOrUpdated(Artist, src.Artist);
            BPM = OriginalOrUpdated(BPM, src.BPM);
            Comment = OriginalOrUpdated(Comment, src.Comment);
            Composer = OriginalOrUpdated(Composer, src.Composer);
            Genre = OriginalOrUpdated(Genre, src.Genre);
            Language = OriginalOrUpdated(Language, src.Language);
            // Only the text is merged; the existing CDATA object stays in place.
            Lyrics.Text = OriginalOrUpdated(Lyrics.Text, src.Lyrics.Text);
            Media = OriginalOrUpdated(Media, src.Media);
            Publisher = OriginalOrUpdated(Publisher, src.Publisher);
            ReleaseDate = OriginalOrUpdated(ReleaseDate, src.ReleaseDate);
            Remix = OriginalOrUpdated(Remix, src.Remix);
            SortArtist = OriginalOrUpdated(SortArtist, src.SortArtist);
            SortTitle = OriginalOrUpdated(SortTitle, src.SortTitle);
            Subtitle = OriginalOrUpdated(Subtitle, src.Subtitle);
            Title = OriginalOrUpdated(Title, src.Title);
            TotalTracks = OriginalOrUpdated(TotalTracks, src.TotalTracks);
            MBRecordingID = OriginalOrUpdated(MBRecordingID, src.RecordingMBID);
            MBArtistID = OriginalOrUpdated(MBArtistID, src.ArtistMBID);
            Custom1 = OriginalOrUpdated(Custom1, src.Custom1);
            Custom2 = OriginalOrUpdated(Custom2, src.Custom2);
            Custom3 = OriginalOrUpdated(Custom3, src.Custom3);
            Custom4 = OriginalOrUpdated(Custom4, src.Custom4);
            Custom5 = OriginalOrUpdated(Custom5, src.Custom5);
            Lyricist = OriginalOrUpdated(Lyricist, src.Lyricist);
            Produced = OriginalOrUpdated(Produced, src.Produced);
            ISRC = OriginalOrUpdated(ISRC, src.ISRC);
            Copyright = OriginalOrUpdated(Copyright, src.Copyright);
            Studio = OriginalOrUpdated(Studio, src.Studio);
            AlbumSubtitle = OriginalOrUpdated(AlbumSubtitle, src.AlbumSubtitle);
            PartOfSeries = OriginalOrUpdated(PartOfSeries, src.PartOfSeries);
            Custom6 = OriginalOrUpdated(Custom6, src.Custom6);
            Custom7 = OriginalOrUpdated(Custom7, src.Custom7);
            Custom8 = OriginalOrUpdated(Custom8, src.Custom8);
            Custom9 = OriginalOrUpdated(Custom9, src.Custom9);
            Custom10 = OriginalOrUpdated(Custom10, src.Custom10);
            AlbumVersion = OriginalOrUpdated(AlbumVersion, src.AlbumVersion);
            Grouping = OriginalOrUpdated(Grouping, src.Grouping);
            Popularity = OriginalOrUpdated(Popularity, src.Popularity);
            Mood = OriginalOrUpdated(Mood, src.Mood);
            Situation = OriginalOrUpdated(Situation, src.Situation);

            // Numeric fields take the source value only when the current one is 0 or less.
            // Example: TotalCDs 0 and source 2 gives 2, while TotalCDs 1 and source 2 stays 1. A
            // source value of 0 or less copied over 0 leaves the field still unset.
            if (TotalCDs <= 0)
            {
                TotalCDs = src.TotalCDs;
            }

            if (CurrentCD <= 0)
            {
                CurrentCD = src.CurrentCD;
            }

            if (CurrentTrack <= 0)
            {
                CurrentTrack = src.CurrentTrack;
            }

            if (Duration <= 0)
            {
                Duration = src.Duration;
            }

            if (ReleaseYear <= 0)
            {
                ReleaseYear = src.ReleaseYear;
            }

            // Adds source musicians not already here, matched by name and role ignoring case. Each
            // new entry goes into _mclList before the next check, so a musician repeated within
            // the source list is added only once.
            foreach (InvolvedPersonItem ipc in src.Musicians)
            {
                if (!MusicianExists(ipc))
                {
                    InvolvedPersonItem ip = new InvolvedPersonItem(ipc.Role, ipc.Name);
                    _mclList.Add(ip);
                }
            }

            foreach (InvolvedPersonItem ipc in src.InvolvedPersons)
            {
                // InvolvedPersonExists decides whether the entry is present; only absent ones are
                // appended, as new items built from Role and Name.
                if (!InvolvedPersonExists(ipc))
                {
                    InvolvedPersonItem ip = new InvolvedPersonItem(ipc.Role, ipc.Name);
                    _involvedPersonList.Add(ip);
                }
            }
        }

        /// <summary>
        /// Linear scan comparing Name and Role after ToLower. For example, role "Guitar" matches
        /// "GUITAR" when the names also differ only in case. A null Name or Role on either side
        /// throws NullReferenceException.
        /// </summary>
        private bool MusicianExists(InvolvedPersonItem src)
        {
            foreach (InvolvedPersonItem ipc in _mclList)
            {
                if (ipc.Name.ToLower() == src.Name.ToLower() && ipc.Role.ToLower() == src.Role.ToLower())
                {
                    return true;
                }
            }

            return false;
        }
    }
}
