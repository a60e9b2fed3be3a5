/*
 * Turns Discogs JSON into the program's search and album records. SearchAlbumByTrack builds a
 * search URL and maps each result to a SearchInformation whose ID is the release's resource_url,
 * which can then be passed as the url of GetAlbumWithTrackInformation. Both methods go through
 * Get, which builds the request with DiscogsWebRequest, adds a token header when one is given and
 * parses the body as one JSON object. A missing array is read as an empty one, so an answer
 * without results, artists, images, credits or tracklist gives empty lists rather than an
 * exception.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using Lornevik.APIs.APIBase;
using Lornevik.APIs.APIBase.Audio;
using Lornevik.APIs.APIBase.Audio.Relations;
using Lornevik.APIs.APIBase.Net;
using Newtonsoft.Json.Linq;

namespace Lornevik.APIs.Discogs
{
    /// <summary>
    /// Searches and reads releases at the Discogs web service (JSON answers)
    /// </summary>
    public class DiscogsClient
    {
        /// <summary>
        /// The placeholders are the URL-encoded artist, the URL-encoded release title and the page
        /// number; type=release limits the search to releases.
        /// </summary>
        private const string SEARCH_URL = "http://api.discogs.com/database/search?type=release&artist={0}&release_title={1}&page={2}";

        private static JObject Get(string url, string token)
        {
            HttpWebRequest request = new DiscogsWebRequest().Create(url);
            // A null or empty token sends no Authorization header at all; the search always passes
            // an empty token.
            if (!string.IsNullOrEmpty(token))
                request.Headers.Add("Authorization", "Discogs token=" + token);
            // JObject.Parse throws when the body is not a JSON object, and nothing in this class
            // catches that.
            return JObject.Parse(WebHelper.ReadAnswer(request));
        }

        /// <summary>The releases of the artist with that title; ID is the release's address</summary>
        public List<SearchInformation> SearchAlbumByTrack(string artist, string album, int page)
        {
            // A page below 1 is sent as page 1, so page 0 and page -3 both ask for the first page.
            JObject answer = Get(string.Format(SEARCH_URL, HttpUtility.UrlEncode(artist), HttpUtility.UrlEncode(album), page < 1 ? 1 : page), string.Empty);
            // A result without a year gets ReleaseYear 0, and an answer with no results array
            // gives an empty list.
            return (answer["results"] ?? new JArray()).Select(r => new SearchInformation
            {
                ID = (string)r["resource_url"],
                Title = (string)r["title"],
                ReleaseYear = (int?)r["year"] ?? 0
            }).ToList();
        }

        /// <summary>The release at that address with its tracks; empty if it cannot be read</summary>
        public AlbumInformation GetAlbumWithTrackInformation(string url, string token)
        {
            // The early returns hand back this new object before IsEmpty is set to false.
            var ai = new AlbumInformation();
            JObject release;
            // Only WebException is caught, so an HTTP failure gives the unfilled album while other
            // exceptions go to the caller.
            try
            {
                release = Get(url, token);
            }
            catch (WebException)
            {
                return ai;
            }
            if (release["id"] == null)
                return ai;
            ai.IsEmpty = false;
            ai.Title = (string)release["title"];
            // Artist names are joined with a comma and a space, so artists A and B give "A, B"; no
            // artists gives an empty string.
            ai.Artist = string.Join(", ", (release["artists"] ?? new JArray()).Select(a => (string)a["name"]));
            ai.AlbumArtist = ai.Artist;
            ai.ReleaseYear = (int?)release["year"] ?? 0;
            ai.ReleaseDate = (string)release["released"];
            // SelectToken gives null when labels is missing or empty, and Publisher and
            // CatalogNumber then stay null.
            ai.Publisher = (string)release.SelectToken("labels[0].name");
            ai.CatalogNumber = (string)release.SelectToken("labels[0].catno");
            ai.DiscogsURL = (string)release["uri"];
            // The primary image sorts first; OrderBy is stable, so the earliest primary wins, and
            // with no primary the first listed image is used.
            JToken image = (release["images"] ?? new JArray()).OrderBy(i => (string)i["type"] == "primary" ? 0 : 1).FirstOrDefault();
            if (image != null)
                ai.PictureFile = (string)image["uri"];
            foreach (JToken person in release["extraartists"] ?? new JArray())
                ai.InvolvedPersons.Add(new InvolvedPersonItem((string)person["role"], (string)person["name"]));

            // Entries whose type_ is anything but track are dropped; an entry with no type_ counts
            // as a track.
            List<JToken> tracks = (release["tracklist"] ?? new JArray()).Where(t => ((string)t["type_"] ?? "track") == "track").ToList();
            foreach (JToken track in tracks)
            {
                // positions are "3" or, on several discs, "2-3"
                string[] position = ((string)track["position"] ?? string.Empty).Split('-');
                // Worked cases: "3" gives disc 1, number 3; "2-3" gives disc 2, number 3; "A1"
                // gives number 0; "A-1" gives disc 0, because a failed TryParse writes 0 to its
                // out value.
                int cd = 1, number = 0, minutes = 0, seconds = 0;
                if (position.Length == 2)
                    int.TryParse(position[0], out cd);
                int.TryParse(position[position.Length - 1], out number);
                // "4:05" gives 4*60+5 = 245 seconds; a three-part "1:02:03" or a missing duration
                // gives 0.
                string[] duration = ((string)track["duration"] ?? string.Empty).Split(':');
                if (duration.Length == 2 && int.TryParse(duration[0], out minutes))
                    int.TryParse(duration[1], out seconds);
                // A track's own artists replace the album artist for that track only.
                ai.TrackList.Add(new TrackInformation
                {
                    Title = (string)track["title"],
                    Artist = track["artists"] != null ? string.Join(", ", track["artists"].Select(a => (string)a["name"])) : ai.Artist,
                    Album = ai.Title,
                    AlbumArtist = ai.AlbumArtist,
                    CurrentTrack = number,
                    CurrentCD = cd,
                    Duration = minutes * 60 + seconds,
                    ReleaseYear = ai.ReleaseYear,
                    Publisher = ai.Publisher
                });
            }
            // TotalCDs is the highest disc number seen, so tracks on discs 1 and 2 give 2;
            // DefaultIfEmpty makes no tracks give 0 where Max alone would throw.
            ai.TotalCDs = ai.TrackList.Select(t => t.CurrentCD).DefaultIfEmpty(0).Max();
            return ai;
        }
    }
}
