/*
 * Supplies picture search results from Yahoo image search to the host as a source plug-in. Album
 * and artist searches both build a query string and pass it to DownloadResults. DownloadResults
 * asks GetRequest for a request of up to 50 results for the given page, downloads each hit's
 * thumbnail to the temp folder and reports it to the callback. The callback's return value decides
 * whether the loop goes on. GetPicture separately fetches one image into the plug-in's picture
 * temp path.
 */
using System;
using Lornevik.BrilaLix;
using Lornevik.BrilaLix.Helpers;
using Lornevik.BrilaLix.BaseTypes;
using Lornevik.BrilaLix.Interfaces;
using Lornevik.Utils;
using Com.WickedByte.YahooAPI;

namespace YahooPlugin
{
    /// <summary>
    /// Yahoo Plugin.
    /// </summary>
    public class HeliumMusicManagerPlugin : IBradevexPluginInterface, IBradevexMultiDownloadAlbum, IBradevexMultiDownloadArtist
    {
        private const int MAX_YAHOO_RESULTS = 50;
        private const int MAX_YAHOO_INDEX = 1000;

        public string PluginName()
        {
            return "Yahoo Plug-in";
        }

        public string PluginVersion()
        {
            return "1.2.0.0";
        }

        public BradevexPluginType InternalPluginType()
        {
            return BradevexPluginType.Source;
        }

        public string GetPicture(string url)
        {
            // The local name is the URL's last path segment appended to the plug-in picture temp
            // path. It is passed by ref, and whatever value it holds afterwards is returned.
            string file = PluginHelper.GetPictureTempPath() + System.IO.Path.GetFileName(url);

            if (WebUtils.GetImageFromURL(url, ref file))
            {
                return file;
            }

            // An empty string tells the caller that the download failed.
            return string.Empty;
        }

        /// <summary>
        /// The page value goes straight into Start, and the result count is fixed at
        /// MAX_YAHOO_RESULTS.
        /// </summary>
        private YahooImageRequest GetRequest(string query, int page)
        {
            YahooImageRequest request = new YahooImageRequest();
            request.ApplicationId = "YOUR_APP_ID";
            request.Start = page;
            request.ResultCount = MAX_YAHOO_RESULTS;
            request.IsAdultOk = true;
            request.Query = query;
            request.SearchType = YahooSearchType.All;
            request.Coloration = Coloration.AllColors;
            return request;
        }

        private void DownloadResults(int page, string expression, IBradevexPluginCallback callback)
        {
            YahooImageRequest request = GetRequest(expression, page);
            YahooImageResponse response = request.GetResponse();
            BradevexImageMatchInfo info = new BradevexImageMatchInfo();
            
            // A null response or a null Images list ends the method without any callback.
            if (response != null && response.Images != null)
            {
                foreach (YahooImage image in response.Images)
                {
                    image.GetThumbnailImage();
                    
                    string remotePath = image.Thumbnail.Url;
                    // ".jpg" is appended, so a thumbnail URL ending in "abc" is saved as "abc.jpg"
                    // in the system temp folder, not in GetPicture's plug-in path.
                    string localPath = System.IO.Path.GetTempPath () + System.IO.Path.GetFileName (remotePath) + ".jpg";

                    // Images whose thumbnail download fails are skipped without being reported.
                    if (WebUtils.GetImageFromURL(remotePath, ref localPath))
                    {
                        info.ThumbnailFile = localPath;
                        info.FullSizeURL = image.Url;
                        info.SourceURL = image.ClickUrl;
                        info.Description = image.Summary;
                        
                        int width;
                        // Width and Height arrive as strings, and a value that does not parse
                        // becomes 0 instead of throwing.
                        if (int.TryParse(image.Width, out width))
                        {
                            info.Width = width;
                        }
                        else
                        {
                            info.Width = 0;
                        }

                        int height;
                        if (int.TryParse(image.Height, out height))
                        {
                            info.Height = height;
                        }
                        else
                        {
                            info.Height = 0;
                        }

                        // Every result is tagged as a front picture.
                        info.ImageType = (byte)BradevexPictureType.Front;
                        info.Source = "Yahoo";

                        // If NotifyClient returns false, the rest of the page is not processed.
                        if (!callback.NotifyClient(info))
                        {
                            return; //Stop
                        }
                    }//if
                }//foreach
            }//if
        }//DownloadResults

        #region IBradevexMultiDownloadAlbum Members

        public void MultiDownloadAlbum(int page, string artist, string album, IBradevexPluginCallback callback)
        {
            // Artist "A" and album "B" give the query "A - B".
            DownloadResults(page, String.Format("{0} - {1}", artist, album), callback);
        }

        #endregion

        #region IBradevexMultiDownloadArtist Members

        public void MultiDownloadArtist(int page, string artist, IBradevexPluginCallback callback)
        {
            // The artist name alone is the query.
            DownloadResults(page, artist, callback);
        }

        #endregion
    }//HeliumMusicManagerPlugin
}
