// STAND-IN: stands in for the Yahoo API library Com.WickedByte.YahooAPI (not served), with only the members that
// the Yahoo plug-in (017) calls: YahooImageRequest sends the Yahoo image search request
// (search.yahooapis.com/ImageSearchService/V1/imageSearch) and parses its XML answer into YahooImages.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Web;
using System.Xml.Linq;

namespace Com.WickedByte.YahooAPI
{
    /// <summary>
    /// Builds the image-search URL from the request's properties, turning each enum value into its
    /// query text by its position, then reads the answer's Result elements in the urn:yahoo:srchmi
    /// namespace into YahooImage objects. Each image downloads its thumbnail on the first
    /// GetThumbnailImage call and keeps it for later calls.
    /// </summary>
    public enum YahooSearchType
    {
        All
    }

    public enum Coloration
    {
        AllColors
    }

    public class YahooImageRequest
    {
        private const string SearchUrl = "http://search.yahooapis.com/ImageSearchService/V1/imageSearch";
        private static readonly XNamespace Ns = "urn:yahoo:srchmi";

        // the request's values of the enums, in the enums' order
        private static readonly string[] SearchTypes = { "all" };
        private static readonly string[] Colorations = { "any" };

        public string ApplicationId { get; set; }
        public int Start { get; set; }
        public int ResultCount { get; set; }
        public bool IsAdultOk { get; set; }
        public string Query { get; set; }
        public YahooSearchType SearchType { get; set; }
        public Coloration Coloration { get; set; }

        public YahooImageResponse GetResponse()
        {
            string url = string.Format("{0}?appid={1}&query={2}&type={3}&results={4}&start={5}&adult_ok={6}&coloration={7}",
                SearchUrl, HttpUtility.UrlEncode(ApplicationId), HttpUtility.UrlEncode(Query), SearchTypes[(int)SearchType],
                ResultCount, Start, IsAdultOk ? 1 : 0, Colorations[(int)Coloration]);
            XDocument answer;
            using (WebResponse response = WebRequest.Create(url).GetResponse())
            {
                answer = XDocument.Load(response.GetResponseStream());
            }
            var result = new YahooImageResponse();
            result.Images = answer.Root.Elements(Ns + "Result").Select(r => new YahooImage
            {
                Url = (string)r.Element(Ns + "Url"),
                ClickUrl = (string)r.Element(Ns + "ClickUrl"),
                Summary = (string)r.Element(Ns + "Summary"),
                Width = (string)r.Element(Ns + "Width"),
                Height = (string)r.Element(Ns + "Height"),
                Thumbnail = new YahooThumbnail { Url = (string)r.Element(Ns + "Thumbnail").Element(Ns + "Url") }
            }).ToList();
            return result;
        }
    }

    public class YahooImageResponse
    {
        public List<YahooImage> Images { get; set; }
    }

    public class YahooThumbnail
    {
        public string Url { get; set; }
    }

    public class YahooImage
    {
        private Image thumbnailImage;

        public string Url { get; set; }
        public string ClickUrl { get; set; }
        public string Summary { get; set; }
        public string Width { get; set; }
        public string Height { get; set; }
        public YahooThumbnail Thumbnail { get; set; }

        /// <summary>Downloads the thumbnail picture, once</summary>
        public Image GetThumbnailImage()
        {
            if (thumbnailImage == null)
            {
                using (WebResponse response = WebRequest.Create(Thumbnail.Url).GetResponse())
                {
                    thumbnailImage = Image.FromStream(response.GetResponseStream());
                }
            }
            return thumbnailImage;
        }
    }
}
