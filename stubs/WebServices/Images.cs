// STAND-IN: stands in for the image services: any image URL (a blank PNG of the size that the URL names in
// its path), the Google AJAX image search (ajax.googleapis.com/ajax/services/search/images, JSON) and the Yahoo
// image search (search.yahooapis.com/ImageSearchService/V1/imageSearch, XML). The searches find the <image>
// elements of data/images.xml whose description holds every word of the query.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace WebServices
{
    public static class Images
    {
        /// <summary>An image URL: a blank PNG of the size its path names</summary>
        [Serves("*")]
        public static Answer Picture(Request r)
        {
            // Any host is answered for a path with an image extension, and the body is always a
            // blank PNG, even for a .jpg or .gif path, unlike a real image server, which returns
            // the file's own pixels in its own format.
            if (!Regex.IsMatch(r.Path, @"\.(jpe?g|png|gif|bmp)$", RegexOptions.IgnoreCase))
                return null;
            Size size = SizeOf(r.Path);
            using (var bitmap = new Bitmap(size.Width, size.Height))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return new Answer { Body = stream.ToArray(), ContentType = "image/png" };
            }
        }

        [Serves("ajax.googleapis.com")]
        public static Answer Google(Request r)
        {
            if (r.Path != "/ajax/services/search/images")
                return null;
            List<XElement> found = Search(r.Query["q"]);
            int start = int.Parse(r.Query["start"] ?? "0");
            int count = r.Query["rsz"] == "large" ? 8 : 4;
            var results = found.Skip(start).Take(count).Select(i => new XElement("item", new XAttribute("type", "object"),
                new XElement("GsearchResultClass", "GimageSearch"),
                new XElement("width", SizeOf((string)i.Attribute("url")).Width),
                new XElement("height", SizeOf((string)i.Attribute("url")).Height),
                new XElement("unescapedUrl", (string)i.Attribute("url")),
                new XElement("url", Uri.EscapeUriString((string)i.Attribute("url"))),
                new XElement("visibleUrl", new Uri((string)i.Attribute("page")).Host),
                new XElement("originalContextUrl", (string)i.Attribute("page")),
                new XElement("titleNoFormatting", (string)i.Attribute("description")),
                new XElement("contentNoFormatting", (string)i.Attribute("description")),
                new XElement("tbUrl", (string)i.Attribute("thumbnail")),
                new XElement("tbWidth", SizeOf((string)i.Attribute("thumbnail")).Width),
                new XElement("tbHeight", SizeOf((string)i.Attribute("thumbnail")).Height)));
            var json = new XElement("root", new XAttribute("type", "object"),
                new XElement("responseData", new XAttribute("type", "object"),
                    new XElement("results", new XAttribute("type", "array"), results),
                    new XElement("cursor", new XAttribute("type", "object"),
                        new XElement("estimatedResultCount", found.Count),
                        new XElement("currentPageIndex", new XAttribute("type", "number"), start / count))),
                new XElement("responseDetails", new XAttribute("type", "null")),
                new XElement("responseStatus", new XAttribute("type", "number"), 200));
            using (var stream = new MemoryStream())
            {
                using (var writer = JsonReaderWriterFactory.CreateJsonWriter(stream))
                    json.WriteTo(writer);
                return new Answer { Body = stream.ToArray(), ContentType = "text/javascript; charset=utf-8" };
            }
        }

        [Serves("search.yahooapis.com")]
        public static Answer Yahoo(Request r)
        {
            // No appid is checked in this stub, whereas the Yahoo image search service required
            // one on each request.
            if (r.Path != "/ImageSearchService/V1/imageSearch")
                return null;
            List<XElement> found = Search(r.Query["query"]);
            int start = Math.Max(1, int.Parse(r.Query["start"] ?? "1"));
            int count = Math.Min(50, int.Parse(r.Query["results"] ?? "10"));
            XNamespace ns = "urn:yahoo:srchmi";
            var results = found.Skip(start - 1).Take(count).Select(i => new XElement(ns + "Result",
                new XElement(ns + "Title", Path.GetFileName((string)i.Attribute("url"))),
                new XElement(ns + "Summary", (string)i.Attribute("description")),
                new XElement(ns + "Url", (string)i.Attribute("url")),
                new XElement(ns + "ClickUrl", (string)i.Attribute("url")),
                new XElement(ns + "RefererUrl", (string)i.Attribute("page")),
                new XElement(ns + "FileFormat", Path.GetExtension((string)i.Attribute("url")).Substring(1)),
                new XElement(ns + "Height", SizeOf((string)i.Attribute("url")).Height),
                new XElement(ns + "Width", SizeOf((string)i.Attribute("url")).Width),
                new XElement(ns + "Thumbnail",
                    new XElement(ns + "Url", (string)i.Attribute("thumbnail")),
                    new XElement(ns + "Height", SizeOf((string)i.Attribute("thumbnail")).Height),
                    new XElement(ns + "Width", SizeOf((string)i.Attribute("thumbnail")).Width)))).ToList();
            return Answer.Xml(new XElement(ns + "ResultSet",
                new XAttribute("totalResultsAvailable", found.Count),
                new XAttribute("totalResultsReturned", results.Count),
                new XAttribute("firstResultPosition", start), results));
        }

        /// <summary>The images whose description holds every word of the query</summary>
        private static List<XElement> Search(string query)
        {
            // Matches keep the order of data/images.xml, with no ranking by relevance as the real
            // image searches apply.
            var words = Words(query ?? "");
            return WebServer.Data.Elements("image")
                .Where(i => !words.Except(Words((string)i.Attribute("description")), StringComparer.OrdinalIgnoreCase).Any()).ToList();
        }

        private static IEnumerable<string> Words(string text)
        {
            return Regex.Matches(text, @"\w+").Cast<Match>().Select(m => m.Value);
        }

        /// <summary>The size a URL names: a path segment WxH, else a segment N or Ns (a square, as Last.fm's image URLs), else 100x100</summary>
        private static Size SizeOf(string url)
        {
            Match m = Regex.Match(url, @"/(\d+)x(\d+)/");
            if (!m.Success)
                m = Regex.Match(url, @"/(\d+)s?()/");
            if (!m.Success)
                return new Size(100, 100);
            int width = int.Parse(m.Groups[1].Value);
            return new Size(width, m.Groups[2].Value == string.Empty ? width : int.Parse(m.Groups[2].Value));
        }
    }
}
