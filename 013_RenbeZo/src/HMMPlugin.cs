using System.Runtime.InteropServices;

using Lornevik.APIs.Discogs;
using RenbeZo;
using Lornevik.BrilaLix.Interfaces;

namespace RenbeZo
{
	/// <summary>    
	/// Wrapper for IMDPlugins
	/// </summary>
	[ComVisible(false)]
	public class HMMPlugin 
	{
		public string PluginName;
		public string PluginVersion;
		public bool SupportsConfig;
		public bool SupportsAudioCD;
		public bool SupportsMultiDownloadArtist;
		public bool SupportsMultiDownloadAlbum;
		public string filename;
		public bool SupportsTrackInfoEx;
		public bool SupportsLyricsEx;
		public bool SupportsArtistInfoEx;
		public bool SupportsAudioCDEx;
		public bool SupportsAlbumReview;
		public int InternalPluginType;
		public bool SupportsArtistInfoByMBID;
		public bool SupportsAlbumInfoByMBID;
		public bool SupportsLabelInfoEx;
		public bool SupportsMultiDownloadLabel;
	}
}
