// STAND-IN: api.acoustid.org web service v2 (JSON): lookup of a fingerprint and its duration, with the
// meta recordingids, recordings and releases, computed from the recordings of the music data.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace WebServices
{
    public static class AcoustID
    {
        /// <summary>How far, in seconds, a duration may be from the recording's</summary>
        private const int DurationTolerance = 7;

        [Serves("api.acoustid.org")]
        public static Answer Serve(Request r)
        {
            if (r.Path != "/v2/lookup")
                return null;
            string fingerprint = r.Query["fingerprint"];
            int duration;
            // The client value only has to be present, where the public service rejects a key it
            // does not know.
            if (string.IsNullOrEmpty(r.Query["client"]) || string.IsNullOrEmpty(fingerprint) || !int.TryParse(r.Query["duration"], out duration))
                return Answer.Json(new JObject(new JProperty("status", "error"),
                    new JProperty("error", new JObject(new JProperty("code", 2), new JProperty("message", "missing required parameter")))).ToString(), 400);
            string[] meta = (r.Query["meta"] ?? string.Empty).Split(' ', '+');

            var results = MusicData.Recordings
                .Where(x => x.Attr("fingerprint") == fingerprint.Trim() && Math.Abs(int.Parse(x.Attr("length")) - duration) <= DurationTolerance)
                .Select(x =>
                {
                    // Every match gets the fixed score 1.0, where the public service reports how
                    // well it matched.
                    var result = new JObject(new JProperty("id", x.Attr("acoustid")), new JProperty("score", 1.0));
                    if (meta.Contains("recordings") || meta.Contains("recordingids"))
                        result.Add(new JProperty("recordings", new JArray(Recording(x, meta))));
                    return result;
                });
            return Answer.Json(new JObject(new JProperty("status", "ok"), new JProperty("results", new JArray(results))).ToString());
        }

        private static JObject Recording(System.Xml.Linq.XElement recording, string[] meta)
        {
            var o = new JObject(new JProperty("id", recording.Attr("id")));
            if (!meta.Contains("recordings"))
                return o;
            var artist = MusicData.ArtistOf(recording);
            o.Add(new JProperty("title", recording.Attr("title")));
            o.Add(new JProperty("duration", int.Parse(recording.Attr("length"))));
            o.Add(new JProperty("artists", new JArray(new JObject(new JProperty("id", artist.Attr("id")), new JProperty("name", artist.Attr("name"))))));
            if (meta.Contains("releases"))
                o.Add(new JProperty("releases", new JArray(MusicData.ReleasesOf(recording).Select(x =>
                {
                    string[] date = x.Attr("date").Split('-');
                    return new JObject(new JProperty("id", x.Attr("id")), new JProperty("title", x.Attr("title")),
                        new JProperty("country", x.Attr("country")),
                        new JProperty("date", new JObject(new JProperty("year", int.Parse(date[0])), new JProperty("month", int.Parse(date[1])), new JProperty("day", int.Parse(date[2])))),
                        new JProperty("medium_count", x.Elements("medium").Count()),
                        new JProperty("track_count", x.Descendants("track").Count()));
                }))));
            return o;
        }
    }
}
