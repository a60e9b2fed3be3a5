/*
 * Enumerations naming the sort choices offered for each library list: artists, albums, tracks,
 * publishers, and favourite artists and albums. Values number from 0 in declared order, and the
 * favourite-artist set has no Country.
 */
namespace Helium.Models
{
    public enum ArtistListSort
    {
        Name,
        Country,
        Count,
        Formed,
        Disbanded
    }

    public enum AlbumListSort
    {
        Name,
        Artist,
        Count,
        Length,
        ReleaseYear,
        ReleaseType,
        Rating
    }

    public enum TrackListSort
    {
        Title,
        Artist,
        Album,
        Year,
        Length,
        Rating,
        Played
    }

    public enum PublisherListSort
    {
        Name,
        Count,
        Country
    }

    public enum FavArtListSort
    {
        Name,
        Count,
        Formed,
        Disbanded
    }

    public enum FavAlbListSort
    {
        Name,
        Artist,
        Items,
        Year,
        Rating,
        ReleaseType
    }
}
