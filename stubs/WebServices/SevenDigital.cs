// STAND-IN: api.7digital.com API 1.2 (XML): artist/releases, release/details and release/tracks,
// computed from the releases of the music data that have a 7digital id.
using System.Linq;
using System.Xml.Linq;

namespace WebServices
{
    /// <summary>
    /// Answers release and track requests from the music data's releases that have a sevendigital
    /// id, wrapping each result in a status "ok" response, or in error 2001 when the artist or
    /// release is unknown. A track's id is its release id followed by its two-digit place on the
    /// release, so the third track of release 12345 gets 1234503. Unknown paths get null, which
    /// leaves them to the other services of that host.
    /// </summary>
    public static class SevenDigital
    {
        /// <summary>A track's 7digital id: its release's id and its place on the release</summary>
        public static string TrackId(XElement release, XElement recording)
        {
            int place = release.Descendants("track").TakeWhile(t => t.Attr("recording") != recording.Attr("id")).Count() + 1;
            return release.Attr("sevendigital") + place.ToString("00");
        }

        [Serves("api.7digital.com")]
        public static Answer Serve(Request r)
        {
            var releases = MusicData.Releases.Where(x => x.Attr("sevendigital") != string.Empty);
            if (r.Path == "/1.2/artist/releases")
            {
                XElement artist = MusicData.Artists.FirstOrDefault(a => a.Attr("sevendigital") == r.Query["artistid"]);
                if (artist == null)
                    return Error(2001, "Artist not found");
                return Ok(new XElement("releases", releases.Where(x => x.Attr("artist") == artist.Attr("id")).Select(x => Release(x, r.Query["imageSize"]))));
            }
            if (r.Path == "/1.2/release/details" || r.Path == "/1.2/release/tracks")
            {
                XElement release = releases.FirstOrDefault(x => x.Attr("sevendigital") == r.Query["releaseid"]);
                if (release == null)
                    return Error(2001, "Release not found");
                if (r.Path.EndsWith("details"))
                    return Ok(Release(release, r.Query["imagesize"]));
                XElement artist = MusicData.ArtistOf(release);
                return Ok(new XElement("tracks", release.Descendants("track").Select(t => MusicData.Track(t)).Select((x, i) => new XElement("track",
                    new XAttribute("id", TrackId(release, x)), new XElement("title", x.Attr("title")), new XElement("version", string.Empty),
                    new XElement("artist", new XAttribute("id", artist.Attr("sevendigital")), new XElement("name", artist.Attr("name"))),
                    new XElement("trackNumber", i + 1), new XElement("duration", x.Attr("length")), new XElement("isrc", x.Attr("isrc")),
                    Price("0.99")))));
            }
            return null;
        }

        private static XElement Price(string price)
        {
            return new XElement("price", new XElement("currency", new XAttribute("code", "GBP"), "£"), new XElement("value", price),
                new XElement("formattedPrice", "£" + price));
        }

        private static XElement Release(XElement release, string imageSize)
        {
            XElement artist = MusicData.ArtistOf(release);
            string id = release.Attr("sevendigital");
            return new XElement("release", new XAttribute("id", id),
                new XElement("title", release.Attr("title")),
                new XElement("type", "Album"),
                new XElement("artist", new XAttribute("id", artist.Attr("sevendigital")), new XElement("name", artist.Attr("name"))),
                new XElement("image", string.Format("http://cdn.7static.com/static/img/sleeveart/00/000/{0:000}/{1:0000000000}_{2}.jpg",
                    int.Parse(id) % 1000, int.Parse(id), imageSize ?? "100")),
                new XElement("releaseDate", release.Attr("date") + "T00:00:00+01:00"),
                new XElement("year", MusicData.Year(release)),
                new XElement("label", new XElement("name", release.Attr("label"))),
                new XElement("trackCount", release.Descendants("track").Count()),
                Price(release.Attr("price")),
                new XElement("formats", new XElement("format", new XElement("fileFormat", "MP3"), new XElement("bitRate", "320"))));
        }

        private static Answer Ok(XElement content)
        {
            return Answer.Xml(new XElement("response", new XAttribute("status", "ok"), new XAttribute("version", "1.2"), content));
        }

        private static Answer Error(int code, string message)
        {
            return Answer.Xml(new XElement("response", new XAttribute("status", "error"), new XAttribute("version", "1.2"),
                new XElement("error", new XAttribute("code", code), new XElement("errorMessage", message))));
        }
    }
}
