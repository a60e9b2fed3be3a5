// STAND-IN: the music data (artists, releases, recordings) that the stand-ins of MusicBrainz, AcoustID,
// Discogs, Last.fm, Echo Nest and 7digital answer from: the artist, release and recording elements of data/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace WebServices
{
    public static class MusicData
    {
        public static string Attr(this XElement e, string name)
        {
            return e == null ? string.Empty : (string)e.Attribute(name) ?? string.Empty;
        }

        /// <summary>Case-insensitive: does text hold part (an empty part is held by any text)</summary>
        public static bool Holds(string text, string part)
        {
            return (text ?? string.Empty).IndexOf((part ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static bool Same(string a, string b)
        {
            return string.Equals((a ?? string.Empty).Trim(), (b ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase);
        }

        public static IEnumerable<XElement> Artists
        {
            get { return WebServer.Data.Elements("artist"); }
        }

        public static IEnumerable<XElement> Releases
        {
            get { return WebServer.Data.Elements("release"); }
        }

        public static IEnumerable<XElement> Recordings
        {
            get { return WebServer.Data.Elements("recording"); }
        }

        public static XElement Artist(string id)
        {
            return Artists.FirstOrDefault(a => a.Attr("id") == id);
        }

        public static XElement ArtistOf(XElement item)
        {
            return Artist(item.Attr("artist"));
        }

        public static XElement Recording(string id)
        {
            return Recordings.FirstOrDefault(r => r.Attr("id") == id);
        }

        /// <summary>A track of a release: the recording it names, or the track itself when it names none</summary>
        public static XElement Track(XElement track)
        {
            return Recording(track.Attr("recording")) ?? track;
        }

        public static IEnumerable<XElement> ReleasesOf(XElement recording)
        {
            return Releases.Where(r => r.Descendants("track").Any(t => t.Attr("recording") == recording.Attr("id")));
        }

        public static int Year(XElement release)
        {
            string date = release.Attr("date");
            return date.Length >= 4 ? int.Parse(date.Substring(0, 4)) : 0;
        }

        public static string Image(XElement item, string size)
        {
            return item.Attr("image").Replace("{size}", size);
        }
    }
}
