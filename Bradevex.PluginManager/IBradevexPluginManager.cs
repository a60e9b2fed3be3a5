/*
 * COM dispatch interface that late-bound clients use to reach the plugin manager. The per-plugin
 * methods mirror IMDPluginFrameWork's methods, each taking an index that picks a plugin by its
 * position in the loaded list. Lookups run in pairs: a Search call with a page number, then a
 * Result call with an itemID and data. The MultiDownload methods return nothing and report matches
 * through the callback instead.
 */
using System;
using System.Runtime.InteropServices;
using Lornevik.BrilaLix.Interfaces;

namespace RenbeZo
{
    [Guid("87CC34E5-86FB-492d-B0DC-B3B06DA0B57E")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IBradevexPluginManager
    {
        /// <summary>
        /// Upper bound for every index argument below: valid indices run from 0 to PluginCount() -
        /// 1.
        /// </summary>
        [DispId(1)]
        int PluginCount();
        [DispId(2)]
        IBradevexPlugin GetPlugin(int index);
        /// <summary>
        /// Takes the folder to scan; the index-based calls have nothing to select from before it
        /// runs.
        /// </summary>
        [DispId(3)]
        void Initialize(string PluginPath);
        [DispId(4)]
        int ConfigurePlugin(int index);
        /// <summary>
        /// Void on purpose: results arrive through comCallback's NotifyClient, one call per match.
        /// </summary>
        [DispId(5)]
        void MultiDownloadArtist(int index, int page, string artist, IBradevexPluginCOMCallback comCallback);
        [DispId(6)]
        void MultiDownloadAlbum(int index, int page, string artist, string album, IBradevexPluginCOMCallback comCallback);
        /// <summary>
        /// Takes a URL but no index, unlike GetPicture, so no particular plugin is chosen.
        /// </summary>
        [DispId(7)]
        string DownloadPicture(string url);
        [DispId(8)]
        string GetTrackInformationSearch(int index, string title, string artist, string extraData, int page);
        [DispId(9)]
        string GetTrackInformationResult(int index, string itemID, string data);
        [DispId(10)]
        string GetLyricsSearch(int index, string title, string artist, int page);
        [DispId(11)]
        string GetLyricsResult(int index, string itemID, string data);
        [DispId(12)]
        string GetArtistSearch(int index, string artist, int page);
        [DispId(13)]
        string GetArtistResult(int index, string itemID, string data);
        [DispId(14)]
        string GetAudioCDSearch(int index, string cdDrive, int page);
        [DispId(15)]
        string GetAudioCDResult(int index, string itemID, string data);
        [DispId(16)]
        string GetAlbumReview(int index, string title, string artist);
        [DispId(17)]
        string GetAudioCDInformation(int index, string cdDrive);
        [DispId(18)]
        string GetArtistResultByMBID(int index, string MBID, bool isPUID);
        [DispId(19)]
        string GetAlbumResultByMBID(int index, string MBID, string albumName, bool isPUID, bool noDialogs);
        [DispId(20)]
        string GetPicture(int index, string url);
        [DispId(21)]
        string GetLabelSearch(int index, string label, int page);
        [DispId(22)]
        string GetLabelResult(int index, string itemID, string data);
        [DispId(23)]
        void MultiDownloadLabel(int index, int page, string label, IBradevexPluginCOMCallback comCallback);
    }
}
