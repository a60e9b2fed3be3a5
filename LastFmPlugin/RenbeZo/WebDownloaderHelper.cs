/*
 * Downloads a URL's response body as a UTF-8 string, reading it in 8192-byte blocks with a
 * 4-second request timeout.
 */
using System.IO;
using System.Net;
using System.Text;

namespace RenbeZo
{
    public static class WebDownloaderHelper
    {
        public static string DownloadDataFromURL(string url)
        {
            StringBuilder sb = new StringBuilder();
            byte[] buf = new byte[8192];
            // The char buffer is sized for the most characters 8192 bytes can decode to, so one
            // block never overflows it.
            char[] chars = new char[Encoding.UTF8.GetMaxCharCount(buf.Length)];
            // One Decoder is kept across reads, so a multi-byte UTF-8 character split between two
            // blocks still decodes correctly.
            Decoder decoder = Encoding.UTF8.GetDecoder();

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            // Timeout is in milliseconds; a timeout throws from GetResponse, and the exception is
            // not caught here.
            request.Timeout = 4000;
            using HttpWebResponse response = (HttpWebResponse)request.GetResponse();  
            Stream resstream = response.GetResponseStream();  
            string str = null;  
            int count = 0;  

            do  
            {  
                // Read returns 0 only at end of stream, which ends the loop.
                count = resstream.Read(buf, 0, buf.Length);  
                if (count != 0)  
                {  
                    str = new string(chars, 0, decoder.GetChars(buf, 0, count, chars, 0));  
                    sb.Append(str);  
                }  
            }  
            while (count > 0);

            return sb.ToString();
        }
    }
}
