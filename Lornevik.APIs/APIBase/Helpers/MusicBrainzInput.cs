/*
 * Parses the host's XML request into a MusicBrainzInputClass, the object the AcoustID client reads
 * its fingerprints from.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Lornevik.APIs.APIBase.Helpers
{
    public class FingerPrintItem
    {
        public string FingerPrint { get; set; }
        public int Duration { get; set; }
    }

    /// <summary>
    /// What the host knows of an album or track when it asks for its metadata
    /// </summary>
    public class MusicBrainzInputClass
    {
        /// <summary>
        /// Defaults are empty, and ParseMBInput writes empty for a missing element, so these are
        /// not null after parsing.
        /// </summary>
        public string Artist { get; set; } = string.Empty;
        public string AlbumName { get; set; } = string.Empty;
        public string MBReleaseID { get; set; } = string.Empty;
        public List<FingerPrintItem> FingerPrints { get; set; } = new List<FingerPrintItem>();
    }

    public static class MusicBrainzInputHelper
    {
        /// <summary>
        /// Reads the host's input:
        /// &lt;mbinput&gt;&lt;artist/&gt;&lt;album/&gt;&lt;releaseid/&gt;&lt;fingerprints&gt;&lt;fingerprint duration="seconds"&gt;...&lt;/fingerprint&gt;&lt;/fingerprints&gt;&lt;/mbinput&gt;
        /// </summary>
        public static MusicBrainzInputClass ParseMBInput(string xml)
        {
            // Malformed XML makes XElement.Parse throw; nothing here catches it.
            XElement root = XElement.Parse(xml);
            var mbi = new MusicBrainzInputClass();
            // A missing element reads as empty through GetStringValue; surrounding whitespace is
            // trimmed.
            mbi.Artist = root.Element("artist").GetStringValue().Trim();
            mbi.AlbumName = root.Element("album").GetStringValue().Trim();
            mbi.MBReleaseID = root.Element("releaseid").GetStringValue().Trim();
            // Descendants finds fingerprint elements at any depth, in document order; a missing
            // duration gives 0, while one that is not an integer makes the cast throw
            // FormatException.
            mbi.FingerPrints = root.Descendants("fingerprint").Select(f => new FingerPrintItem
            {
                FingerPrint = f.Value.Trim(),
                Duration = (int?)f.Attribute("duration") ?? 0
            }).ToList();
            return mbi;
        }
    }
}
