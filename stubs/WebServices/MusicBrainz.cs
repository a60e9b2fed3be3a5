// STAND-IN: musicbrainz.org web service ws/2 (XML): artist and release lookups, release search
// (release:"..." AND artist:"..." queries) and PUID lookups, computed from the music data.
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace WebServices
{
    public static class MusicBrainz
    {
        private static readonly XNamespace mb = "http://musicbrainz.org/ns/mmd-2.0#";
        private static readonly XNamespace ext = "http://musicbrainz.org/ns/ext#-2.0";

        [Serves("musicbrainz.org")]
        public static Answer Serve(Request r)
        {
            // Only the path is read for lookups, and the inc, limit and offset parameters are
            // ignored, so lookups always carry their lists and relations, where the real ws/2
            // service adds relations only when inc asks for them.
            string[] path = r.Path.Trim('/').Split('/');
            if (path.Length < 3 || path[0] != "ws" || path[1] != "2")
                return null;
            string id = path.Length > 3 ? path[3] : string.Empty;
            XElement found = null;
            switch (path[2])
            {
                case "artist":
                    XElement artist = MusicData.Artist(id);
                    if (artist != null)
                        found = Artist(artist, true);
                    break;
                case "release":
                    if (id == string.Empty)
                        return Metadata(Search(r.Query["query"] ?? string.Empty));
                    XElement release = MusicData.Releases.FirstOrDefault(x => x.Attr("id") == id);
                    if (release != null)
                        found = Release(release, true);
                    break;
                case "puid":
                    var recordings = MusicData.Recordings.Where(x => x.Attr("puid") == id).ToList();
                    if (recordings.Count > 0)
                        found = new XElement(mb + "puid", new XAttribute("id", id),
                            new XElement(mb + "recording-list", new XAttribute("count", recordings.Count), recordings.Select(Recording)));
                    break;
                default:
                    return null;
            }
            if (found == null)
                return Answer.Xml(new XElement("error", new XElement("text", "Not Found")), 404);
            return Metadata(found);
        }

        private static Answer Metadata(XElement content)
        {
            return Answer.Xml(new XElement(mb + "metadata", new XAttribute(XNamespace.Xmlns + "ext", ext), content));
        }

        /// <summary>The releases whose title holds the query's release value and whose artist its artist value</summary>
        private static XElement Search(string query)
        {
            var terms = Regex.Matches(query, "(\\w+):\"((?:[^\"\\\\]|\\\\.)*)\"").Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value.ToLowerInvariant(), m => m.Groups[2].Value.Replace("\\\"", "\""));
            string title, artist;
            terms.TryGetValue("release", out title);
            terms.TryGetValue("artist", out artist);
            // Scores here are only 100 for an exact title match or 90 otherwise, and every hit
            // comes back at offset 0, unlike the real search, which grades scores from 0 to 100
            // and pages results, 25 by default.
            var releases = MusicData.Releases.Where(x => x.Attr("id") != string.Empty
                    && MusicData.Holds(x.Attr("title"), title) && MusicData.Holds(MusicData.ArtistOf(x).Attr("name"), artist))
                .Select(x => new { Release = x, Score = MusicData.Same(x.Attr("title"), title) ? 100 : 90 })
                .OrderByDescending(x => x.Score).ToList();
            return new XElement(mb + "release-list", new XAttribute("count", releases.Count), new XAttribute("offset", 0),
                releases.Select(x =>
                {
                    XElement e = Release(x.Release, false);
                    e.Add(new XAttribute(ext + "score", x.Score));
                    return e;
                }));
        }

        private static XElement Artist(XElement artist, bool full)
        {
            var e = new XElement(mb + "artist", new XAttribute("id", artist.Attr("id")),
                new XElement(mb + "name", artist.Attr("name")),
                new XElement(mb + "sort-name", artist.Attr("sort-name")));
            if (!full)
                return e;
            e.Add(new XAttribute("type", artist.Attr("type")),
                new XElement(mb + "country", artist.Attr("country")),
                new XElement(mb + "life-span", new XElement(mb + "begin", artist.Attr("begin")), new XElement(mb + "end", artist.Attr("end"))),
                new XElement(mb + "relation-list", new XAttribute("target-type", "url"),
                    artist.Elements("url").Select(u => new XElement(mb + "relation", new XAttribute("type", u.Attr("type")), new XElement(mb + "target", u.Value)))),
                new XElement(mb + "relation-list", new XAttribute("target-type", "artist"),
                    artist.Elements("relation").Select(x => new XElement(mb + "relation", new XAttribute("type", x.Attr("type")),
                        new XElement(mb + "target", x.Attr("artist")), Artist(MusicData.Artist(x.Attr("artist")), false)))));
            return e;
        }

        private static XElement ArtistCredit(XElement item)
        {
            XElement artist = MusicData.ArtistOf(item);
            return new XElement(mb + "artist-credit", new XElement(mb + "name-credit", new XElement(mb + "name", artist.Attr("name")), Artist(artist, false)));
        }

        private static XElement Release(XElement release, bool full)
        {
            // Status is always Official here, where the real service reports each release's own
            // status.
            var e = new XElement(mb + "release", new XAttribute("id", release.Attr("id")),
                new XElement(mb + "title", release.Attr("title")),
                new XElement(mb + "status", "Official"),
                ArtistCredit(release),
                new XElement(mb + "date", release.Attr("date")),
                new XElement(mb + "country", release.Attr("country")));
            if (!full)
                return e;
            var media = release.Elements("medium").ToList();
            e.Add(new XElement(mb + "label-info-list", new XAttribute("count", 1),
                    new XElement(mb + "label-info", new XElement(mb + "catalog-number", release.Attr("catno")),
                        new XElement(mb + "label", new XElement(mb + "name", release.Attr("label"))))),
                new XElement(mb + "medium-list", new XAttribute("count", media.Count), media.Select((m, i) =>
                    new XElement(mb + "medium", new XElement(mb + "position", i + 1), new XElement(mb + "format", release.Attr("format")),
                        new XElement(mb + "track-list", new XAttribute("count", m.Elements("track").Count()), new XAttribute("offset", 0),
                            m.Elements("track").Select((t, n) => Track(MusicData.Track(t), n + 1)))))),
                new XElement(mb + "relation-list", new XAttribute("target-type", "url"),
                    new XElement(mb + "relation", new XAttribute("type", "discogs"),
                        new XElement(mb + "target", "http://www.discogs.com/release/" + release.Attr("discogs")))));
            return e;
        }

        private static XElement Track(XElement recording, int position)
        {
            // Number repeats the position, while the real service gives the number as printed on
            // the medium, which need not be numeric.
            return new XElement(mb + "track", new XElement(mb + "position", position), new XElement(mb + "number", position),
                new XElement(mb + "length", int.Parse(recording.Attr("length")) * 1000),
                new XElement(mb + "recording", new XAttribute("id", recording.Attr("id")),
                    new XElement(mb + "title", recording.Attr("title")), new XElement(mb + "length", int.Parse(recording.Attr("length")) * 1000)));
        }

        private static XElement Recording(XElement recording)
        {
            return new XElement(mb + "recording", new XAttribute("id", recording.Attr("id")),
                new XElement(mb + "title", recording.Attr("title")),
                new XElement(mb + "length", int.Parse(recording.Attr("length")) * 1000),
                ArtistCredit(recording),
                new XElement(mb + "release-list", MusicData.ReleasesOf(recording).Select(x => Release(x, false))));
        }
    }
}
