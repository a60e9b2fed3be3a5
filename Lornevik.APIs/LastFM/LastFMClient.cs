/*
 * Fetches Last.fm 2.0 XML and maps it onto the program's album, track and artist records. Call
 * fills BASE_URL with a method and its parameters, downloads and parses the answer and returns the
 * root lfm element only when its status attribute is ok, else null. Each public method turns that
 * null into its own empty result: an empty string, an unfilled AlbumInformation or a null track.
 * Both album lookups share ParseAlbum, and a language index is mapped through Languages with
 * English as the fallback.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using Lornevik.APIs.APIBase;
using Lornevik.APIs.APIBase.Audio;
using Lornevik.APIs.APIBase.Helpers;
using Lornevik.APIs.APIBase.Net;

namespace Lornevik.APIs.LastFM
{
    /// <summary>
    /// Reads artist, album and track information from the Last.fm 2.0 web service (XML answers)
    /// </summary>
    public class LastFMClient
    {
        /// <summary>
        /// The first placeholder is the method name, the second the already encoded parameters
        /// joined by ampersands.
        /// </summary>
        private const string BASE_URL = "http://ws.audioscrobbler.com/2.0/?method={0}&api_key=YOUR_LASTFM_API_KEY&{1}";

        /// <summary>The languages that the language index of the calls names (ISO 639-1)</summary>
        public static readonly string[] Languages = { "en", "de", "fr", "es", "it", "nl", "pt", "sv", "pl", "ru", "ja", "zh" };

        private static string Language(int language)
        {
            // An index outside 0 to Languages.Length - 1, such as -1 or 12, falls back to "en".
            return language >= 0 && language < Languages.Length ? Languages[language] : Languages[0];
        }

        private static XElement Call(string method, string parameters)
        {
            // Download errors are not caught here, and XElement.Parse throws on a body that is not
            // XML.
            XElement lfm = XElement.Parse(WebHelper.DownloadString(string.Format(BASE_URL, method, parameters)));
            return (string)lfm.Attribute("status") == "ok" ? lfm : null;
        }

        public string GetRawArtistInformationByName(string artist, int language, out string mbid)
        {
            XElement lfm = Call("artist.getinfo", string.Format("artist={0}&lang={1}", HttpUtility.UrlEncode(artist), Language(language)));
            // mbid is an out parameter and so is assigned on both paths, empty when the call
            // failed; the return value is the whole lfm answer as text, not only the artist
            // element.
            mbid = lfm == null ? string.Empty : lfm.Element("artist").Element("mbid").GetStringValue();
            return lfm == null ? string.Empty : lfm.ToString();
        }

        public AlbumInformation GetAlbumInformationByMBID(string mbid, int language)
        {
            return ParseAlbum(Call("album.getinfo", string.Format("mbid={0}&lang={1}", HttpUtility.UrlEncode(mbid), Language(language))));
        }

        public AlbumInformation GetAlbumInformationByName(string album, string artist, int language)
        {
            return ParseAlbum(Call("album.getinfo", string.Format("artist={0}&album={1}&lang={2}",
                HttpUtility.UrlEncode(artist), HttpUtility.UrlEncode(album), Language(language))));
        }

        public TrackInformation GetTrackInformationByMBID(string mbid)
        {
            XElement lfm = Call("track.getinfo", "mbid=" + HttpUtility.UrlEncode(mbid));
            if (lfm == null)
                return null;
            XElement track = lfm.Element("track");
            XElement album = track.Element("album");
            var ti = new TrackInformation();
            ti.Title = track.Element("name").GetStringValue();
            ti.RecordingMBID = track.Element("mbid").GetStringValue();
            // Duration is divided by 1000 here but not in ParseAlbum, so track.getinfo durations
            // are read as milliseconds (245000 becomes 245) and album track durations as seconds;
            // a missing element gives 0.
            ti.Duration = ((int?)track.Element("duration") ?? 0) / 1000;
            ti.Artist = track.Element("artist").Element("name").GetStringValue();
            ti.ArtistMBID = track.Element("artist").Element("mbid").GetStringValue();
            if (album != null)
            {
                ti.Album = album.Element("title").GetStringValue();
                ti.AlbumArtist = album.Element("artist").GetStringValue();
                ti.AlbumMBID = album.Element("mbid").GetStringValue();
                // The track number is the position attribute of the album element; without it the
                // number is 0.
                ti.CurrentTrack = (int?)album.Attribute("position") ?? 0;
            }
            // Only the first tag's name becomes the genre; no tags gives null.
            ti.Genre = track.Descendants("tag").Select(t => t.Element("name").Value).FirstOrDefault();
            return ti;
        }

        /// <summary>The largest image of a Last.fm item: its URL, or empty</summary>
        private static string LargestImage(XElement item)
        {
            // Sizes rank by their index here, largest first.
            string[] sizes = { "mega", "extralarge", "large", "medium", "small" };
            return item.Elements("image").Where(i => i.Value != string.Empty)
                .OrderBy(i => Array.IndexOf(sizes, (string)i.Attribute("size")) & int.MaxValue)
                .Select(i => i.Value).FirstOrDefault() ?? string.Empty;
        }

        private static AlbumInformation ParseAlbum(XElement lfm)
        {
            var ai = new AlbumInformation();
            if (lfm == null)
                return ai;
            XElement album = lfm.Element("album");
            ai.IsEmpty = false;
            ai.Title = album.Element("name").GetStringValue();
            ai.Artist = album.Element("artist").GetStringValue();
            ai.AlbumArtist = ai.Artist;
            ai.MusicBrainzReleaseID = album.Element("mbid").GetStringValue();
            ai.PictureFile = LargestImage(album);
            DateTime released;
            // Only this exact form after trimming, such as "6 Apr 1999, 00:00", fills ReleaseDate
            // ("1999-04-06") and ReleaseYear 1999; any other form leaves both unset.
            if (DateTime.TryParseExact(album.Element("releasedate").GetStringValue().Trim(), "d MMM yyyy, HH:mm",
                CultureInfo.InvariantCulture, DateTimeStyles.None, out released))
            {
                ai.ReleaseDate = released.ToString("yyyy-MM-dd");
                ai.ReleaseYear = released.Year;
            }
            // The review is set only when the album has a wiki element.
            if (album.Element("wiki") != null)
                ai.AlbumReview = new CDATA(album.Element("wiki").Element("content").GetStringValue());
            // The album's first tag is the one genre given to every track; no tags gives null.
            string genre = album.Descendants("tag").Select(t => t.Element("name").Value).FirstOrDefault();
            var tracks = album.Element("tracks");
            if (tracks != null)
            {
                foreach (XElement track in tracks.Elements("track"))
                {
                    ai.TrackList.Add(new TrackInformation
                    {
                        Title = track.Element("name").GetStringValue(),
                        Duration = (int?)track.Element("duration") ?? 0,
                        RecordingMBID = track.Element("mbid").GetStringValue(),
                        Artist = track.Element("artist").Element("name").GetStringValue(),
                        ArtistMBID = track.Element("artist").Element("mbid").GetStringValue(),
                        CurrentTrack = (int?)track.Attribute("rank") ?? 0,
                        Album = ai.Title,
                        AlbumArtist = ai.AlbumArtist,
                        Genre = genre,
                        ReleaseYear = ai.ReleaseYear
                    });
                }
            }
            return ai;
        }
    }
}
