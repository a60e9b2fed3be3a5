/*
 * Downloads data over the web with WebClient and WebRequest. WebDownload is a WebClient whose
 * requests get a configurable timeout; the Ex helpers use it, while the plain helpers use a stock
 * WebClient. The text helpers read the whole response into a string. The image helpers buffer the
 * response in memory, decode it with System.Drawing, and then either save it to a file or return
 * the Image. The saving overloads turn download and decode errors into false, and the returning
 * overload rethrows them as WebException.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Drawing;

namespace Lornevik.Utils
{
    /// <summary>
    /// A WebClient that sets its Timeout, in milliseconds, on every request it creates.
    /// </summary>
    public class WebDownload : WebClient
    {
        /// <summary>
        /// Read each time a request is created, so a change affects only later requests.
        /// </summary>
        private int _timeout;
        
        public int Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        /// <summary>
        /// Defaults to 60000 ms, that is 60 seconds.
        /// </summary>
        public WebDownload() : this(60000) 
        {
        }

        public WebDownload(int timeout) 
        {
            this._timeout = timeout;
        }

        /// <summary>
        /// WebClient calls this to build each request, and setting Timeout here is what makes the
        /// value take effect.
        /// </summary>
        protected override WebRequest GetWebRequest(Uri address)
        {
            var result = base.GetWebRequest(address);
            result.Timeout = this._timeout;
            return result;
        }
    }

    public class WebUtils
    {
        /// <summary>
        /// Returns the open response stream; the caller owns it and must dispose it.
        /// </summary>
        public static Stream GetStreamFromUrlEx(string url)
        {
            var wc = new WebDownload();
            return wc.OpenRead(url);
        }

        /// <summary>
        /// Reads the whole body as text; disposing the reader also closes the response stream.
        /// </summary>
        public static string GetHtmlEx(string url)
        {
            using (var sr = new StreamReader(GetStreamFromUrlEx(url)))
            {
                return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// Works like GetStreamFromUrlEx but with a plain WebClient, so the timeout of WebDownload
        /// does not apply.
        /// </summary>
        public static Stream GetStreamFromUrl(string url)
        {
            WebClient wc = new WebClient();
            return wc.OpenRead(url);
        }

        public static string GetHtml(string url)
        {
            using (var sr = new StreamReader(GetStreamFromUrl(url)))
            {
                return sr.ReadToEnd();
            }
        }

        #region Image Helpers
        /// <summary>
        /// Downloads an image and saves it to resultingFilename. Returns false for an empty url, a
        /// network error, or data that is not an image. The extension is replaced to match the
        /// detected format and written back through ref, so the caller learns the real path.
        /// </summary>
        public static bool GetImageFromURL(string url, ref string resultingFilename)
        {
            // A null url passes this check, but WebRequest.Create then throws
            // ArgumentNullException, which is an ArgumentException, so the result is still false.
            if (url == string.Empty)
                return false;

            try
            {
                WebRequest webRequest = WebRequest.Create(url);
                Image img;
                using (WebResponse webResponse = webRequest.GetResponse())
                {
                    // Buffering into memory lets the Image outlive the response, which closes when
                    // the using block ends, since Image.FromStream needs its stream to stay
                    // readable.
                    MemoryStream imageStream = new MemoryStream();
                    webResponse.GetResponseStream().CopyTo(imageStream);
                    // Throws ArgumentException when the bytes cannot be decoded as an image, which
                    // the outer catch turns into false.
                    img = Image.FromStream(imageStream);
                }

                try
                {
                    // Example: "cover.tmp" holding JPEG data becomes "cover.jpg"; formats other
                    // than these four keep the given name.
                    if (img.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.Bmp.Guid)
                    {
                        resultingFilename = Path.ChangeExtension(resultingFilename, ".bmp");
                    }
                    else if (img.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.Gif.Guid)
                    {
                        resultingFilename = Path.ChangeExtension(resultingFilename, ".gif");
                    }
                    else if (img.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.Jpeg.Guid)
                    {
                        resultingFilename = Path.ChangeExtension(resultingFilename, ".jpg");
                    }
                    else if (img.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.Png.Guid)
                    {
                        resultingFilename = Path.ChangeExtension(resultingFilename, ".png");
                    }

                    // Errors while saving propagate to the caller, except ArgumentException, which
                    // the outer catch turns into false.
                    img.Save(resultingFilename);
                    img.Dispose();
                }
                catch (Exception)
                {
                    throw;
                }
                return true;
            }
            catch (WebException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Like the ref overload, but the file name is kept as given and there is no empty-url
        /// check. It reports the image size, and both values are set to 0 on failure.
        /// </summary>
        public static bool GetImageFromURL(string url, string resultingFilename, out int Width, out int Height)
        {
            try
            {
                WebRequest webRequest = WebRequest.Create(url);
                Image img;
                using (WebResponse webResponse = webRequest.GetResponse())
                {
                    MemoryStream imageStream = new MemoryStream();
                    webResponse.GetResponseStream().CopyTo(imageStream);
                    img = Image.FromStream(imageStream);
                }
                // The size is read before Save and Dispose, while the image is still valid.
                Width = img.Width;
                Height = img.Height;

                img.Save(resultingFilename);
                img.Dispose();
                return true;
            }
            catch (WebException)
            {
                Width = 0;
                Height = 0;

                return false;
            }
            catch (ArgumentException)
            {
                Width = 0;
                Height = 0;

                return false;
            }
        }

        /// <summary>
        /// Returns the decoded Image, which the caller owns and must dispose; the memory stream
        /// behind it stays alive with it.
        /// </summary>
        public static Image GetImageFromURL(string url)
        {
            try
            {
                WebRequest webRequest = WebRequest.Create(url);
                using (WebResponse webResponse = webRequest.GetResponse())
                {
                    MemoryStream imageStream = new MemoryStream();
                    webResponse.GetResponseStream().CopyTo(imageStream);
                    return Image.FromStream(imageStream);
                }
            }
            catch (WebException webEx)
            {
                // Both kinds of failure are rethrown as WebException, with the url in the message
                // and the original exception as the inner one.
                throw new WebException(string.Format("Failed to download the image at '{0}'", url), webEx);
            }
            catch (ArgumentException argEx)
            {
                throw new WebException(string.Format("Failed to retrieve the image at '{0}'", url), argEx);
            }
        }
        #endregion
    }
}
