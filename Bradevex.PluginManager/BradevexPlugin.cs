/*
 * Describes one loaded plugin to COM clients: its name, version, file, type and the features it
 * supports. BradevexPluginManager.GetPlugin builds a new instance on every call by copying each
 * value from the plugin at that index. Setting properties on the returned object therefore changes
 * only this copy and not the loaded plugin. Because no class interface is generated, COM clients
 * reach these members only through IBradevexPlugin.
 */
using System;
using System.Runtime.InteropServices;

namespace RenbeZo
{
	/// <summary>
	/// Wrapper for COM access of HMMPlugin type
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("E2AE97E2-2900-4ea6-BF29-D94C4930425C")]
	[ProgId("Bradevex.Plugin")]
	[ComVisible(true)]
	public class BradevexPlugin : IBradevexPlugin
	{
		#region IBradevexPlugin Members

		/// <summary>
		/// Backing fields, one per property. Each stays at its default (null, false or 0) until
		/// GetPlugin copies in the plugin's value.
		/// </summary>
		private string pluginName;
		private string pluginVersion;
		private bool supportsConfig;
		private string filename;
		private bool supportsMultiDownloadArtist;
		private bool supportsMultiDownloadAlbum;
		private bool supportsTrackInfoEx;
		private bool supportsLyricsEx;
		private bool supportsArtistInfoEx;
		private bool supportsAudioCDEx;
		private bool supportsAlbumReview;
		private bool supportsAudioCD;
		/// <summary>
		/// Integer taken unchanged from the plugin; nothing in this class interprets it.
		/// </summary>
		private int internalPluginType;
		private bool supportsArtistInfoByMBID;
		private bool supportsAlbumInfoByMBID;
		private bool supportsLabelInfoEx;
		private bool supportsMultiDownloadLabel;

		#region IBradevexPlugin Members

		public string PluginName
		{
			get { return this.pluginName; }
			set { this.pluginName = value; }
		}

		public string PluginVersion
		{
			get { return this.pluginVersion; }
			set { this.pluginVersion = value; }
		}

		/// <summary>
		/// These flags describe the plugin but nothing here enforces them: the manager's
		/// pass-through methods hand the index straight to the plugin list without reading them.
		/// </summary>
		public bool SupportsConfig
		{
			get { return this.supportsConfig; }
			set { this.supportsConfig = value; }
		}

		public bool SupportsMultiDownloadArtist
		{
			get { return this.supportsMultiDownloadArtist; }
			set { this.supportsMultiDownloadArtist = value; }
		}

		public bool SupportsMultiDownloadAlbum
		{
			get { return this.supportsMultiDownloadAlbum; }
			set { this.supportsMultiDownloadAlbum = value; }
		}

		/// <summary>
		/// Filled from the plugin's lower-case filename member, unlike the other values, which come
		/// from properties.
		/// </summary>
		public string Filename
		{
			get { return this.filename; }
			set { this.filename = value; }
		}

		public bool SupportsTrackInfoEx
		{
			get { return this.supportsTrackInfoEx; }
			set { this.supportsTrackInfoEx = value; }
		}

		public bool SupportsLyricsEx
		{
			get { return this.supportsLyricsEx; }
			set { this.supportsLyricsEx = value; }
		}

		public bool SupportsArtistInfoEx
		{
			get { return this.supportsArtistInfoEx; }
			set { this.supportsArtistInfoEx = value; }
		}

		public bool SupportsAudioCDEx
		{
			get { return this.supportsAudioCDEx; }
			set { this.supportsAudioCDEx = value; }
		}

		public bool SupportsAlbumReview
		{
			get { return this.supportsAlbumReview; }
			set { this.supportsAlbumReview = value; }
		}

		public bool SupportsAudioCD
		{
			get { return this.supportsAudioCD; }
			set { this.supportsAudioCD = value; }
		}

		public int InternalPluginType
		{
			get { return this.internalPluginType; }
			set { this.internalPluginType = value; }
		}

		/// <summary>
		/// These flags correspond to the manager's GetArtistResultByMBID and GetAlbumResultByMBID
		/// calls.
		/// </summary>
		public bool SupportsArtistInfoByMBID
		{
			get { return this.supportsArtistInfoByMBID; }
			set { this.supportsArtistInfoByMBID = value; }
		}

		public bool SupportsAlbumInfoByMBID
		{
			get { return this.supportsAlbumInfoByMBID; }
			set { this.supportsAlbumInfoByMBID = value; }
		}

		public bool SupportsLabelInfoEx
		{
			get { return this.supportsLabelInfoEx; }
			set { this.supportsLabelInfoEx = value; }
		}

		public bool SupportsMultiDownloadLabel
		{
			get { return this.supportsMultiDownloadLabel; }
			set { this.supportsMultiDownloadLabel = value; }
		}

		#endregion

		#endregion
	}
}
