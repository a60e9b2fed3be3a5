/*
 * Models an artist lookup result serialized as an artist XML element, and merges artist data from
 * an ArtistInformation object or from another ArtistResult. Both merges have two modes, chosen by
 * isEmpty. While this result is still empty, the source's values are taken wholesale and isEmpty
 * takes on the source's flag. Afterwards only missing values are filled, and relations and URLs
 * are appended when not already present. Relations are matched by artist name and type, and URLs
 * by exact string equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevik.APIs.APIBase.Audio;
using System.Xml.Serialization;
using Lornevik.APIs.APIBase.Audio.Relations;

using Lornevik.APIs.APIBase;

namespace Lornevik.BrilaLix.ResultTypes
{
    [XmlRoot("artist")]
    public class ArtistResult
    {
        /// <summary>
        /// Starts true so that the first merge copies everything; whether later merges only fill
        /// gaps depends on the source's IsEmpty, which that first merge copies.
        /// </summary>
        private bool isEmpty = true;

        private CDATA biography;
        private List<string> urlList;
        private List<RelationItem> relationList;

        public ArtistResult()
        {
            biography = new CDATA();
            urlList = new List<string>();
            relationList = new List<RelationItem>();
        }

        public bool IsEmpty
        {
            get { return isEmpty; }
            set { isEmpty = value; }
        }

        #region XML properties

        [XmlElement("framework-version")]
        public int PluginFrameworkVersion{get;set;}

        [XmlElement("name")]
        public string Name{get;set;}

        [XmlElement("sort-name")]
        public string SortName{get;set;}

        [XmlElement("born-name")]
        public string BornName{get;set;}

        [XmlElement("picture")]
        public string PictureFile{get;set;}

        [XmlElement("formed-year")]
        public int FormedYear{get;set;}

        [XmlElement("formed-date")]
        public string FormedDate{get;set;}

        [XmlElement("disbanded-year")]
        public int DisbandedYear{get;set;}

        [XmlElement("disbanded-date")]
        public string DisbandedDate{get;set;}

        [XmlElement("country")]
        public string Country { get; set; }

        /// <summary>
        /// Kept as a string: merges from ArtistInformation write "true" or an empty string.
        /// </summary>
        [XmlElement("is-group")]
        public string IsGroup { get; set; }

        [XmlElement("mb-artist-id")]
        public string MusicBrainzArtistID { get; set; }

        [XmlElement("biography", Type = typeof(CDATA))]
        public CDATA Biography
        {
            get { return biography; }
            set { biography = value; }
        }


        /// <summary>
        /// Plain URL strings; the URLItem objects of an ArtistInformation source are reduced to
        /// their URL when merged.
        /// </summary>
        [XmlArray("urls")]
        [XmlArrayItem("url", typeof(string))]
        public List<string> URLList
        {
            get { return urlList; }
            set { urlList = value; }
        }


        [XmlArray("relations")]
        [XmlArrayItem("relation", typeof(RelationItem))]
        public List<RelationItem> RelationList
        {
            get { return relationList; }
            set { relationList = value; }
        }

        #endregion

        /// <summary>
        /// A relation counts as present when an existing one has the same ArtistName and
        /// RelationType under ==; unlike the album's person check, no case folding is done.
        /// </summary>
        private bool itemExistsInRelationList( RelationItem sourceItem )
        {
            foreach( RelationItem cur in relationList )
            {
                if (cur.ArtistName == sourceItem.ArtistName && cur.RelationType == sourceItem.RelationType)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Exact string equality; a null entry in the list would throw here.
        /// </summary>
        private bool itemExistsInURLList(string theUrl)
        {
            foreach (string cur in urlList)
            {
                if (cur.Equals(theUrl))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Dispatches on isEmpty, so the first call onto an empty result overwrites, and later
        /// calls only fill gaps.
        /// </summary>
        public void MergeWithArtistInformation(ArtistInformation res)
        {
            if (isEmpty)
            {
                // Copied first, so if the source is itself empty, this result stays in overwrite
                // mode for the next merge.
                isEmpty = res.IsEmpty;

                // In this branch every field is overwritten, even with null or zero from the
                // source.
                biography.Text = res.Biography.Text;
                BornName = res.BornName;
                Country = res.Country;
                DisbandedDate = res.DisbandedDate;
                DisbandedYear = res.DisbandedYear;
                FormedDate = res.FormedDate;
                FormedYear = res.FormedYear;
                // The bool becomes "true" or "", so for a non-group IsGroup stays empty and a
                // later merge may still set it.
                if (res.IsGroup)
                    IsGroup = "true";
                else
                    IsGroup = "";

                Name = res.Name;
                MusicBrainzArtistID = res.MusicBrainzArtistID;
                PictureFile = res.PictureFile;
                RelationItem toAdd;
                // Relations are appended without a duplicate check, each as a new RelationItem
                // built from the source item.
                foreach(RelationItem cur in res.RelationList)
                {
                    toAdd = new RelationItem(cur);
                    relationList.Add(toAdd);
                }

                SortName = res.SortName;

                // URLs are likewise appended without a duplicate check.
                foreach (Lornevik.APIs.APIBase.URL.URLItem cur in res.URLList)
                {
                    URLList.Add(cur.URL);
                }
            }
            else
            {
                // 1 - Fill in all missing gaps from the ArtistInformation object
                if (string.IsNullOrEmpty(biography.Text))
                    biography.Text = res.Biography.Text;
                if (string.IsNullOrEmpty(BornName))
                    BornName = res.BornName;
                if (string.IsNullOrEmpty(Country))
                    Country = res.Country;
                if (string.IsNullOrEmpty(DisbandedDate))
                    DisbandedDate = res.DisbandedDate;
                // A year of zero or less counts as missing; for example, DisbandedYear 0 with a
                // source value of 1994 becomes 1994.
                if (DisbandedYear <= 0)
                    DisbandedYear = res.DisbandedYear;
                if (string.IsNullOrEmpty(FormedDate))
                    FormedDate = res.FormedDate;
                if (FormedYear <= 0)
                    FormedYear = res.FormedYear;
                // Only ever upgrades to "true"; a false source never clears or overwrites the
                // value.
                if (string.IsNullOrEmpty(IsGroup) && res.IsGroup)
                    IsGroup = "true";

                if (string.IsNullOrEmpty(Name))
                    Name = res.Name;
                if (string.IsNullOrEmpty(PictureFile))
                    PictureFile = res.PictureFile;

                RelationItem toAdd;
                foreach (RelationItem cur in res.RelationList)
                {
                    if (!itemExistsInRelationList(cur))
                    {
                        toAdd = new RelationItem(cur);
                        relationList.Add(toAdd);
                    }
                }

                if (string.IsNullOrEmpty(MusicBrainzArtistID))
                    MusicBrainzArtistID = res.MusicBrainzArtistID;

                if (string.IsNullOrEmpty(SortName))
                    SortName = res.SortName;

                foreach (Lornevik.APIs.APIBase.URL.URLItem cur in res.URLList)
                {
                    if (!itemExistsInURLList(cur.URL))
                        urlList.Add(cur.URL);
                }
            }
        }

        /// <summary>
        /// Same two modes as MergeWithArtistInformation, but the source is another ArtistResult and
        /// its private fields are read directly.
        /// </summary>
        public void MergeWith(ArtistResult res)
        {
            if (isEmpty)
            {
                isEmpty = res.IsEmpty;

                // A new CDATA and new lists keep this result from sharing the source's containers,
                // so later text changes or adds on one do not show up in the other.
                biography = new CDATA(res.biography.Text);
                BornName = res.BornName;
                Country = res.Country;
                DisbandedDate = res.DisbandedDate;
                DisbandedYear = res.DisbandedYear;
                FormedDate = res.FormedDate;
                FormedYear = res.FormedYear;
                // Copied as the string, so whatever text the source holds carries over.
                IsGroup = res.IsGroup;
                Name = res.Name;
                PictureFile = res.PictureFile;
                // Unlike the other merge, this branch replaces relations and URLs instead of
                // appending them.
                RelationList = new List<RelationItem>(res.RelationList);
                SortName = res.SortName;
                URLList = new List<string>(res.URLList);
                MusicBrainzArtistID = res.MusicBrainzArtistID;
            }
            else
            {
                // 1 - Fill in all missing gaps from the ArtistResult object
                if (string.IsNullOrEmpty(biography.Text))
                    biography.Text = res.biography.Text;
                if (string.IsNullOrEmpty(BornName))
                    BornName = res.BornName;
                if (string.IsNullOrEmpty(Country))
                    Country = res.Country;
                if (string.IsNullOrEmpty(DisbandedDate))
                    DisbandedDate = res.DisbandedDate;
                if (DisbandedYear <= 0)
                    DisbandedYear = res.DisbandedYear;
                if (string.IsNullOrEmpty(FormedDate))
                    FormedDate = res.FormedDate;
                if (FormedYear <= 0)
                    FormedYear = res.FormedYear;
                // Here any non-empty source string fills the gap, not just "true".
                if (string.IsNullOrEmpty(IsGroup))
                    IsGroup = res.IsGroup;

                if (string.IsNullOrEmpty(Name))
                    Name = res.Name;
                if (string.IsNullOrEmpty(MusicBrainzArtistID))
                    MusicBrainzArtistID = res.MusicBrainzArtistID;
                if (string.IsNullOrEmpty(PictureFile))
                    PictureFile = res.PictureFile;

                RelationItem toAdd;
                foreach (RelationItem cur in res.relationList)
                {
                    if (!itemExistsInRelationList(cur))
                    {
                        // New items are built from ArtistName and RelationType only, whereas the
                        // other merge uses the item-taking constructor.
                        toAdd = new RelationItem(cur.ArtistName, cur.RelationType);
                        relationList.Add(toAdd);
                    }
                }

                if (string.IsNullOrEmpty(SortName))
                    SortName = res.SortName;

                // Duplicates within the source are also skipped, because each URL is checked
                // against the list as it grows.
                foreach (string cur in res.urlList)
                {
                    if (!itemExistsInURLList(cur))
                        urlList.Add(cur);
                }
            }             
        }
    }
}
