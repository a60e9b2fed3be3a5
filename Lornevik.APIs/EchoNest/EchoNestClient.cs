/*
 * Fetches artist profiles and song searches from the Echo Nest XML API, and release and track
 * listings from the 7digital XML API, then maps the XML into the shared model types. Each public
 * method builds a URL from the format constants, loads it with XDocument.Load and projects the
 * elements with LINQ to XML. Private helpers turn repeated child elements into lists and pick one
 * catalog's ID out of foreign_id elements. A caller typically resolves a 7digital artist ID from a
 * MusicBrainz ID first, then uses it to list releases, and then a release ID to get details and
 * tracks. The class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Collections;
using Lornevik.APIs.APIBase.Audio;
using Lornevik.APIs.APIBase.Editorial;
using Lornevik.APIs.APIBase.Video;
using Lornevik.APIs.APIBase.Helpers;

namespace Lornevik.APIs.EchoNest
{
    public class EchoNestClient
    {
        //Variable used to get the releases from 7digital with an echonest ID
        private const string ECHONEST_RELEASES = "http://api.7digital.com/1.2/artist/releases?artistid={0}&pageSize=500&imageSize=200&oauth_consumer_key=YOUR_7DIGITAL_CONSUMER_KEY&country={1}";
        /// <summary>
        /// Placeholders: {0} is a 7digital release ID and {1} the country or store code; the image
        /// size asked for here is 350.
        /// </summary>
        private const string SEVENDIGITAL_RELEASE_URL = "http://api.7digital.com/1.2/release/details?releaseid={0}&imagesize=350&oauth_consumer_key=YOUR_7DIGITAL_CONSUMER_KEY&country={1}";
        private const string SEVENDIGITAL_TRACKS_URL = "http://api.7digital.com/1.2/release/tracks?releaseid={0}&oauth_consumer_key=YOUR_7DIGITAL_CONSUMER_KEY&country={1}";
        /// <summary>
        /// Shared Echo Nest request template: {0} takes one of the EN_METHOD constants and {1} the
        /// already joined query string, so format=xml and the key are always appended last.
        /// </summary>
        private const string EN_BASE_URL = "http://developer.echonest.com/api/v4/{0}?{1}&format=xml&api_key=YOUR_ECHONEST_API_KEY";
        private const string EN_METHOD_ARTIST_PROFILE = "artist/profile";
        private const string EN_METHOD_SONG_SEARCH = "song/search";
        /// <summary>
        /// Wraps a MusicBrainz artist ID so it can go into the profile call's id parameter, e.g.
        /// "abc" becomes "musicbrainz:artist:abc".
        /// </summary>
        private const string EN_ID_ARTIST_MBID_QUERY = "musicbrainz:artist:{0}";
        /// <summary>
        /// Each bucket asks the profile call for one more child block; GetArtistInformationByMBID
        /// reads the foreign IDs, urls, reviews, news, biographies and video returned by these.
        /// </summary>
        private const string EN_BUCKET_ARTIST_INFO = "bucket=id:twitter&bucket=id:7digital-UK&bucket=id:facebook&bucket=urls&bucket=reviews&bucket=news&bucket=biographies&bucket=video";
        private const string EN_BUCKET_SONG_INFO = "bucket=id:7digital-UK&bucket=tracks";
        /// <summary>
        /// Compared exactly against each foreign_id's catalog element, so it must match the catalog
        /// name in EN_BUCKET_ID and EN_BUCKET_SONG_INFO.
        /// </summary>
        private const string EN_CATALOG_ID = "7digital-UK";
        private const string EN_BUCKET_ID = "bucket=id:7digital-UK";
        private const string EN_PARAM_SONG_SEARCH_ARTIST_TITLE = "artist={0}&title={1}";

        public ArtistInformation GetArtistInformationByMBID(string artistMBID)
        {
            // Builds
            // "artist/profile?id=musicbrainz:artist:{mbid}&bucket=...&format=xml&api_key=..." by
            // nesting three string.Format calls.
            string url = string.Format(EN_BASE_URL, EN_METHOD_ARTIST_PROFILE, string.Format("id={0}&{1}", string.Format(EN_ID_ARTIST_MBID_QUERY, artistMBID), EN_BUCKET_ARTIST_INFO));

            // Load sits outside the try, so network or XML parse errors reach the caller instead
            // of giving an empty result.
            XDocument xmlDoc = XDocument.Load(url);

            var ret = new ArtistInformation();

            try
            {
                // Check there if there are no problems
                var status = xmlDoc.Element("response").Elements("status").Select(e => new { Code = int.Parse(e.Element("code").Value) }).FirstOrDefault();

                if (status.Code == 0) // Ok
                {
                    // If the response holds no artist element, FirstOrDefault makes ret null, so
                    // callers can get null rather than an empty object when the status code is 0.
                    ret = xmlDoc.Element("response").Elements("artist").Select(e => new ArtistInformation() 
                    {
                        Name = e.Element("name").GetStringValue(),
                        Videos = GetVideos( e.Elements("video") ),
                        Biographies = GetBiographies( e.Elements("biographies").Elements("biography").Where(z => z.Element("truncated") == null) ),
                        News = GetNews( e.Elements("news").Elements("news") ),
                        Reviews = GetReviews( e.Elements("reviews").Elements("review") ),
                        URLList = GetUrls( e.Elements("urls").Elements() ),
                        TwitterID = GetForeignIdByCatalog( e.Elements("foreign_ids").Elements("foreign_id"), "twitter" ),
                        SevenDigitalArtistId = GetForeignIdByCatalog( e.Elements("foreign_ids").Elements("foreign_id"), EN_CATALOG_ID ),
                        FacebookArtistId = GetForeignIdByCatalog( e.Elements("foreign_ids").Elements("foreign_id"), "facebook" )
                    }).FirstOrDefault();
                }
            }
            catch(Exception ex)
            {
            }

            return ret;
        }

        public List<TrackInformation> SearchSong(string artist, string title)
        {
            // Artist and title are escaped with Uri.EscapeDataString, so spaces or ampersands in
            // them cannot split the query string.
            string url = string.Format(EN_BASE_URL, EN_METHOD_SONG_SEARCH, string.Format("{0}&{1}", string.Format(EN_PARAM_SONG_SEARCH_ARTIST_TITLE, Uri.EscapeDataString(artist), Uri.EscapeDataString(title)), EN_BUCKET_SONG_INFO));

            XDocument xmlDoc = XDocument.Load(url);

            // No status code is checked here; a response without songs simply yields an empty
            // list.
            return xmlDoc.Element("response").Elements("songs").Elements("song").Select(song => new TrackInformation()
            {
                Title = song.Element("title").GetStringValue(),
                Artist = song.Element("artist_name").GetStringValue(),
                SevenDigitalTrackId = GetForeignIdByCatalog( song.Elements("tracks").Elements("track"), EN_CATALOG_ID )
            }).ToList();
        }

        public string Get7DigitalIdByMBID(string mbid)
        {
            string url = string.Format(EN_BASE_URL, EN_METHOD_ARTIST_PROFILE, string.Format("id={0}&{1}", string.Format(EN_ID_ARTIST_MBID_QUERY, mbid), EN_BUCKET_ID));

            XDocument xmlDOc = XDocument.Load(url);

            // Both the artist and the foreign_ids element are checked first; without either the
            // method falls through to string.Empty.
            if (xmlDOc.Element("response").Element("artist") != null && xmlDOc.Element("response").Element("artist").Element("foreign_ids") != null)
            {
                // Each foreign_id element is expected to hold both catalog and foreign_id
                // children, because Value is read on them directly.
                var foreignIds = xmlDOc.Element("response").Element("artist").Element("foreign_ids").Elements("foreign_id").Select(ids => new { catalog = ids.Element("catalog").Value, id = ids.Element("foreign_id").Value });

                foreach (var x in foreignIds)
                {
                    if (x.catalog == EN_CATALOG_ID)
                    {
                        string id = x.id;
                        // Strips the catalog prefix by text replacement, e.g.
                        // "7digital-UK:artist:123" becomes "123"; if the prefix is absent the ID
                        // is returned unchanged.
                        id = id.Replace("7digital-UK:artist:", "");
                        return id;
                    }
                }
            }

            // Also returned when the artist exists but has no entry in the UK catalog.
            return string.Empty;
        }

        /// <summary>
        /// An empty or null id returns an empty list without any request; countryCode goes into the
        /// country parameter unchecked.
        /// </summary>
        public List<ReleaseItem7Digital> Get7DigitalReleases(string id, string countryCode)
        {
            //our return object..
            List<ReleaseItem7Digital> lstReturn = new List<ReleaseItem7Digital>();
            //if our ID is null.. leave
            if (string.IsNullOrEmpty(id)) { return lstReturn; }
            //url to return the XML from 
            string url = string.Format(ECHONEST_RELEASES, id, countryCode);
            //load the xml document
            XDocument xmlDoc = XDocument.Load(url);
            //select the releases
            var releases = xmlDoc.Element("response").Element("releases").Elements("release").Select(release => new {
                id = release.Attribute("id").Value,
                year = release.Element("year").Value,
                title = release.Element("title").Value,
                img = release.Element("image").Value,
                publisher = release.Element("label").Element("name").Value,
                tracks = release.Element("trackCount").Value
            });
            // One variable is reused, but a new ReleaseItem7Digital is created on every pass, so
            // list entries are distinct.
            ReleaseItem7Digital rel;
            //iterate 
            foreach(var item in releases)
            {
                //create new item
                rel = new ReleaseItem7Digital();
                rel.id = item.id;
                rel.PictureFilename = item.img;
                rel.AlbumName = item.title;
                rel.Year = item.year;
                rel.Publisher = item.publisher;
                rel.TotalTracks = item.tracks;
                //add to list
                lstReturn.Add(rel);
            }
            //sort by title
            lstReturn = lstReturn.OrderBy(o => o.AlbumName).ToList();
            //sort by year
            return lstReturn.OrderByDescending(o => o.Year).ToList();
        }

        /// <summary>
        /// storeId fills the country parameter of the release URL; the returned AlbumInformation
        /// keeps its defaults when the response has no release element.
        /// </summary>
        public AlbumInformation Get7DigitalReleaseInformation(string id, string storeId)
        {
            var ret = new AlbumInformation();

            // Create Url
            string url = string.Format(SEVENDIGITAL_RELEASE_URL, id, storeId);

            // Load Xml
            XDocument xmlDoc = XDocument.Load(url);

            // Get Information
            var releases = xmlDoc.Element("response").Elements("release").Select(rel => new {
            
                title = rel.Element("title").GetStringValue(),
                year = rel.Element("year").Value,
                artist = rel.Element("artist").Element("name").Value,
                pic = rel.Element("image").Value,
                publisher = rel.Element("label").Element("name").Value,
                price = rel.Element("price").Element("formattedPrice").Value,
                format = rel.Element("formats").Element("format").Element("fileFormat").Value,
                bitrate = rel.Element("formats").Element("format").Element("bitRate").Value
            });

            // Only use the first release
            foreach (var z in releases)
            {
                ret.Artist = z.artist;
                ret.PictureFile = z.pic;
                ret.Publisher = z.publisher;
                ret.Title = z.title;
                // A year that is missing or not numeric leaves tyear at 0, so ReleaseYear is 0
                // instead of an error.
                int tyear = 0;
                int.TryParse(z.year, out tyear);
                ret.ReleaseYear = tyear;
                ret.Price = z.price;
                ret.Format = z.format;
                ret.Bitrate = z.bitrate;

                // Leaving after the first item means only the first release in the response is
                // mapped.
                break;
            }

            return ret;
        }

        /// <summary>
        /// Returns tracks in response order; an empty tracks element gives an empty list.
        /// </summary>
        public List<TrackItem7Digital> GetTracksFromRelease(string id, string storeId)
        {
            var ret = new List<TrackItem7Digital>();

            // Create Url
            string url = string.Format(SEVENDIGITAL_TRACKS_URL, id, storeId);

            // Load Xml
            XDocument xmlDoc = XDocument.Load(url);

            // Get Information
            var tracks = xmlDoc.Element("response").Element("tracks").Elements("track").Select(trk => new
            {

                id = trk.Attribute("id").Value,
                title = trk.Element("title").Value,
                version = trk.Element("version").Value,
                artist = trk.Element("artist").Element("name").Value,
                duration = trk.Element("duration").Value,
                isrc = trk.Element("isrc").Value,
                price = trk.Element("price").Element("formattedPrice").Value
            });


            // The anonymous projection is lazy, so missing elements only throw here, when the loop
            // enumerates it.
            foreach (var z in tracks)
            {
                var item = new TrackItem7Digital();

                item.Artist = z.artist;
                int tlength = 0;
                // Duration is parsed as a whole number and falls back to 0 when it does not parse.
                int.TryParse(z.duration, out tlength);
                item.Duration = tlength;
                item.Id = z.id;
                item.ISRC = z.isrc;
                item.Title = z.title;

                string version = z.version;

                // A non-empty version is appended in brackets, e.g. title "Song" with version
                // "Live" becomes "Song (Live)"; an empty version leaves the title as is.
                if (string.IsNullOrEmpty(version) == false)
                {
                    item.Title = string.Format("{0} ({1})", item.Title, version);
                }

                item.Price = z.price;

                ret.Add(item);
            }

            return ret;
        }

        #region Private methods

        /// <summary>
        /// Returns the ID of the first element whose catalog matches exactly, cut down by
        /// ParseForeignId; elements without a catalog child are skipped, and no match gives
        /// string.Empty.
        /// </summary>
        private string GetForeignIdByCatalog(IEnumerable<XElement> iEnumerable, string catalog)
        {
            foreach (var item in iEnumerable)
            {
                if (item.Element("catalog") != null && item.Element("catalog").Value == catalog)
                {
                    return ParseForeignId(item.Element("foreign_id").Value);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Because the catch surrounds the whole loop, a failing review stops the loop and only the
        /// reviews added before it are returned.
        /// </summary>
        private List<Review> GetReviews(IEnumerable<XElement> iEnumerable)
        {
            var ret = new List<Review>();

            try
            {
                foreach (var item in iEnumerable)
                {
                    ret.Add(new Review()
                    {
                        Title = item.Element("name").GetStringValue(),
                        Url = item.Element("url").GetStringValue(),
                        Summary = item.Element("summary").GetStringValue(),
                        Release = item.Element("release").GetStringValue(),
                        ImageUrl = item.Element("image_url").GetStringValue(),
                        DateFound = item.Element("date_found").GetDateTimeValue(), // If we can't get the current date then we have a problem!
                        DateReviewed = item.Element("date_reviewed").GetDateTimeOrNull() // We may not have when the review was posted
                    });
                }
            }
            catch (Exception ex)
            {
            }

            return ret;
        }

        /// <summary>
        /// Child elements are matched by local name against a fixed set; any other name is dropped
        /// and the list keeps document order.
        /// </summary>
        private List<Lornevik.APIs.APIBase.URL.URLItem> GetUrls(IEnumerable<XElement> iEnumerable)
        {
            var ret = new List<Lornevik.APIs.APIBase.URL.URLItem>();

            foreach (var item in iEnumerable)
            {
                if (item.Name == "official_url")
                {
                    ret.Add(new Lornevik.APIs.APIBase.URL.URLItem(item.Value, Lornevik.APIs.APIBase.URL.URLType.Official));
                }
                else if (item.Name == "lastfm_url")
                {
                    ret.Add(new Lornevik.APIs.APIBase.URL.URLItem(item.Value, Lornevik.APIs.APIBase.URL.URLType.LastFM));
                }
                else if (item.Name == "aolmusic_url")
                {
                    ret.Add(new Lornevik.APIs.APIBase.URL.URLItem(item.Value, Lornevik.APIs.APIBase.URL.URLType.AOLMusic));
                }
                else if (item.Name == "amazon_url")
                {
                    ret.Add(new Lornevik.APIs.APIBase.URL.URLItem(item.Value, Lornevik.APIs.APIBase.URL.URLType.Amazon));
                }
                else if (item.Name == "wikipedia_url")
                {
                    ret.Add(new Lornevik.APIs.APIBase.URL.URLItem(item.Value, Lornevik.APIs.APIBase.URL.URLType.Wikipedia));
                }
                else if (item.Name == "itunes_url")
                {
                    ret.Add(new Lornevik.APIs.APIBase.URL.URLItem(item.Value, Lornevik.APIs.APIBase.URL.URLType.iTunes));
                }
                else if (item.Name == "myspace_url")
                {
                    ret.Add(new Lornevik.APIs.APIBase.URL.URLItem(item.Value, Lornevik.APIs.APIBase.URL.URLType.MySpace));
                }

            }

            return ret;
        }

        /// <summary>
        /// Unlike GetReviews there is no catch, so a failure while reading an item goes up to the
        /// caller, where the profile method's catch turns it into an empty result.
        /// </summary>
        private List<News> GetNews(IEnumerable<XElement> iEnumerable)
        {
            var ret = new List<News>();

            foreach (var item in iEnumerable)
            {
                ret.Add(new News()
                {
                    Title = item.Element("name").GetStringValue(),
                    Url = item.Element("url").GetStringValue(),
                    Summary = item.Element("summary").GetStringValue(),
                    DateFound = item.Element("date_found").GetDateTimeValue(), // If we can't get the current date then we have a problem!
                    DatePosted = item.Element("date_posted").GetDateTimeOrNull() // We may not have when the news was posted
                });
            }

            return ret;
        }

        /// <summary>
        /// Text is wrapped in CDATA and the site is mapped to a BiographySource; the caller has
        /// already removed truncated entries.
        /// </summary>
        private List<Biography> GetBiographies(IEnumerable<XElement> iEnumerable)
        {
            var ret = new List<Biography>();

            foreach (var item in iEnumerable)
            {
                ret.Add(new Biography()
                {
                    Text = new Lornevik.APIs.APIBase.CDATA( item.Element("text").Value ),
                    Source  = ParseBiographySource( item.Element("site").Value )
                });
            }

            return ret;
        }

        /// <summary>
        /// Every child read here is required, since Value is read directly on each element.
        /// </summary>
        private List<VideoInformation> GetVideos(IEnumerable<XElement> iEnumerable)
        {
            var ret = new List<VideoInformation>();

            foreach (var item in iEnumerable)
            {
                ret.Add(new VideoInformation()
                {
                    Title = item.Element("title").Value,
                    Url = item.Element("url").Value,
                    VideoSource = ParseVideoSource( item.Element("site").Value ),
                    ImageUrl = item.Element("image_url").Value
                });
            }

            return ret;
        }
        
        /// <summary>
        /// Only the exact lowercase "youtube" is recognised; every other site, including other
        /// casings, maps to NotSupported.
        /// </summary>
        private VideoSource ParseVideoSource(string site)
        {
            switch (site)
            {
                case "youtube":
                    return VideoSource.YouTube;
                default:
                    return VideoSource.NotSupported;
            }
        }

        /// <summary>
        /// Only the exact "wikipedia" is recognised; all other sites map to NotSupported.
        /// </summary>
        private BiographySource ParseBiographySource(string site)
        {
            switch (site)
            {
                case "wikipedia":
                    return BiographySource.Wikipedia;
                default:
                    return BiographySource.NotSupported;
            }
        }

        /// <summary>
        /// Takes the third colon-separated part, e.g. "7digital-UK:artist:123" gives "123"; any ID
        /// with other than three parts gives string.Empty.
        /// </summary>
        private string ParseForeignId(string foreignId)
        {
            string[] parts = foreignId.Split(':');
            
            if (parts.Length == 3)
            {
                try
                {
                    // The length check above guarantees index 2 exists, so this read cannot go out
                    // of range.
                    return parts[2];
                }
                catch (Exception ex)
                {
                }
            }

            return string.Empty;
        }

        #endregion
    }
}
