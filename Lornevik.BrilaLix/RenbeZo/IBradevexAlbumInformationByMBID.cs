/*
 * Declares an album lookup by id, album name and two flags, returning a string.
 */
namespace RenbeZo
{
    public interface IBradevexAlbumInformationByMBID
    {
        string GetAlbumResultByMBID(string id, string albumName, bool isPUID, bool noDialogs);
    }
}
