/*
 * Models an album lookup result that is serialized as an album XML element, and merges data from
 * an AlbumInformation source into it. Merging fills only fields that are still empty or
 * non-positive, and adds involved persons not already present. It either builds the track list
 * from the source or merges tracks pairwise by position. UpdateTotalCDs derives the disc count
 * from the tracks and pushes it into every track, so it belongs after the track list is filled.
 * IsEmpty starts true and is read by the plugin result to decide whether the album is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevik.APIs.APIBase.Audio;
using Lornevik.APIs.APIBase.Audio.Relations;
using System.Xml.Serialization;

using Lornevik.APIs.APIBase;

namespace Lornevik.BrilaLix.ResultTypes
{
    [XmlRoot("album")]
    public class AlbumResult
    {
        /// <summary>
        /// Stays true until a caller sets it; merging never changes it.
        /// </summary>
        private bool isEmpty = true;

        private List<TrackResult> trackList;
        private List<InvolvedPersonItem> iplList;
        private int totalCDs;
        private CDATA albumReview;

        public AlbumResult()
        {
            albumReview = new CDATA();
            trackList = new List<TrackResult>();
            iplList = new List<InvolvedPersonItem>();
        }

        public bool IsEmpty
        {
            get { return isEmpty; }
            set { isEmpty = value; }
        }

        [XmlElement("framework-version")]
        public int PluginFrameworkVersion { get; set; }

        /// <summary>
        /// Highest CurrentCD among the tracks, or 0 when there are no tracks or none has a positive
        /// disc number.
        /// </summary>
        private int CalcTotalCDs
        {
            get
            {
                int maxFound = 0;
                foreach (TrackResult cur in trackList)
                {
                    if (cur.CurrentCD > maxFound)
                        maxFound = cur.CurrentCD;
                }

                return maxFound;
            }
        }

        /// <summary>
        /// Example: tracks on discs 1, 1, 2 give 2, and every track's TotalCDs becomes 2; with a
        /// result of 0 the tracks are left alone, but the album's total is still set to 0,
        /// overwriting any earlier value.
        /// </summary>
        public void UpdateTotalCDs()
        {
            int totalCount = CalcTotalCDs;
            if (totalCount > 0)
            {
                foreach (TrackResult cur in trackList)
                {
                    cur.TotalCDs = totalCount;
                }
            }

            totalCDs = totalCount;
        }

        #region XML properties

        [XmlElement("total-cds")]
        public int TotalCDs
        {
            get { return totalCDs; }
            set { totalCDs = value; }
        }

        [XmlElement("title")]
        public string Title { get; set; }

        [XmlElement("sort-title")]
        public string SortTitle { get; set; }

        [XmlElement("artist")]
        public string Artist { get; set; }

        [XmlElement("sort-artist")]
        public string SortArtist { get; set; }

        [XmlElement("album-artist")]
        public string AlbumArtist { get; set; }

        [XmlElement("picture")]
        public string PictureFile { get; set; }

        [XmlElement("release-year")]
        public int ReleaseYear { get; set; }

        [XmlElement("release-date")]
        public string ReleaseDate { get; set; }

        [XmlElement("publisher")]
        public string Publisher { get; set; }

        [XmlElement("catalog-number")]
        public string CatalogNumber { get; set; }

        [XmlElement("composer")]
        public string Composer { get; set; }

        /// <summary>
        /// Written through CDATA so the review text is emitted as a CDATA section rather than
        /// escaped.
        /// </summary>
        [XmlElement("album-review", Type=typeof(CDATA))]
        public CDATA AlbumReview
        {
            get { return albumReview; }
            set { albumReview = value; }
        }

        [XmlArray("tracks")]
        [XmlArrayItem("track", typeof(TrackResult))]
        public List<TrackResult> TrackList
        {
            get { return trackList; }
            set { trackList = value; }
        }

        [XmlArray("involvedpersons")]
        [XmlArrayItem("involvedperson", typeof(InvolvedPersonItem))]
        public List<InvolvedPersonItem> InvolvedPersons
        {
            get { return iplList; }
            set { iplList = value; }
        }

        [XmlElement("cd-drive")]
        public string CDDrive { get; set; }

        [XmlElement("mb-release-id")]
        public string MusicBrainzReleaseID { get; set; }

        [XmlElement("mb-artist-id")]
        public string MusicBrainzArtistID { get; set; }

        [XmlElement("discogs-url")]
        public string DiscogsURL { get; set; }

        #endregion

        /// <summary>
        /// Compares name and role ignoring case via ToLower, so Producer/X and producer/x count as
        /// one; a null Name or Role on either side throws.
        /// </summary>
        private bool InvolvedPersonExists(Lornevik.APIs.APIBase.Audio.Relations.InvolvedPersonItem src)
        {
            foreach (InvolvedPersonItem cur in iplList)
            {
                if (cur.Name.ToLower() == src.Name.ToLower() && cur.Role.ToLower() == src.Role.ToLower())
                    return true;
            }

            return false;
        }

        private bool TrackExists()
        {
            return false;
        }

        /// <summary>
        /// Source values win only where this result has nothing: null or empty strings, and years
        /// or disc counts of zero or less. CDDrive and MusicBrainzArtistID are never filled here,
        /// and TotalCDs is not recalculated.
        /// </summary>
        public void MergeWithAlbumInformation(AlbumInformation src)
        {
            // Fill out with this information
            if (string.IsNullOrEmpty(AlbumArtist))
                AlbumArtist = src.AlbumArtist;
            // Reads AlbumReview.Text on both objects, so neither review object may be null.
            if (string.IsNullOrEmpty(AlbumReview.Text))
                AlbumReview.Text = src.AlbumReview.Text;
            if (string.IsNullOrEmpty(Artist))
                Artist = src.Artist;
            if (string.IsNullOrEmpty(CatalogNumber))
                CatalogNumber = src.CatalogNumber;
            if (string.IsNullOrEmpty(Composer))
                Composer = src.Composer;
            if (string.IsNullOrEmpty(MusicBrainzReleaseID))
                MusicBrainzReleaseID = src.MusicBrainzReleaseID;
            if (string.IsNullOrEmpty(DiscogsURL))
                DiscogsURL = src.DiscogsURL;

            InvolvedPersonItem toAdd;
            // Each credit added is a fresh item built from the source's role and name, so the
            // source items are not put into this list.
            foreach (Lornevik.APIs.APIBase.Audio.Relations.InvolvedPersonItem cur in src.InvolvedPersons)
            {
                if( !InvolvedPersonExists(cur) )
                {
                    toAdd = new InvolvedPersonItem(cur.Role, cur.Name);
                    iplList.Add(toAdd);
                }
            }

            if (string.IsNullOrEmpty(PictureFile))
                PictureFile = src.PictureFile;
            if (string.IsNullOrEmpty(Publisher))
                Publisher = src.Publisher;
            if( string.IsNullOrEmpty(ReleaseDate) )
                ReleaseDate = src.ReleaseDate;
            if (ReleaseYear <= 0)
                ReleaseYear = src.ReleaseYear;
            if (string.IsNullOrEmpty(SortArtist))
                SortArtist = src.SortArtist;
            if (string.IsNullOrEmpty(SortTitle))
                SortTitle = src.SortTitle;
            if (string.IsNullOrEmpty(Title))
                Title = src.Title;
            if (TotalCDs <= 0)
                TotalCDs = src.TotalCDs;

            TrackResult newTrack;
            // With no tracks yet, every source track is converted and numbered by position
            // starting at 1, overwriting whatever CurrentTrack CreateFromTrackInformation set.
            if (TrackList.Count == 0)
            {
                int counter = 1;

                // First time around but the source information already has tracks for us...
                foreach (TrackInformation trackCur in src.TrackList)
                {
                    newTrack = new TrackResult();
                    newTrack.CreateFromTrackInformation(trackCur);
                    newTrack.CurrentTrack = counter;
                    // A TotalTracks of "0" or empty falls back to the source track count; for
                    // example, 12 source tracks give "12". A null TotalTracks matches neither test
                    // and is kept.
                    if (trackCur.TotalTracks == "0" || trackCur.TotalTracks == string.Empty)
                    {
                        newTrack.TotalTracks = src.TrackList.Count.ToString();
                    }

                    trackList.Add(newTrack);
                    counter = counter + 1;
                }
            }
            else
            {
                // Simply go through each track and fill out the missing details
                if (TrackList.Count == src.TrackList.Count)
                {
                    int index = 0;
                    foreach (TrackInformation trackCur in src.TrackList)
                    {
                        trackList[index].MergeWithTrackInformation(trackCur);
                        index = index + 1;
                    }
                }
            }
        }
    }
}
