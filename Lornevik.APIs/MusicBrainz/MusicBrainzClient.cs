/*
 * Queries the MusicBrainz ws/2 XML service and maps artists, releases and recordings onto the
 * program's information records. Get appends a path and query to BASE_URL and parses the whole
 * answer; every element is then looked up in the mb namespace, because a name without it matches
 * nothing in these answers. ArtistCredit, Year and UrlType are helpers shared by the lookups.
 * GetReleaseIDByAlbumName yields a release id that GetAlbumInformationByMBID can expand into
 * tracks, and MBTrack and MBTrackResult hold PUID results in a shape XmlSerializer can write and
 * read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using System.Xml.Serialization;
using Lornevik.APIs.APIBase.Audio;
using Lornevik.APIs.APIBase.Audio.Relations;
using Lornevik.APIs.APIBase.Helpers;
using Lornevik.APIs.APIBase.Net;
using Lornevik.APIs.APIBase.URL;

namespace Lornevik.APIs.MusicBrainz
{
    /// <summary>A recording that MusicBrainz holds for a PUID</summary>
    public class MBTrack
    {
        /// <summary>
        /// Every property starts empty, so the MBTrack for an unknown PUID holds empty strings
        /// rather than nulls.
        /// </summary>
        public string MBID { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        public string Artist { get; set; } = string.Empty;
        public string SortArtist { get; set; } = string.Empty;
        public string Album { get; set; } = string.Empty;
    }

    /// <summary>The recordings of a track search, one a file, kept as XML between the search and its result</summary>
    [XmlRoot("mb-track-result")]
    public class MBTrackResult
    {
        /// <summary>
        /// Serialized as a tracks element holding one track element per recording under the
        /// mb-track-result root.
        /// </summary>
        [XmlArray("tracks")]
        [XmlArrayItem("track")]
        public List<MBTrack> MBTracks { get; set; } = new List<MBTrack>();
    }

    /// <summary>
    /// Reads artists, releases and recordings from the MusicBrainz web service (ws/2, XML answers)
    /// </summary>
    public class MusicBrainzClient
    {
        private const string BASE_URL = "http://musicbrainz.org/ws/2/";
        /// <summary>
        /// Element names below are joined with this namespace; the search score attribute lives in
        /// a separate ext namespace.
        /// </summary>
        private static readonly XNamespace mb = "http://musicbrainz.org/ns/mmd-2.0#";

        private static XElement Get(string query)
        {
            return XElement.Parse(WebHelper.DownloadString(BASE_URL + query));
        }

        /// <summary>
        /// Null when the item has no artist-credit, which lets callers fall back with ??. Each
        /// name-credit adds its credited name, or else its artist's name, then its joinphrase: "A"
        /// with joinphrase " &amp; " followed by "B" gives "A &amp; B".
        /// </summary>
        private static string ArtistCredit(XElement item)
        {
            XElement credit = item.Element(mb + "artist-credit");
            if (credit == null)
                return null;
            return string.Concat(credit.Elements(mb + "name-credit").Select(n =>
                (n.Element(mb + "name") ?? n.Element(mb + "artist").Element(mb + "name")).Value + (string)n.Attribute("joinphrase")));
        }

        /// <summary>
        /// The first four characters of a date as a year: "1999-04-06" and "1999" give 1999, while
        /// null, shorter text or non-digits give 0.
        /// </summary>
        private static int Year(string date)
        {
            int year = 0;
            if (date != null && date.Length >= 4)
                int.TryParse(date.Substring(0, 4), out year);
            return year;
        }

        /// <summary>
        /// Any type not listed here, an unknown one included, is filed as an official site.
        /// </summary>
        private static URLType UrlType(string relationType)
        {
            switch (relationType)
            {
                case "wikipedia": return URLType.Wikipedia;
                case "myspace": return URLType.MySpace;
                case "amazon asin": return URLType.Amazon;
                case "last.fm": return URLType.LastFM;
                default: return URLType.Official;
            }
        }

        public ArtistInformation GetArtistInformationByMBID(string mbid)
        {
            var ai = new ArtistInformation();
            // url-rels and artist-rels ask for the relation lists read below; an answer without an
            // artist element gives the unfilled ArtistInformation.
            XElement artist = Get("artist/" + HttpUtility.UrlEncode(mbid) + "?inc=url-rels+artist-rels").Element(mb + "artist");
            if (artist == null)
                return ai;
            ai.IsEmpty = false;
            ai.MusicBrainzArtistID = (string)artist.Attribute("id");
            ai.Name = artist.Element(mb + "name").GetStringValue();
            ai.SortName = artist.Element(mb + "sort-name").GetStringValue();
            ai.Country = artist.Element(mb + "country").GetStringValue();
            // Only the type Group sets IsGroup; any other type, or none, gives false.
            ai.IsGroup = (string)artist.Attribute("type") == "Group";
            XElement lifeSpan = artist.Element(mb + "life-span");
            // Without a life-span the dates and years stay unset.
            if (lifeSpan != null)
            {
                ai.FormedDate = lifeSpan.Element(mb + "begin").GetStringValue();
                ai.FormedYear = Year(ai.FormedDate);
                ai.DisbandedDate = lifeSpan.Element(mb + "end").GetStringValue();
                ai.DisbandedYear = Year(ai.DisbandedDate);
            }
            // A relation with an artist child is an artist relation; every other one is read as a
            // URL from its target element.
            foreach (XElement relation in artist.Elements(mb + "relation-list").Elements(mb + "relation"))
            {
                if (relation.Element(mb + "artist") != null)
                    ai.RelationList.Add(new RelationItem(relation.Element(mb + "artist").Element(mb + "name").Value, (string)relation.Attribute("type")));
                else
                    ai.URLList.Add(new URLItem(relation.Element(mb + "target").Value, UrlType((string)relation.Attribute("type"))));
            }
            return ai;
        }

        /// <summary>
        /// The release that the input names: its release id if that exists, else the best match of
        /// its album name (and artist); artistID: the release's first artist. Empty if none.
        /// </summary>
        public string GetReleaseIDByAlbumName(MusicBrainzInputClass mbi, out string artistID)
        {
            // Set first so that every return path leaves artistID assigned.
            artistID = string.Empty;
            XElement release;
            // A stored release id wins over the name search even when an album name is also given.
            if (!string.IsNullOrEmpty(mbi.MBReleaseID))
            {
                release = Get("release/" + HttpUtility.UrlEncode(mbi.MBReleaseID) + "?inc=artist-credits").Element(mb + "release");
            }
            else if (!string.IsNullOrEmpty(mbi.AlbumName))
            {
                // Double quotes in the names are escaped for the search syntax, so My "Best"
                // becomes release:"My \"Best\"".
                string query = string.Format("release:\"{0}\"", mbi.AlbumName.Replace("\"", "\\\""));
                if (!string.IsNullOrEmpty(mbi.Artist))
                    query += string.Format(" AND artist:\"{0}\"", mbi.Artist.Replace("\"", "\\\""));
                // Of up to ten hits the highest ext score wins; a hit without a score counts as 0,
                // and OrderByDescending is stable, so ties keep the answer's order.
                release = Get("release/?limit=10&query=" + HttpUtility.UrlEncode(query)).Descendants(mb + "release")
                    .OrderByDescending(r => (int?)r.Attribute(XNamespace.Get("http://musicbrainz.org/ns/ext#-2.0") + "score") ?? 0).FirstOrDefault();
            }
            else
            {
                return string.Empty;
            }
            if (release == null)
                return string.Empty;
            // The first artist element anywhere under the release gives the artist id; none gives
            // an empty string.
            artistID = (string)release.Descendants(mb + "artist").Attributes("id").FirstOrDefault() ?? string.Empty;
            return (string)release.Attribute("id");
        }

        public AlbumInformation GetAlbumInformationByMBID(string mbid)
        {
            var ai = new AlbumInformation();
            // The inc list brings in the credits, labels, media with their tracks and URL
            // relations read below.
            XElement release = Get("release/" + HttpUtility.UrlEncode(mbid) + "?inc=artist-credits+labels+recordings+url-rels").Element(mb + "release");
            if (release == null)
                return ai;
            ai.IsEmpty = false;
            ai.MusicBrainzReleaseID = (string)release.Attribute("id");
            ai.Title = release.Element(mb + "title").GetStringValue();
            ai.Artist = ArtistCredit(release);
            ai.AlbumArtist = ai.Artist;
            // The first sort-name found anywhere under the release is taken.
            ai.SortArtist = release.Descendants(mb + "sort-name").Select(s => s.Value).FirstOrDefault();
            ai.ReleaseDate = release.Element(mb + "date").GetStringValue();
            ai.ReleaseYear = Year(ai.ReleaseDate);
            // Only the first label-info is read, and Publisher is the first name element under it.
            XElement labelInfo = release.Descendants(mb + "label-info").FirstOrDefault();
            if (labelInfo != null)
            {
                ai.CatalogNumber = labelInfo.Element(mb + "catalog-number").GetStringValue();
                ai.Publisher = labelInfo.Descendants(mb + "name").Select(n => n.Value).FirstOrDefault();
            }
            // The Discogs link is the target of the first relation of type discogs; none gives
            // null.
            ai.DiscogsURL = release.Elements(mb + "relation-list").Elements(mb + "relation")
                .Where(r => (string)r.Attribute("type") == "discogs").Select(r => r.Element(mb + "target").Value).FirstOrDefault();
            // TotalCDs counts medium elements, so a two-disc release gives 2 whatever each
            // medium's format.
            List<XElement> media = release.Descendants(mb + "medium").ToList();
            ai.TotalCDs = media.Count;
            foreach (XElement medium in media)
            {
                // Descendants reaches the tracks inside the medium's track-list; TotalTracks is
                // this medium's count only, stored as text.
                List<XElement> tracks = medium.Descendants(mb + "track").ToList();
                foreach (XElement track in tracks)
                {
                    XElement recording = track.Element(mb + "recording");
                    ai.TrackList.Add(new TrackInformation
                    {
                        Title = (track.Element(mb + "title") ?? recording.Element(mb + "title")).Value,
                        Artist = ArtistCredit(track) ?? ArtistCredit(recording) ?? ai.Artist,
                        Album = ai.Title,
                        AlbumArtist = ai.AlbumArtist,
                        Duration = ((int?)(track.Element(mb + "length") ?? recording.Element(mb + "length")) ?? 0) / 1000,
                        CurrentTrack = (int)track.Element(mb + "position"),
                        TotalTracks = tracks.Count.ToString(),
                        CurrentCD = (int)medium.Element(mb + "position"),
                        TotalCDs = media.Count,
                        Media = medium.Element(mb + "format").GetStringValue(),
                        RecordingMBID = (string)recording.Attribute("id"),
                        ReleaseYear = ai.ReleaseYear,
                        ReleaseDate = ai.ReleaseDate,
                        Publisher = ai.Publisher
                    });
                }
            }
            return ai;
        }

        /// <summary>The first recording that MusicBrainz holds for the PUID; an empty one if none</summary>
        public MBTrack GetTrackInfoByPUIDAsMBTrack(string puid)
        {
            var track = new MBTrack();
            // The PUID is trimmed before the call, so a null puid throws; only the first recording
            // found is read.
            XElement recording = Get("puid/" + HttpUtility.UrlEncode(puid.Trim()) + "?inc=artists+releases").Descendants(mb + "recording").FirstOrDefault();
            if (recording == null)
                return track;
            track.MBID = (string)recording.Attribute("id");
            track.Title = recording.Element(mb + "title").GetStringValue();
            track.Artist = ArtistCredit(recording) ?? string.Empty;
            // The ?? fallbacks keep missing artist, sort name and album as empty strings.
            track.SortArtist = recording.Descendants(mb + "sort-name").Select(s => s.Value).FirstOrDefault() ?? string.Empty;
            track.Album = recording.Descendants(mb + "release").Elements(mb + "title").Select(t => t.Value).FirstOrDefault() ?? string.Empty;
            return track;
        }
    }
}
