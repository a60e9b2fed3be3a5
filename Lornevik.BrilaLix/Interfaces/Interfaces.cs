/*
 * Contracts a plug-in can implement, one interface per lookup capability. The Ex-style interfaces
 * pair a paged search call with a result call that takes an item id plus a data string. The MBID
 * interfaces look items up directly by id, with an isPUID switch. The multi-download interfaces
 * report results by calling back through IBradevexPluginCallback, one BradevexImageMatchInfo per
 * call. IBradevexPluginInterface gives the name, version, plug-in type and a picture fetch by URL.
 */
using Lornevik.BrilaLix.BaseTypes;

namespace Lornevik.BrilaLix.Interfaces
{
    public interface IBradevexAlbumInformationByMBID
    {
        string GetAlbumResultByMBID(string id, string albumName, bool isPUID, bool noDialogs);
    }

    public interface IBradevexAlbumReview
    {
        string GetAlbumReview(string title, string artist);
    }

    public interface IBradevexArtistInformationByMBID
    {
        string GetArtistResultByMBID(string id, bool isPUID);
    }

    public interface IBradevexArtistInformationEx
    {
        string GetArtistSearch(string artist, int page);
        string GetArtistResult(string itemID, string data);
    }

    public interface IBradevexAudioCDInformation
    {
        string GetAudioCDInformation(string cdDrive);
    }

    public interface IBradevexAudioCDInformationEx
    {
        string GetAudioCDSearch(string cdDrive, int page);
        string GetAudioCDResult(string itemID, string data);
    }

    public interface IBradevexConfigurePlugin
    {
        /// <summary>
        /// Returns an int; BradevexPluginConstants defines 0 as OK and 1 as cancel.
        /// </summary>
        int ConfigurePlugin();
    }

    public interface IBradevexLabelInformationEx
    {
        string GetLabelSearch(string label, int page);
        string GetLabelResult(string itemID, string data);
    }

    public interface IBradevexLyricsInformationEx2
    {
        string GetLyricsSearch(string title, string artist, int page);
        string GetLyricsResult(string itemID, string data);
    }

    public interface IBradevexMultiDownloadAlbum
    {
        void MultiDownloadAlbum(int page, string artist, string album, IBradevexPluginCallback callback);
    }

    public interface IBradevexMultiDownloadArtist
    {
        void MultiDownloadArtist(int page, string artist, IBradevexPluginCallback callback);
    }

    public interface IBradevexMultiDownloadLabel
    {
        void MultiDownloadLabel(int page, string label, IBradevexPluginCallback callback);
    }

    public interface IBradevexPluginCallback
    {
        /// <summary>
        /// Receives one image match per call; the bool result goes back to the plug-in that made
        /// the call.
        /// </summary>
        bool NotifyClient(BradevexImageMatchInfo imageMatch);
    }

    public interface IBradevexPluginInterface
    {
        string PluginName();
        string PluginVersion();
        /// <summary>
        /// Returns a BradevexPluginType, whose extra member names all equal ExternalPlugin.
        /// </summary>
        BradevexPluginType InternalPluginType();
        string GetPicture(string url);
    }

    public interface IBradevexTrackInformationEx
    {
        string GetTrackInformationSearch(string title, string artist, string extraData, int page);
        string GetTrackInformationResult(string itemID, string data);
    }
}
