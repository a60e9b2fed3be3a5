/*
 * Builds HttpWebRequests that carry the program's user agent, used by the Discogs client for its
 * calls, and saves a picture from a URL into a file.
 */
using System.IO;
using System.Net;
using Lornevik.APIs.APIBase.Net;

namespace Lornevik.APIs.Discogs
{
    /// <summary>
    /// Requests to the Discogs hosts, which answer only requests that name their client
    /// </summary>
    public class DiscogsWebRequest
    {
        public HttpWebRequest Create(string url)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.UserAgent = WebHelper.UserAgent;
            return request;
        }

        /// <summary>
        /// Only a WebException gives false; other exceptions, such as from File.Create, reach the
        /// caller, and filePath is never reassigned despite ref.
        /// </summary>
        public bool DownloadPicture(string url, ref string filePath)
        {
            try
            {
                using (WebResponse response = Create(url).GetResponse())
                using (Stream source = response.GetResponseStream())
                using (Stream target = File.Create(filePath))
                {
                    source.CopyTo(target);
                }
                return true;
            }
            catch (WebException)
            {
                return false;
            }
        }
    }
}
