/*
 * Bundles the artist, album, lyrics, album review and search results of one plugin call and
 * renders them as one XML string. The constructors create every part empty; callers fill the
 * parts, clear their IsEmpty flags, then call toXML. Parts are serialized one after another into
 * the same writer, each as its own serializer output. Each is stamped with framework version 2,
 * except the search results, which are written whenever they hold any item.
 */
using System.Xml.Serialization;
using System.IO;

namespace Lornevik.BrilaLix.ResultTypes
{
    public class BradevexPluginResult
    {
        /// <summary>
        /// Stamped on every serialized part except the search results, just before that part is
        /// written.
        /// </summary>
        const int FRAMEWORK_VERSION = 2;
        const string ERROR_XML = "<error>error</error>";

        /// <summary>
        /// When set, toXML returns only the error element and ignores every part.
        /// </summary>
        public bool ErrorFetchingResult { get; set; }
        
        private ArtistResult artist;
        private AlbumResult album;
        private LyricsResult lyrics;
        private SearchResult searchResults;
        private AlbumReviewResult albumReviewResult;

        public BradevexPluginResult()
        {
            artist = new ArtistResult();
            album = new AlbumResult();
            lyrics = new LyricsResult();
            searchResults = new SearchResult();
            albumReviewResult = new AlbumReviewResult();
        }

        /// <summary>
        /// Lets a caller mark parts as non-empty up front; passing false makes that part be written
        /// even before any merge. The album review always starts flagged empty.
        /// </summary>
        public BradevexPluginResult(bool emptyArtistResult, bool emptyAlbumResult, bool emptyLyricsResult)
        {
            artist = new ArtistResult();
            artist.IsEmpty = emptyArtistResult;

            album = new AlbumResult();
            album.IsEmpty = emptyAlbumResult;

            lyrics = new LyricsResult();
            lyrics.IsEmpty = emptyLyricsResult;

            searchResults = new SearchResult();
            albumReviewResult = new AlbumReviewResult();
        }


        public ArtistResult Artist
        {
            get
            {
                return artist;
            }
            set
            {
                artist = value;
            }
        }

        public AlbumResult Album
        {
            get
            {
                return album;
            }
            set
            {
                album = value;
            }
        }

        public LyricsResult Lyrics
        {
            get
            {
                return lyrics;
            }
            set
            {
                lyrics = value;
            }
        }

        public SearchResult SearchResults
        {
            get
            {
                return searchResults;
            }
            set
            {
                searchResults = value;
            }
        }

        public AlbumReviewResult AlbumReviewResult
        {
            get
            {
                return albumReviewResult;
            }
            set
            {
                albumReviewResult = value;
            }
        }
    
        /// <summary>
        /// Output order is artist, album, lyrics, album review, then search results; if no part
        /// qualifies, the result is an empty string.
        /// </summary>
        public string toXML()
        {
            StringWriter output = new StringWriter();
            if (ErrorFetchingResult)
                return ERROR_XML;

            if (!artist.IsEmpty)
            {
                // Setting the version changes the part itself, so the value stays set after the
                // call.
                artist.PluginFrameworkVersion = FRAMEWORK_VERSION;
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ArtistResult));
                xmlSerializer.Serialize(output, artist);
            }

            if (!album.IsEmpty)
            {
                album.PluginFrameworkVersion = FRAMEWORK_VERSION;
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(AlbumResult));
                xmlSerializer.Serialize(output, album);
            }

            if (!lyrics.IsEmpty)
            {
                lyrics.PluginFrameworkVersion = FRAMEWORK_VERSION;
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(LyricsResult));
                xmlSerializer.Serialize(output, lyrics);
            }

            if (!albumReviewResult.IsEmpty)
            {
                albumReviewResult.PluginFrameworkVersion = FRAMEWORK_VERSION;
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(AlbumReviewResult));
                xmlSerializer.Serialize(output, albumReviewResult);
            }

            // Search results have no IsEmpty flag and are written only when they hold items.
            if (searchResults.ResultList.Count > 0)
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(SearchResult));
                xmlSerializer.Serialize(output, searchResults);
            }

            return output.ToString();
        }
    }
}
