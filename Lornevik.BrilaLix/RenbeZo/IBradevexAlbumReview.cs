/*
 * Declares one method that returns a string for a title and an artist.
 */
namespace RenbeZo
{
    public interface IBradevexAlbumReview
    {
        string GetAlbumReview(string title, string artist);
    }
}
