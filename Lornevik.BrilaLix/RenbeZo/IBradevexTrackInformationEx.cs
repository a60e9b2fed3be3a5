/*
 * Pairs a paged search by title, artist and extra data with an item result lookup; both return
 * strings.
 */
namespace RenbeZo
{
    public interface IBradevexTrackInformationEx
    {
        string GetTrackInformationSearch(string title, string artist, string extraData, int page);
        string GetTrackInformationResult(string itemID, string data);
    }
}
