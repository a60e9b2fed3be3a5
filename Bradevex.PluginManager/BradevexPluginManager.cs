using System;
using System.Linq;
using System.Runtime.InteropServices;
using Lornevik.APIs.Discogs;
using Lornevik.Utils;
using System.IO;
using System.Xml.Serialization;
using RenbeZo;
using Lornevik.BrilaLix.Interfaces;
using Lornevik.BrilaLix;

namespace RenbeZo
{
	/// <summary>
	/// This is the COM entry point, and ClassInterfaceType.None exposes only IBradevexPluginManager
	/// to clients. Every index argument is a position in the list built by Initialize, so
	/// Initialize must run first. An out-of-range index throws from that list.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("Bradevex.PluginManager")]
	[Guid("7207EC30-BC8F-4cb9-933E-E5A27CDF2148")]
	public class BradevexPluginManager : IBradevexPluginManager
	{
		/// <summary>
		/// This holds only metadata for each plugin; every call loads the plugin's type afresh.
		/// </summary>
		private IMDPluginFrameWork pluginList;
		
		public BradevexPluginManager()
		{
			pluginList = new IMDPluginFrameWork();
		}

		#region IBradevexPluginManager Members

		/// <summary>
		/// Returns the number of plugins that were found
		/// in the plugin path.
		/// </summary>
		/// <returns></returns>
		public int PluginCount()
		{
			return pluginList.Count();
		}

		/// <summary>
		/// Returns an IBradevexPlugin interface for the supplied index
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public IBradevexPlugin GetPlugin(int index)
		{
			// The cached fields are copied into a new object, so changes made by the COM caller
			// never reach the cache. A new capability flag must be copied here as well as probed
			// in the loader.
			HMMPlugin hpi = pluginList.getPlugin(index);
			BradevexPlugin ip = new BradevexPlugin();
			ip.Filename = hpi.filename;
			ip.PluginName = hpi.PluginName;
			ip.PluginVersion = hpi.PluginVersion;
			ip.SupportsConfig = hpi.SupportsConfig;
			ip.SupportsMultiDownloadArtist = hpi.SupportsMultiDownloadArtist;
			ip.SupportsMultiDownloadAlbum = hpi.SupportsMultiDownloadAlbum;
			ip.SupportsTrackInfoEx = hpi.SupportsTrackInfoEx;
			ip.SupportsLyricsEx = hpi.SupportsLyricsEx;
			ip.SupportsArtistInfoEx = hpi.SupportsArtistInfoEx;
			ip.SupportsAudioCDEx = hpi.SupportsAudioCDEx;
			ip.SupportsAlbumReview = hpi.SupportsAlbumReview;
			ip.SupportsAudioCD = hpi.SupportsAudioCD;
			ip.InternalPluginType = hpi.InternalPluginType;
			ip.SupportsArtistInfoByMBID = hpi.SupportsArtistInfoByMBID;
			ip.SupportsAlbumInfoByMBID = hpi.SupportsAlbumInfoByMBID;
			ip.SupportsLabelInfoEx = hpi.SupportsLabelInfoEx;
			ip.SupportsMultiDownloadLabel = hpi.SupportsMultiDownloadLabel;

			return ip;
		}

		/// <summary>
		/// Loads and initializes all plugins found in the supplied path
		/// </summary>
		/// <param name="PluginPath"></param>
		public void Initialize(string PluginPath)
		{
			// Entries are appended and never cleared, so calling this twice lists the same plugins
			// twice.
			pluginList.loadAvailablePlugins(PluginPath);
		}

		/// <summary>
		/// Shows the plugin's config dialog
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public int ConfigurePlugin(int index)
		{
			// Returns the plugin's own result, or 1 when no instance could be created.
			return pluginList.ConfigurePlugin(index);
		}

		/// <summary>
		/// See RenbeZo.IMDPluginFramework for details.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="page"></param>
		/// <param name="artist"></param>
		/// <param name="comCallback"></param>
		public void MultiDownloadArtist(int index, int page, string artist,
			IBradevexPluginCOMCallback comCallback)
		{
			pluginList.multiDownloadArtist(index, page, artist, comCallback);
		}

		/// <summary>
		/// See RenbeZo.IMDPluginFramework for details.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="page"></param>
		/// <param name="artist"></param>
		/// <param name="album"></param>
		/// <param name="comCallback"></param>
		public void MultiDownloadAlbum(int index, int page,
			string artist, string album, IBradevexPluginCOMCallback comCallback)
		{
			pluginList.multiDownloadAlbum(index, page, artist, album,
				comCallback);
		}

		/// <summary>
		/// See RenbeZo.IMDPluginFramework for details.
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		public string DownloadPicture(string url)
		{
			string fName = System.IO.Path.GetFileName(url);
			if (fName == string.Empty)
			{
				fName = Guid.NewGuid().ToString() +
					System.IO.Path.GetExtension(url);
			}

			string filePath = System.IO.Path.GetTempPath() + fName;

			// Discogs image hosts are downloaded through DiscogsWebRequest and all others through
			// WebUtils. filePath is passed by ref, so the returned path is whatever the downloader
			// leaves there; an empty string means the download failed.
			if (url.IndexOf("api-img.discogs.com/") != -1)
			{
				if (!(new DiscogsWebRequest()).DownloadPicture(url,
					ref filePath))
				{
					return string.Empty;
				}

				return filePath;
			}

			if (!WebUtils.GetImageFromURL(url,
				ref filePath))
			{
				return string.Empty;
			}

			return filePath;
		}

		/// <summary>
		/// See RenbeZo.IMDPluginFramework for details.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="title"></param>
		/// <param name="artist"></param>
		/// <param name="extraData"></param>
		/// <param name="page"></param>
		/// <returns></returns>
		public string GetTrackInformationSearch(int index,
			string title, string artist, string extraData,
			int page)
		{
			return pluginList.getTrackInformationSearch(index, title, artist,
				extraData, page);
		}

		/// <summary>
		/// See RenbeZo.IMDPluginFramework for details.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="itemID"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		public string GetTrackInformationResult(int index,
			string itemID, string data)
		{
			return pluginList.getTrackInformationResult(index, itemID,
				data);
		}

		/// <summary>
		/// See RenbeZo.IMDPluginFramework for details.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="title"></param>
		/// <param name="artist"></param>
		/// <param name="page"></param>
		/// <returns></returns>
		public string GetLyricsSearch(int index, string title, string artist,
			int page)
		{
			return pluginList.getLyricsSearch(index, title, artist,
				page);
		}

		/// <summary>
		/// See RenbeZo.IMDPluginFramework for details.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="itemID"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		public string GetLyricsResult(int index,
			string itemID, string data)
		{
			return pluginList.getLyricsResult(index, itemID, data);
		}

		/// <summary>
		/// See RenbeZo.IMDPluginFramework for details.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="artist"></param>
		/// <param name="page"></param>
		/// <returns></returns>
		public string GetArtistSearch(int index, string artist, int page)
		{
			return pluginList.getArtistSearch(index, artist, page);
		}

		/// <summary>
		/// See RenbeZo.IMDPluginFramework for details.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="itemID"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		public string GetArtistResult(int index, string itemID,
			string data)
		{
			return pluginList.getArtistResult(index, itemID, data);
		}

		/// <summary>
		/// See RenbeZo.IMDPluginFramework for details.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="cdDrive"></param>
		/// <param name="page"></param>
		/// <returns></returns>
		public string GetAudioCDSearch(int index, string cdDrive, int page)
		{
			return pluginList.getAudioCDSearch(index, cdDrive, page);
		}

		/// <summary>
		/// See RenbeZo.IMDPluginFramework for details.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="itemID"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		public string GetAudioCDResult(int index, string itemID, string data)
		{
			return pluginList.getAudioCDResult(index, itemID, data);
		}

		/// <summary>
		/// See RenbeZo.IMDPluginFramework for details.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="title"></param>
		/// <param name="artist"></param>
		/// <returns></returns>
		public string GetAlbumReview(int index, string title, string artist)
		{
			return pluginList.getAlbumReview(index, title, artist);
		}

		/// <summary>
		/// See RenbeZo.IMDPluginFramework for details.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="cdDrive"></param>
		/// <returns></returns>
		public string GetAudioCDInformation(int index, string cdDrive)
		{
			return pluginList.getAudioCDInfo(index, cdDrive);
		}

		/// <summary>
		/// See RenbeZo.IMDPluginFramework for details.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="MBID"></param>
		/// <param name="isPUID"></param>
		/// <returns></returns>
		public string GetArtistResultByMBID(int index, string MBID, bool isPUID)
		{
			return pluginList.getArtistResultByMBID(index, MBID, isPUID);
		}

		/// <summary>
		/// See RenbeZo.IMDPluginFramework for details.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="MBID"></param>
		/// <param name="albumName"></param>
		/// <param name="isPUID"></param>
		/// <param name="noDialogs"></param>
		/// <returns></returns>
		public string GetAlbumResultByMBID(int index, string MBID, 
			string albumName, bool isPUID, bool noDialogs)
		{
			return pluginList.getAlbumResultByMBID(index, MBID, albumName, isPUID,
				noDialogs);
		}

		/// <summary>
		/// See RenbeZo.IMDPluginFramework for details.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="url"></param>
		/// <returns></returns>
		public string GetPicture(int index, string url)
		{
			return pluginList.getPicture(index, url);
		}

		/// <summary>
		/// See RenbeZo.IMDPluginFramework for details.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="label"></param>
		/// <param name="page"></param>
		/// <returns></returns>
		public string GetLabelSearch(int index, string label, int page)
		{
			return pluginList.getLabelInfoSearch(index, label, page);
		}

		/// <summary>
		/// See RenbeZo.IMDPluginFramework for details.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="itemID"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		public string GetLabelResult(int index, string itemID, 
			string data)
		{
			return pluginList.getLabelInfoResult(index, itemID, data);
		}

		/// <summary>
		/// See RenbeZo.IMDPluginFramework for details.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="page"></param>
		/// <param name="label"></param>
		/// <param name="comCallback"></param>
		public void MultiDownloadLabel(int index, int page, 
			string label, IBradevexPluginCOMCallback comCallback)
		{
			pluginList.multiDownloadLabel(index, page, label, comCallback);
		}

		#endregion
	}

	/// <summary>
	/// Adapts the plugin-side callback to the COM callback by copying each image field into a COM
	/// object. With a null COM callback every notification returns false.
	/// </summary>
	internal class BradevexPluginCallback : IBradevexPluginCallback
	{
		private IBradevexPluginCOMCallback internalcomCallback;

		public BradevexPluginCallback(IBradevexPluginCOMCallback comCallback)
		{
			internalcomCallback = comCallback;
		}

		#region IBradevexPluginCallback Members

		public bool NotifyClient(BradevexImageMatchInfo imageMatch)
		{
			if (internalcomCallback != null)
			{
				// Only the fields listed here reach COM clients, so a new image field needs its
				// own copy.
				BradevexImageMatchInfoCOM comImageMatch =
					new BradevexImageMatchInfoCOM();
				comImageMatch.Description = imageMatch.Description;
				comImageMatch.FullSizeURL = imageMatch.FullSizeURL;
				comImageMatch.Height = imageMatch.Height;
				comImageMatch.ImageType = imageMatch.ImageType;
				comImageMatch.SourceURL = imageMatch.SourceURL;
				comImageMatch.ThumbnailFile = imageMatch.ThumbnailFile;
				comImageMatch.Width = imageMatch.Width;
				comImageMatch.Source = imageMatch.Source;

				return internalcomCallback.NotifyClient(comImageMatch);
			}

			return false;
		}

		#endregion
	}
}
