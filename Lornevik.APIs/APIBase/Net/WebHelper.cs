using System.IO;
using System.Net;
using System.Text;

namespace Lornevik.APIs.APIBase.Net
{
    /// <summary>
    /// The HTTP GET that the web API clients share: it names the client, as the services ask,
    /// and gives the body of any answer the service sends, error answers included
    /// </summary>
    public static class WebHelper
    {
        public const string UserAgent = "HeliumMusicManager/11.0 ( http://www.helium-music-manager.com )";

        public static string DownloadString(string url)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.UserAgent = UserAgent;
            return ReadAnswer(request);
        }

        public static string ReadAnswer(HttpWebRequest request)
        {
            WebResponse response;
            try
            {
                response = request.GetResponse();
            }
            catch (WebException ex)
            {
                if (ex.Response == null)
                    throw;
                response = ex.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
