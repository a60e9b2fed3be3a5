// STAND-IN: ws.audioscrobbler.com, the read methods of the Last.fm 2.0 API (XML): artist.getinfo,
// artist.getsimilar, artist.search, album.getinfo, album.search, track.getinfo, track.search, computed
// from the music data (bio in the language asked for). Other methods are answered elsewhere (null here).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace WebServices
{
    public static class LastFmRead
    {
        private static readonly XNamespace opensearch = "http://a9.com/-/spec/opensearch/1.1/";
        private static readonly string[][] Sizes = { new[] { "small", "34s" }, new[] { "medium", "64s" }, new[] { "large", "174s" }, new[] { "extralarge", "300x300" }, new[] { "mega", "500" } };

        [Serves("ws.audioscrobbler.com")]
        public static Answer Serve(Request r)
        {
            string method = (r.Query["method"] ?? string.Empty).ToLowerInvariant();
            if (!r.Path.StartsWith("/2.0") || !new[] { "artist.getinfo", "artist.getsimilar", "artist.search", "album.getinfo", "album.search", "track.getinfo", "track.search" }.Contains(method))
                return null;
            // Any non-empty api_key is accepted here, unlike Last.fm, which answers error 10 for a
            // key it did not issue.
            if (string.IsNullOrEmpty(r.Query["api_key"]))
                return Failed(10, "Invalid API key - You must be granted a valid key by last.fm");
            string mbid = r.Query["mbid"] ?? string.Empty;
            XElement artist = MusicData.Artists.FirstOrDefault(a => mbid != string.Empty ? a.Attr("id") == mbid : MusicData.Same(a.Attr("name"), r.Query["artist"]));
            switch (method)
            {
                case "artist.getinfo":
                    return artist == null ? Failed(6, "The artist you supplied could not be found") : Ok(ArtistInfo(artist, r.Query["lang"] ?? "en"));
                case "artist.getsimilar":
                    return artist == null ? Failed(6, "The artist you supplied could not be found")
                        : Ok(new XElement("similarartists", new XAttribute("artist", artist.Attr("name")), artist.Elements("similar").Select(s =>
                            Artist(MusicData.Artist(s.Attr("artist")), new XElement("match", s.Attr("match"))))));
                case "artist.search":
                    return Search(r, "artist", MusicData.Artists.Where(a => MusicData.Holds(a.Attr("name"), r.Query["artist"])).Select(a => Artist(a)));
                case "album.getinfo":
                    XElement release = LastFmReleases.FirstOrDefault(x => mbid != string.Empty ? x.Attr("id") == mbid
                        : MusicData.Same(x.Attr("title"), r.Query["album"]) && MusicData.Same(MusicData.ArtistOf(x).Attr("name"), r.Query["artist"]));
                    return release == null ? Failed(6, "Album not found") : Ok(AlbumInfo(release, r.Query["lang"] ?? "en"));
                case "album.search":
                    return Search(r, "album", LastFmReleases.Where(x => Words(r.Query["album"]).All(w => MusicData.Holds(MusicData.ArtistOf(x).Attr("name") + " " + x.Attr("title"), w)))
                        .Select(x => new XElement("album", new XElement("name", x.Attr("title")), new XElement("artist", MusicData.ArtistOf(x).Attr("name")),
                            new XElement("url", Url(MusicData.ArtistOf(x), x)), Images(x), new XElement("mbid", x.Attr("id")))));
                case "track.getinfo":
                    XElement recording = MusicData.Recordings.FirstOrDefault(x => mbid != string.Empty ? x.Attr("id") == mbid
                        : MusicData.Same(x.Attr("title"), r.Query["track"]) && MusicData.Same(MusicData.ArtistOf(x).Attr("name"), r.Query["artist"]));
                    return recording == null ? Failed(6, "Track not found") : Ok(TrackInfo(recording));
                default:
                    return Search(r, "track", MusicData.Recordings.Where(x => MusicData.Holds(x.Attr("title"), r.Query["track"])
                            && MusicData.Holds(MusicData.ArtistOf(x).Attr("name"), r.Query["artist"]))
                        .Select(x => new XElement("track", new XElement("name", x.Attr("title")), new XElement("artist", MusicData.ArtistOf(x).Attr("name")),
                            new XElement("url", Url(MusicData.ArtistOf(x), null) + "/_/" + x.Attr("title")), new XElement("mbid", x.Attr("id")))));
            }
        }

        private static IEnumerable<XElement> LastFmReleases
        {
            get { return MusicData.Releases.Where(x => x.Attr("id") != string.Empty); }
        }

        private static string[] Words(string text)
        {
            return (text ?? string.Empty).Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        private static Answer Ok(XElement content)
        {
            return Answer.Xml(new XElement("lfm", new XAttribute("status", "ok"), content));
        }

        private static Answer Failed(int code, string message)
        {
            return Answer.Xml(new XElement("lfm", new XAttribute("status", "failed"), new XElement("error", new XAttribute("code", code), message)));
        }

        /// <summary>A search answer: the matches of the page asked for (limit a page, 30 unless asked)</summary>
        private static Answer Search(Request r, string kind, IEnumerable<XElement> matches)
        {
            int page, limit;
            if (!int.TryParse(r.Query["page"], out page) || page < 1)
                page = 1;
            if (!int.TryParse(r.Query["limit"], out limit) || limit < 1)
                limit = 30;
            var all = matches.ToList();
            return Ok(new XElement("results", new XAttribute("for", r.Query[kind] ?? string.Empty), new XAttribute(XNamespace.Xmlns + "opensearch", opensearch),
                new XElement(opensearch + "totalResults", all.Count),
                new XElement(opensearch + "startIndex", (page - 1) * limit),
                new XElement(opensearch + "itemsPerPage", limit),
                new XElement(kind + "matches", all.Skip((page - 1) * limit).Take(limit))));
        }

        private static string Url(XElement artist, XElement release)
        {
            string url = "http://www.last.fm/music/" + artist.Attr("name").Replace(' ', '+');
            return release == null ? url : url + "/" + release.Attr("title").Replace(' ', '+');
        }

        private static IEnumerable<XElement> Images(XElement item)
        {
            return Sizes.Select(s => new XElement("image", new XAttribute("size", s[0]), MusicData.Image(item, s[1])));
        }

        private static XElement Artist(XElement artist, params XElement[] more)
        {
            return new XElement("artist", new XElement("name", artist.Attr("name")), new XElement("mbid", artist.Attr("id")), more,
                new XElement("url", Url(artist, null)), Images(artist));
        }

        private static XElement ArtistInfo(XElement artist, string lang)
        {
            XElement bio = artist.Elements("bio").FirstOrDefault(b => b.Attr("lang") == lang) ?? artist.Elements("bio").First(b => b.Attr("lang") == "en");
            // Tags here come from the genres of the artist's releases, not from listeners' tags,
            // and summary and content carry the same full bio, whereas Last.fm's summary is a
            // short excerpt of it.
            return new XElement("artist", new XElement("name", artist.Attr("name")), new XElement("mbid", artist.Attr("id")),
                new XElement("url", Url(artist, null)), Images(artist),
                new XElement("similar", artist.Elements("similar").Select(s => Artist(MusicData.Artist(s.Attr("artist"))))),
                new XElement("tags", MusicData.Releases.Where(x => x.Attr("artist") == artist.Attr("id")).Select(x => x.Attr("genre")).Distinct()
                    .Select(g => new XElement("tag", new XElement("name", g)))),
                new XElement("bio", new XElement("summary", bio.Value), new XElement("content", bio.Value)));
        }

        private static XElement AlbumInfo(XElement release, string lang)
        {
            // The lang argument is unused, so the wiki is the same in every language, unlike
            // Last.fm's album.getinfo, which picks the wiki's language from lang; summary and
            // content are also both the whole review.
            XElement artist = MusicData.ArtistOf(release);
            var tracks = release.Descendants("track").Select(t => MusicData.Track(t)).ToList();
            return new XElement("album", new XElement("name", release.Attr("title")), new XElement("artist", artist.Attr("name")),
                new XElement("mbid", release.Attr("id")), new XElement("url", Url(artist, release)),
                new XElement("releasedate", "    " + System.DateTime.Parse(release.Attr("date")).ToString("d MMM yyyy, 00:00", System.Globalization.CultureInfo.InvariantCulture)),
                Images(release),
                new XElement("toptags", new XElement("tag", new XElement("name", release.Attr("genre")))),
                new XElement("tracks", tracks.Select((t, i) => new XElement("track", new XAttribute("rank", i + 1),
                    new XElement("name", t.Attr("title")), new XElement("duration", t.Attr("length")), new XElement("mbid", t.Attr("id")),
                    new XElement("artist", new XElement("name", artist.Attr("name")), new XElement("mbid", artist.Attr("id")))))),
                release.Element("review") == null ? null
                    : new XElement("wiki", new XElement("summary", release.Element("review").Value), new XElement("content", release.Element("review").Value)));
        }

        private static XElement TrackInfo(XElement recording)
        {
            XElement artist = MusicData.ArtistOf(recording);
            XElement release = MusicData.ReleasesOf(recording).FirstOrDefault();
            return new XElement("track", new XElement("name", recording.Attr("title")), new XElement("mbid", recording.Attr("id")),
                new XElement("duration", int.Parse(recording.Attr("length")) * 1000),
                new XElement("artist", new XElement("name", artist.Attr("name")), new XElement("mbid", artist.Attr("id"))),
                release == null ? null : new XElement("album",
                    new XAttribute("position", release.Descendants("track").TakeWhile(t => t.Attr("recording") != recording.Attr("id")).Count() + 1),
                    new XElement("artist", artist.Attr("name")), new XElement("title", release.Attr("title")), new XElement("mbid", release.Attr("id")), Images(release)),
                new XElement("toptags", new XElement("tag", new XElement("name", release.Attr("genre")))));
        }
    }
}
