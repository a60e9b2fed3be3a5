namespace RenbeZo
{
    /// <summary>
    /// Second revision of the norma artist information interface
    /// </summary>
    public interface IBradevexArtistInformationEx
    {
        /// <summary>
        /// Paged search by artist name; GetArtistResult then takes one itemID plus data.
        /// </summary>
        string GetArtistSearch(string artist, int page);
        string GetArtistResult(string itemID, string data);
    }
}
