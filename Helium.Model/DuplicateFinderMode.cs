namespace Helium.Model
{
    /// <summary>
    /// Tracks are duplicates by title, or by artist and title
    /// </summary>
    public enum DuplicateFinderMode
    {
        DupeTitle,
        DupeArtistTitle
    }

    /// <summary>
    /// Albums are duplicates by album artist and title; with bitrates, only where their average bitrates differ
    /// </summary>
    public enum DuplicateAlbumFinderMode
    {
        DupeAlbums,
        DupeAlbumsBitrates
    }
}
