/*
 * Declares a lookup that returns a string for an id and one flag.
 */
namespace RenbeZo
{
    public interface IBradevexArtistInformationByMBID
    {
        string GetArtistResultByMBID(string id, bool isPUID);
    }
}
