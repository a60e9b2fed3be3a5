// STAND-IN: the auth and write methods of the Last.fm 2.0 API at ws.audioscrobbler.com (auth.getMobileSession,
// track.scrobble, track.updateNowPlaying, track.love, track.addTags, playlist.addTrack) and user.getPlaylists,
// from the users of data/users.xml. Signed calls are checked against the secret of their api_key; each write is
// recorded in WebServer.Recorded and printed; playlist.addTrack adds the track to the playlist that
// user.getPlaylists reports. Other methods (the read methods) are answered elsewhere.
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace WebServices
{
    public static class LastFmWrite
    {
        private static readonly string[] Signed = { "auth.getmobilesession", "track.scrobble", "track.updatenowplaying",
            "track.love", "track.addtags", "playlist.addtrack" };

        [Serves("ws.audioscrobbler.com")]
        public static Answer Serve(Request r)
        {
            string method = (r.Query["method"] ?? string.Empty).ToLowerInvariant();
            if (r.Path != "/2.0/" || (method != "user.getplaylists" && !Signed.Contains(method)))
                return null;
            XElement api = WebServer.Data.Elements("lastfmapi").FirstOrDefault(a => (string)a.Attribute("key") == r.Query["api_key"]);
            if (api == null)
                return Error(10, "Invalid API key - You must be granted a valid key by last.fm");
            if (method == "user.getplaylists")
                return Playlists(r.Query["user"]);
            if (Signature(r.Query, (string)api.Attribute("secret")) != r.Query["api_sig"])
                return Error(13, "Invalid method signature supplied");
            if (method == "auth.getmobilesession")
                return Session(api, r.Query["username"], r.Query["authToken"]);

            XElement user = WebServer.Data.Elements("lastfmuser").FirstOrDefault(u => SessionKey(api, u) == r.Query["sk"]);
            if (user == null)
                return Error(9, "Invalid session key - Please re-authenticate");
            string artist = r.Query["artist"], track = r.Query["track"];
            // Only the single form of artist and track is read; the indexed form that Last.fm's
            // track.scrobble accepts for batches (artist[0], track[0] and so on) finds no artist
            // here and gets error 6.
            if (string.IsNullOrEmpty(artist) || string.IsNullOrEmpty(track) || (method == "track.scrobble" && r.Query["timestamp"] == null)
                || (method == "track.addtags" && string.IsNullOrEmpty(r.Query["tags"])))
                return Error(6, "Invalid parameters - Your request is missing a required parameter");
            XElement answer = null;
            if (method == "track.scrobble" || method == "track.updatenowplaying")
            {
                // Every scrobble is accepted with nothing corrected or ignored in this stub,
                // whereas Last.fm may correct names or ignore a scrobble, as for a timestamp out
                // of range, and reports that in these fields.
                var played = new object[] { new XElement("track", new XAttribute("corrected", 0), track), new XElement("artist", new XAttribute("corrected", 0), artist),
                    new XElement("album", new XAttribute("corrected", 0), r.Query["album"]), new XElement("ignoredMessage", new XAttribute("code", 0)) };
                answer = method == "track.updatenowplaying" ? new XElement("nowplaying", played)
                    : new XElement("scrobbles", new XAttribute("accepted", 1), new XAttribute("ignored", 0),
                        new XElement("scrobble", played, new XElement("timestamp", r.Query["timestamp"])));
            }
            else if (method == "playlist.addtrack")
            {
                XElement playlist = user.Elements("playlist").FirstOrDefault(p => (string)p.Attribute("id") == r.Query["playlistID"]);
                if (playlist == null)
                    return Error(7, "Invalid resource specified");
                playlist.Add(new XElement("track", new XAttribute("artist", artist), new XAttribute("title", track)));
            }
            Record(r.Query["method"] + " " + (string)user.Attribute("name") + ": " + string.Join("; ", r.Query.AllKeys
                .Where(k => k != "method" && k != "api_key" && k != "api_sig" && k != "sk").OrderBy(k => k, StringComparer.Ordinal)
                .Select(k => k + "=" + r.Query[k])));
            return Ok(answer);
        }

        private static Answer Session(XElement api, string name, string authToken)
        {
            // authToken = md5(username + md5(password))
            XElement user = WebServer.Data.Elements("lastfmuser")
                .FirstOrDefault(u => (string)u.Attribute("name") == name && MD5(name + MD5((string)u.Attribute("password"))) == authToken);
            if (user == null)
                return Error(4, "Invalid authentication token. Please check username/password supplied");
            return Ok(new XElement("session", new XElement("name", name), new XElement("key", SessionKey(api, user)), new XElement("subscriber", 0)));
        }

        private static Answer Playlists(string name)
        {
            XElement user = WebServer.Data.Elements("lastfmuser").FirstOrDefault(u => (string)u.Attribute("name") == name);
            if (user == null)
                return Error(6, "User not found");
            return Ok(new XElement("playlists", new XAttribute("user", name), user.Elements("playlist").Select(p => new XElement("playlist",
                new XElement("id", (string)p.Attribute("id")), new XElement("title", (string)p.Attribute("title")),
                new XElement("size", p.Elements("track").Count()), new XElement("creator", "http://www.last.fm/user/" + name)))));
        }

        /// <summary>The session key of a user for an API account: the same on every call, unknown without the secret</summary>
        private static string SessionKey(XElement api, XElement user)
        {
            // Last.fm issues its session keys itself; here the key is derived from the secret,
            // name and password, so it changes whenever the user's password in data/users.xml
            // does.
            return MD5((string)api.Attribute("secret") + (string)user.Attribute("name") + (string)user.Attribute("password"));
        }

        /// <summary>md5 of the parameters but format, callback and api_sig, sorted by name, as name + value, then the secret</summary>
        private static string Signature(NameValueCollection query, string secret)
        {
            return MD5(string.Concat(query.AllKeys.Where(k => k != "format" && k != "callback" && k != "api_sig")
                .OrderBy(k => k, StringComparer.Ordinal).Select(k => k + query[k])) + secret);
        }

        private static string MD5(string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        private static void Record(string line)
        {
            WebServer.Recorded.Add(line);
            Console.WriteLine("recorded: " + line);
        }

        private static Answer Ok(XElement content)
        {
            return Answer.Xml(new XElement("lfm", new XAttribute("status", "ok"), content));
        }

        private static Answer Error(int code, string message)
        {
            return Answer.Xml(new XElement("lfm", new XAttribute("status", "failed"), new XElement("error", new XAttribute("code", code), message)),
                code == 6 || code == 7 ? 400 : 403);
        }
    }
}
