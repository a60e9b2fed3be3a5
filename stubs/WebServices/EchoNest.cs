// STAND-IN: developer.echonest.com API v4 (XML): artist/profile (by musicbrainz:artist:MBID or Echo Nest id,
// with its buckets) and song/search, computed from the music data.
using System.Linq;
using System.Xml.Linq;

namespace WebServices
{
    public static class EchoNest
    {
        [Serves("developer.echonest.com")]
        public static Answer Serve(Request r)
        {
            // No api_key is checked in this stub, unlike Echo Nest, which refuses calls that lack
            // a valid key.
            if (r.Path == "/api/v4/artist/profile")
            {
                string id = r.Query["id"] ?? string.Empty;
                XElement artist = MusicData.Artists.FirstOrDefault(a => id == "musicbrainz:artist:" + a.Attr("id") || id == a.Attr("echonest"));
                if (artist == null)
                    return Response(5, "The Identifier specified does not exist: " + id);
                string[] buckets = r.Query.GetValues("bucket") ?? new string[0];
                var e = new XElement("artist", new XElement("id", artist.Attr("echonest")), new XElement("name", artist.Attr("name")));
                var catalogs = buckets.Where(b => b.StartsWith("id:")).Select(b => b.Substring(3)).ToList();
                if (catalogs.Count > 0)
                    e.Add(new XElement("foreign_ids", catalogs.Select(c => new XElement("foreign_id", new XElement("catalog", c),
                        new XElement("foreign_id", string.Format("{0}:artist:{1}", c, artist.Attr(c.StartsWith("7digital") ? "sevendigital" : c)))))));
                if (buckets.Contains("urls"))
                    e.Add(new XElement("urls", artist.Elements("url").Select(u => new XElement(u.Attr("type") == "wikipedia" ? "wikipedia_url" : "official_url", u.Value)),
                        new XElement("lastfm_url", "http://www.last.fm/music/" + artist.Attr("name").Replace(' ', '+'))));
                if (buckets.Contains("biographies"))
                    e.Add(new XElement("biographies", artist.Elements("bio").Select(b => new XElement("biography",
                        new XElement("text", b.Value), new XElement("site", "wikipedia"), new XElement("url", artist.Elements("url").Select(u => u.Value).LastOrDefault())))));
                if (buckets.Contains("news"))
                    e.Add(new XElement("news", artist.Elements("news").Select(n => new XElement("news", new XElement("name", n.Attr("name")),
                        new XElement("url", n.Attr("url")), new XElement("summary", n.Attr("summary")),
                        new XElement("date_found", n.Attr("found")), new XElement("date_posted", n.Attr("posted"))))));
                if (buckets.Contains("reviews"))
                    e.Add(new XElement("reviews", artist.Elements("review").Select(n => new XElement("review", new XElement("name", n.Attr("name")),
                        new XElement("url", n.Attr("url")), new XElement("summary", n.Attr("summary")), new XElement("release", n.Attr("release")),
                        new XElement("image_url", n.Attr("image")), new XElement("date_found", n.Attr("found")), new XElement("date_reviewed", n.Attr("reviewed"))))));
                if (buckets.Contains("video"))
                    e.Add(artist.Elements("video").Select(v => new XElement("video", new XElement("title", v.Attr("title")), new XElement("url", v.Attr("url")),
                        new XElement("site", v.Attr("site")), new XElement("image_url", v.Attr("image")))));
                return Response(0, "Success", e);
            }
            if (r.Path == "/api/v4/song/search")
            {
                var songs = MusicData.Recordings.Where(x => MusicData.Holds(MusicData.ArtistOf(x).Attr("name"), r.Query["artist"]) && MusicData.Holds(x.Attr("title"), r.Query["title"]));
                // Each song here always carries its 7digital tracks, whatever buckets are asked
                // for, whereas Echo Nest adds tracks to song/search results only when the tracks
                // bucket and a catalog are requested.
                return Response(0, "Success", new XElement("songs", songs.Select(x => new XElement("song",
                    new XElement("id", "SO" + x.Attr("isrc")), new XElement("title", x.Attr("title")),
                    new XElement("artist_id", MusicData.ArtistOf(x).Attr("echonest")), new XElement("artist_name", MusicData.ArtistOf(x).Attr("name")),
                    new XElement("tracks", MusicData.ReleasesOf(x).Where(rel => rel.Attr("sevendigital") != string.Empty).Select(rel => new XElement("track",
                        new XElement("catalog", "7digital-UK"),
                        new XElement("foreign_id", "7digital-UK:track:" + SevenDigital.TrackId(rel, x)),
                        new XElement("foreign_release_id", "7digital-UK:release:" + rel.Attr("sevendigital")))))))));
            }
            return null;
        }

        private static Answer Response(int code, string message, params XElement[] content)
        {
            return Answer.Xml(new XElement("response", new XElement("status", new XElement("version", "4.2"),
                new XElement("code", code), new XElement("message", message)), content));
        }
    }
}
