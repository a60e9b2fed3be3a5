/*
 * Builds an image-search URL with the title escaped and returns the raw response text from
 * WebUtils.GetHtml.
 */
using System;
using Lornevik.Utils;

namespace YahooPlugin
{
    public class YahooDownloader
    {
        public string getData(string title)
        {
            string url = String.Format("http://search.yahooapis.com/ImageSearchService/V1/imageSearch?appid=YOUR_APP_ID&query={0}", Uri.EscapeDataString(title));
            return WebUtils.GetHtml(url);

        }//getData
    }//YahooDownloader
}
