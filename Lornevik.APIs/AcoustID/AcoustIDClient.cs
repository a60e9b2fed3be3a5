/*
 * Asks the AcoustID lookup service about each fingerprint in a MusicBrainzInputClass and reduces
 * the JSON answers to recordings, an artist MBID and releases. Each Lookup call makes one request
 * and sorts the results by score. BestRecordings takes the top recording per fingerprint, and
 * MostNamedArtist votes across those recordings. The class keeps no state between calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Lornevik.APIs.APIBase.Helpers;
using Lornevik.APIs.APIBase.Net;
using Newtonsoft.Json.Linq;

namespace Lornevik.APIs.AcoustID
{
    public class AcoustIDRelease
    {
        public string MBID { get; set; }
        public string Title { get; set; }
        public int Year { get; set; }
        public int CDs { get; set; }
        public int Tracks { get; set; }
    }

    public class AcoustIDRecording
    {
        public string AcoustID { get; set; } = string.Empty;
        public string RecordingMBID { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        public string Artist { get; set; } = string.Empty;
        public string ArtistMBID { get; set; } = string.Empty;
    }

    /// <summary>
    /// Looks fingerprints up at the AcoustID web service (v2, JSON answers)
    /// </summary>
    public class AcoustIDClient
    {
        /// <summary>
        /// {0} takes the meta fields, {1} the duration, {2} the encoded fingerprint.
        /// </summary>
        private const string LOOKUP_URL = "http://api.acoustid.org/v2/lookup?client=YOUR_ACOUSTID_CLIENT_KEY&format=json&meta={0}&duration={1}&fingerprint={2}";

        /// <summary>The results of one fingerprint, best first</summary>
        private static List<JToken> Lookup(FingerPrintItem fp, string meta)
        {
            string url = string.Format(LOOKUP_URL, meta, fp.Duration, HttpUtility.UrlEncode(fp.FingerPrint));
            // DownloadString returns the body of error answers too, so the status check below is
            // what tells failures apart; a body that is not JSON makes Parse throw.
            JObject answer = JObject.Parse(WebHelper.DownloadString(url));
            if ((string)answer["status"] != "ok")
                return new List<JToken>();
            // Highest score first; the sort is stable, so equal scores keep the service's order.
            return answer["results"].OrderByDescending(r => (double)r["score"]).ToList();
        }

        /// <summary>The best recording of each fingerprint that AcoustID knows</summary>
        private static IEnumerable<JToken> BestRecordings(MusicBrainzInputClass mbi, string meta)
        {
            foreach (FingerPrintItem fp in mbi.FingerPrints)
            {
                // Takes the first recording of the highest-scored result that has any; a
                // fingerprint with none yields nothing, so the output can be shorter than
                // FingerPrints.
                JToken recording = Lookup(fp, meta).SelectMany(r => r["recordings"] ?? new JArray()).FirstOrDefault();
                if (recording != null)
                    yield return recording;
            }
        }

        private static string FirstArtistID(JToken recording)
        {
            return (string)recording.SelectToken("artists[0].id") ?? string.Empty;
        }

        private static string MostNamedArtist(IEnumerable<JToken> recordings)
        {
            // Empty ids don't vote; ties go to the id seen first, since GroupBy keeps first-seen
            // order and the sort is stable. Example: A, B, A gives A; A, B also gives A.
            return recordings.Select(FirstArtistID).Where(id => id != string.Empty)
                .GroupBy(id => id).OrderByDescending(g => g.Count()).Select(g => g.Key).FirstOrDefault() ?? string.Empty;
        }

        /// <summary>The artist that most of the fingerprints' recordings name, or empty</summary>
        public string GetArtistMBIDFromFingerprint(MusicBrainzInputClass mbi)
        {
            return MostNamedArtist(BestRecordings(mbi, "recordings"));
        }

        /// <summary>
        /// The releases that hold the fingerprints' recordings; with allFingerprints only those that hold
        /// the recording of every fingerprint AcoustID knows. artistID: the artist most of them name.
        /// </summary>
        public List<AcoustIDRelease> GetMBReleasesFromFingerprint(MusicBrainzInputClass mbi, bool allFingerprints, out string artistID)
        {
            // ToList because BestRecordings is lazy: the vote, the release grouping and
            // recordings.Count would each repeat every web request.
            List<JToken> recordings = BestRecordings(mbi, "recordings+releases").ToList();
            artistID = MostNamedArtist(recordings);

            // Release ids are made unique within each recording first, so a group's count is the
            // number of recordings that hold that release.
            var releases = recordings.SelectMany(r => (r["releases"] ?? new JArray()).GroupBy(rel => (string)rel["id"]).Select(g => g.First()))
                .GroupBy(rel => (string)rel["id"]);
            // Compares with recordings found, not fingerprints given: with 3 fingerprints of which
            // 2 are known, a release holding both known recordings has count 2 and stays.
            if (allFingerprints)
                releases = releases.Where(g => g.Count() == recordings.Count);
            // Title, year, CDs and tracks come from the group's first entry; missing numbers
            // become 0.
            return releases.Select(g => new AcoustIDRelease
            {
                MBID = g.Key,
                Title = (string)g.First()["title"],
                Year = (int?)g.First().SelectToken("date.year") ?? 0,
                CDs = (int?)g.First()["medium_count"] ?? 0,
                Tracks = (int?)g.First()["track_count"] ?? 0
            }).ToList();
        }

        /// <summary>The AcoustID of the first fingerprint, or empty</summary>
        public string GetAcoustIDFromFingerprint(MusicBrainzInputClass mbi)
        {
            // With no fingerprints no request is made.
            if (mbi.FingerPrints.Count == 0)
                return string.Empty;
            return Lookup(mbi.FingerPrints[0], "recordingids").Select(r => (string)r["id"]).FirstOrDefault() ?? string.Empty;
        }

        /// <summary>One recording a fingerprint: its best match, or an empty one</summary>
        public List<AcoustIDRecording> GetRecordingFromFingerprint(MusicBrainzInputClass mbi)
        {
            var list = new List<AcoustIDRecording>();
            foreach (FingerPrintItem fp in mbi.FingerPrints)
            {
                var item = new AcoustIDRecording();
                // Walks the results best first and takes the first one with a recording; if none
                // has one, the item stays all empty but is still added, so the list has one entry
                // per fingerprint, in input order.
                foreach (JToken result in Lookup(fp, "recordings"))
                {
                    JToken recording = (result["recordings"] ?? new JArray()).FirstOrDefault();
                    if (recording == null)
                        continue;
                    item.AcoustID = (string)result["id"];
                    item.RecordingMBID = (string)recording["id"];
                    item.Title = (string)recording["title"] ?? string.Empty;
                    item.Artist = (string)recording.SelectToken("artists[0].name") ?? string.Empty;
                    item.ArtistMBID = FirstArtistID(recording);
                    break;
                }
                list.Add(item);
            }
            return list;
        }
    }
}
