/*
 * Pairs a paged title-and-artist search with an item result lookup, both returning strings.
 */
namespace RenbeZo
{
    public interface IBradevexLyricsInformationEx2
    {
        string GetLyricsSearch(string title, string artist, int page);
        string GetLyricsResult(string itemID, string data);
    }
}
