/*
 * Declares a callback that takes a BradevexImageMatchInfo and returns a bool. It also declares two
 * paged download calls, one by artist and album and one by artist alone, that are handed that
 * callback.
 */
namespace RenbeZo
{
    public interface IBradevexPluginCallback
    {
        bool NotifyClient(BradevexImageMatchInfo imageMatch);
    }

    public interface IBradevexMultiDownloadAlbum
    {
        void MultiDownloadAlbum(int page, string artist, string album, IBradevexPluginCallback callback);
    }

    public interface IBradevexMultiDownloadArtist
    {
        void MultiDownloadArtist(int page, string artist, IBradevexPluginCallback callback);
    }
}
