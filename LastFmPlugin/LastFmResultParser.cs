/*
 * Fills the artist part of a plugin result from an artist.getinfo XML document. It sets the name,
 * downloads the largest available image into the system temp folder, and stores the biography as
 * CDATA. A second request to artist.getsimilar adds strongly matching artists as relations. Both
 * requests and all element lookups run without error handling, so failures reach the caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Linq;

using Lornevik.APIs.APIBase;
using Lornevik.APIs.APIBase.Audio.Relations;
using Lornevik.BrilaLix.ResultTypes;
using Lornevik.Utils;

namespace LastFmPlugin
{
    public class LastFmResultParser
    {
        public static void GetArtistInfoFromXDoc(XDocument xdoc, BradevexPluginResult res)
        {
            res.Artist.IsEmpty = false;
            res.Artist.Name = xdoc.Element("lfm").Element("artist").Element("name").Value;

            var thumbsLinq = from images in xdoc.Element("lfm").Element("artist").Elements("image")
                             select new { size = images.Attribute("size").Value, url = images.Value };

            string largeUrl = string.Empty;
            string mediumUrl = string.Empty;
            string smallUrl = string.Empty;
            string extraLargeUrl = string.Empty;
            string megaUrl = string.Empty;

            // If a size appears more than once, the last image element with that size wins.
            foreach (var thumb in thumbsLinq) {
                if (thumb.size == "mega") megaUrl = thumb.url;
                else if (thumb.size == "extralarge") extraLargeUrl = thumb.url;
                else if (thumb.size == "large") largeUrl = thumb.url;
                else if (thumb.size == "medium") mediumUrl = thumb.url;
                else if (thumb.size == "small") smallUrl = thumb.url;
            }

            // Same preference order as image searches: mega, extralarge, large, medium, then
            // small.
            string urlToUse = string.Empty;
            if (megaUrl != string.Empty) urlToUse = megaUrl;
            else if (extraLargeUrl != string.Empty) urlToUse = extraLargeUrl;
            else if (largeUrl != string.Empty) urlToUse = largeUrl;
            else if (mediumUrl != string.Empty) urlToUse = mediumUrl;
            else if (smallUrl != string.Empty) urlToUse = smallUrl;

            // Unlike the image searches, the picture goes to the system temp folder, not the
            // plugin's picture temp path.
            string tmppath = Path.GetTempPath() + Path.GetFileName(urlToUse);

            if (WebUtils.GetImageFromURL(urlToUse, ref tmppath)) {
                res.Artist.PictureFile = tmppath;
            }

            // CDATA keeps markup in the biography text from being parsed as part of the result
            // XML.
            CDATA artBio = new CDATA(xdoc.Element("lfm").Element("artist").Element("bio").Element("content").Value);
            res.Artist.Biography = artBio;

            // The similar-artist query uses the artist name just read from the first reply, not
            // its MBID.
            string lfmurlsimilar = string.Format("http://ws.audioscrobbler.com/2.0/?method=artist.getsimilar&artist={0}&api_key={1}",
                HttpUtility.UrlEncode(res.Artist.Name), "YOUR_LASTFM_API_KEY");
        
            xdoc = XDocument.Load(lfmurlsimilar);

            // Match is not locale dependant
            System.Globalization.NumberFormatInfo ni = new System.Globalization.NumberFormatInfo();
            // A fixed "." separator makes "0.75" parse the same under any system locale.
            ni.NumberDecimalSeparator = ".";
            
            // Filter out the match percentage <= 60%          
            var artistsLinq = from artists in xdoc.Descendants("artist")
                              where float.Parse(artists.Element("match").Value, ni) > 0.6
                              select new { name = artists.Element("name").Value, 
                                           match = artists.Element("match").Value,
                                           images = from images in artists.Elements("image")
                                                    select new { size = images.Attribute("size").Value,
                                                                 url = images.Value }};

            foreach (var artist in artistsLinq) {
                // Each relation gets the fixed value 1; the match score only decides whether the
                // artist is included.
                RelationItem ri = new RelationItem(artist.name, 1);
                res.Artist.RelationList.Add(ri);
            }
        }
    }
}
