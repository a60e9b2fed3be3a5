using System.IO;
using System.Net;

namespace Lornevik.APIs.Discogs
{
    /// <summary>
    /// Requests to the Discogs hosts, which answer only requests that name their client
    /// </summary>
    public class DiscogsWebRequest
    {
        public const string UserAgent = "HeliumMusicManager/11.0 +http://www.helium-music-manager.com";

        public HttpWebRequest Create(string url)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.UserAgent = UserAgent;
            return request;
        }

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
