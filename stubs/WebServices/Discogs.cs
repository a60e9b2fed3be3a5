// STAND-IN: api.discogs.com (JSON): the release search database/search (type, artist, release_title, page)
// and the release /releases/{id}, computed from the releases of the music data that have a Discogs id.
// Only over plain http: the code's https addresses of api.discogs.com cannot reach it.
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace WebServices
{
    public static class Discogs
    {
        private const int PerPage = 50;

        [Serves("api.discogs.com")]
        public static Answer Serve(Request r)
        {
            var releases = MusicData.Releases.Where(x => x.Attr("discogs") != string.Empty);
            if (r.Path == "/database/search")
            {
                int page;
                if (!int.TryParse(r.Query["page"], out page) || page < 1)
                    page = 1;
                // Any search type other than release finds nothing in this stub, unlike Discogs,
                // whose database search also returns artists, masters and labels.
                var found = releases.Where(x => (r.Query["type"] ?? "release") == "release"
                    && MusicData.Holds(MusicData.ArtistOf(x).Attr("name"), r.Query["artist"])
                    && MusicData.Holds(x.Attr("title"), r.Query["release_title"])
                    && MusicData.Holds(MusicData.ArtistOf(x).Attr("name") + " - " + x.Attr("title"), r.Query["q"])).ToList();
                return Answer.Json(new JObject(
                    new JProperty("pagination", new JObject(new JProperty("page", page), new JProperty("pages", (found.Count + PerPage - 1) / PerPage),
                        new JProperty("per_page", PerPage), new JProperty("items", found.Count))),
                    new JProperty("results", new JArray(found.Skip((page - 1) * PerPage).Take(PerPage).Select(x => new JObject(
                        new JProperty("id", int.Parse(x.Attr("discogs"))),
                        new JProperty("type", "release"),
                        new JProperty("title", MusicData.ArtistOf(x).Attr("name") + " - " + x.Attr("title")),
                        new JProperty("year", MusicData.Year(x).ToString()),
                        new JProperty("catno", x.Attr("catno")),
                        new JProperty("thumb", Image(x, "150")),
                        new JProperty("resource_url", "http://api.discogs.com/releases/" + x.Attr("discogs"))))))).ToString());
            }
            if (r.Path.StartsWith("/releases/"))
            {
                XElement release = releases.FirstOrDefault(x => x.Attr("discogs") == r.Path.Substring("/releases/".Length));
                if (release == null)
                    return Answer.Json("{\"message\": \"Release not found.\"}", 404);
                return Answer.Json(Release(release).ToString());
            }
            return null;
        }

        private static string Image(XElement release, string size)
        {
            return string.Format("http://api.discogs.com/image/R-{0}-{1}.jpg", size, release.Attr("discogs"));
        }

        private static JObject Release(XElement release)
        {
            XElement artist = MusicData.ArtistOf(release);
            var media = release.Elements("medium").ToList();
            // The images entry always holds one primary image reported as 600 by 600 here, whereas
            // Discogs lists each image of a release with its own width and height.
            return new JObject(
                new JProperty("id", int.Parse(release.Attr("discogs"))),
                new JProperty("title", release.Attr("title")),
                new JProperty("artists", new JArray(new JObject(new JProperty("name", artist.Attr("name"))))),
                new JProperty("year", MusicData.Year(release)),
                new JProperty("released", release.Attr("date")),
                new JProperty("genres", new JArray(release.Attr("genre"))),
                new JProperty("labels", new JArray(new JObject(new JProperty("name", release.Attr("label")), new JProperty("catno", release.Attr("catno"))))),
                new JProperty("uri", string.Format("http://www.discogs.com/{0}-{1}/release/{2}", artist.Attr("name"), release.Attr("title"), release.Attr("discogs")).Replace(' ', '-')),
                new JProperty("images", new JArray(new JObject(new JProperty("type", "primary"), new JProperty("uri", Image(release, "600")),
                    new JProperty("uri150", Image(release, "150")), new JProperty("width", 600), new JProperty("height", 600)))),
                new JProperty("tracklist", new JArray(media.SelectMany((m, cd) => m.Elements("track").Select((t, n) =>
                {
                    XElement track = MusicData.Track(t);
                    int length = int.Parse(track.Attr("length"));
                    return new JObject(
                        new JProperty("position", media.Count > 1 ? string.Format("{0}-{1}", cd + 1, n + 1) : (n + 1).ToString()),
                        new JProperty("type_", "track"),
                        new JProperty("title", track.Attr("title")),
                        new JProperty("duration", string.Format("{0}:{1:00}", length / 60, length % 60)));
                })))));
        }
    }
}
