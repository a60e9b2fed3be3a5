/*
 * Pairs a paged search by drive with an item result lookup, both returning strings.
 */
namespace RenbeZo
{
    public interface IBradevexAudioCDInformationEx
    {
        string GetAudioCDSearch(string cdDrive, int page);
        string GetAudioCDResult(string itemID, string data);
    }
}
