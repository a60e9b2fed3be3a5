/*
 * Plugs the image search into the host as a web-image plug-in: GetPicture saves one URL into the
 * temp picture folder, and the album, artist and label entry points build a search expression and
 * share MultiDownload, which fetches one page of results and reports each downloaded thumbnail
 * through the callback.
 */
using Lornevik.BrilaLix;
using Lornevik.BrilaLix.BaseTypes;
using Lornevik.BrilaLix.Helpers;
using Lornevik.BrilaLix.Interfaces;
using Lornevik.Utils;
using System.IO;
using System;

namespace GoogleImagePlugin
{
    public class HeliumMusicManagerPlugin : IBradevexPluginInterface, IBradevexMultiDownloadAlbum, IBradevexMultiDownloadArtist, IBradevexMultiDownloadLabel
	{
        
        public string PluginName()
        {
            return "GoogleImage Plug-in";
        }
        public string PluginVersion()
        {
            return "1.5.0.0";
        }
        public BradevexPluginType InternalPluginType()
        {
            return BradevexPluginType.WebImage;
        }
        public string GetPicture(string url)
        {
            var destinationFile = PluginHelper.GetPictureTempPath() + Path.GetFileName(url);
            // destinationFile is passed by ref, so the returned path is whatever the helper leaves
            // in it; a failed download returns an empty string.
            if (WebUtils.GetImageFromURL(url, ref destinationFile))
                return destinationFile;
            return string.Empty;
        }

        private void MultiDownload(int page, string searchexpr, IBradevexPluginCallback callback)
        {
            GoogleImageSearch search = new GoogleImageSearch();
            search.AllWords.Add(searchexpr);
            // Page 2 becomes start offset 16, so its results get ranks 17 to 24.
            search.grabData(page * GoogleImageSearch.ITEM_PER_PG);

            BradevexImageMatchInfo matchInfo = new BradevexImageMatchInfo();

	        foreach (GoogleImage image in search.resultList)
	        {
		        string url = image.ThumbnailURL;
		        // A new GUID names each thumbnail file, whatever the thumbnail URL looks like.
		        string guid = Guid.NewGuid().ToString();
		        string destinationFile = PluginHelper.GetPictureTempPath() + System.IO.Path.GetFileName(guid) + ".jpg";
		        // Results whose thumbnail fails to download are skipped without notifying the
		        // client.
		        if (WebUtils.GetImageFromURL(url, ref destinationFile))
		        {
	                matchInfo.ThumbnailFile = destinationFile;

			        matchInfo.FullSizeURL = image.Url.ToString();
			        matchInfo.SourceURL = image.Url.ToString();
			        matchInfo.Description = image.Description;
			        matchInfo.Width = image.Width;
			        matchInfo.Height = image.Height;
			        matchInfo.ImageType = (byte) (BradevexPictureType.Front);
			        matchInfo.Source = "Google";

			        // A false reply from the client stops the loop, so no further thumbnails are
			        // downloaded.
			        if (!callback.NotifyClient(matchInfo))
			        {
				        break;
			        }
		        }
	        }
        }

		public void MultiDownloadAlbum(int page, string artist, string album, IBradevexPluginCallback callback)
        {
            MultiDownload(page, artist + " " + album, callback);
        }

        public void MultiDownloadArtist(int page, string artist, IBradevexPluginCallback callback)
        {
            MultiDownload(page, artist, callback);
        }

        public void MultiDownloadLabel(int page, string label, IBradevexPluginCallback callback)
        {
            MultiDownload(page, label, callback);
        }
	}
}
