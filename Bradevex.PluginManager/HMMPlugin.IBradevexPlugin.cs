/*
 * Declares the COM dispatch interface that describes one discovered plugin, and HMMPlugin's
 * implementation of it as plain read/write properties. IMDPluginFrameWork.loadAvailablePlugins
 * fills in the plugin's name, version, type, file path and capability flags as it probes each
 * assembly. Clients then read the Supports flags to decide which calls a plugin can take.
 * HMMPlugin holds only data: setting a flag here changes nothing in the plugin itself.
 */
using System;
using System.Runtime.InteropServices;

namespace RenbeZo
{

    /// <summary>
    /// IPlugin interface
    /// </summary>
    [Guid("110A370F-AF30-4267-A093-503313E597A2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface IBradevexPlugin
    {
        /// <summary>
        /// The DispId values are what late-bound COM clients call by, so changing or reusing one
        /// breaks existing callers.
        /// </summary>
        [DispId(1)] string PluginName { get; set; }
        [DispId(2)] string PluginVersion { get; set; }
        [DispId(3)] bool SupportsConfig { get; set; }
        [DispId(4)] string Filename { get; set; }
        [DispId(5)] bool SupportsMultiDownloadArtist { get; set; }
        [DispId(6)] bool SupportsMultiDownloadAlbum { get; set; }
        [DispId(7)] bool SupportsTrackInfoEx { get; set; }
        [DispId(8)] bool SupportsLyricsEx { get; set; }
        [DispId(9)] bool SupportsArtistInfoEx { get; set; }
        [DispId(10)] bool SupportsAudioCDEx { get; set; }
        [DispId(11)] bool SupportsAlbumReview { get; set; }
        [DispId(12)] bool SupportsAudioCD { get; set; }
        [DispId(13)] int InternalPluginType { get; set; }
        [DispId(14)] bool SupportsArtistInfoByMBID { get; set; }
        [DispId(15)] bool SupportsAlbumInfoByMBID { get; set; }
        [DispId(16)] bool SupportsLabelInfoEx { get; set; }
        [DispId(17)] bool SupportsMultiDownloadLabel { get; set; }
    }


    partial class HMMPlugin : IBradevexPlugin
    {
        public string PluginName { get; set; }
        public string PluginVersion { get; set; }
        public bool SupportsConfig { get; set; }
        /// <summary>
        /// Lowercase backing property that the framework writes and reads directly; Filename below
        /// exposes the same value over COM.
        /// </summary>
        public string filename { get; set; }
        public string Filename { get { return filename; } set { filename = value; } }
        public bool SupportsMultiDownloadArtist { get; set; }
        public bool SupportsMultiDownloadAlbum { get; set; }
        public bool SupportsTrackInfoEx { get; set; }
        public bool SupportsLyricsEx { get; set; }
        public bool SupportsArtistInfoEx { get; set; }
        public bool SupportsAudioCDEx { get; set; }
        public bool SupportsAlbumReview { get; set; }
        public bool SupportsAudioCD { get; set; }
        /// <summary>
        /// Holds the plugin's own InternalPluginType result cast to int, copied once at load time.
        /// </summary>
        public int InternalPluginType { get; set; }
        public bool SupportsArtistInfoByMBID { get; set; }
        public bool SupportsAlbumInfoByMBID { get; set; }
        public bool SupportsLabelInfoEx { get; set; }
        public bool SupportsMultiDownloadLabel { get; set; }
    }
}
