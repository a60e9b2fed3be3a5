using System;
using System.Collections.Generic;
using System.Data;
using RenbeZo.Helium.DB.Data.WS;

namespace RenbeZo.Helium.DB.Services
{
    /// <summary>
    /// The web service's data services, one for each kind of item.
    /// </summary>
    public class DataServiceWS
    {
        public static readonly DataServiceWS Instance = new DataServiceWS();

        public readonly AlbumService Albums = new AlbumService();
        public readonly ArtistService Artists = new ArtistService();
        public readonly GenreService Genres = new GenreService();
        public readonly PublisherService Publishers = new PublisherService();
        public readonly RatingService Ratings = new RatingService();
        public readonly YearService Years = new YearService();
        public readonly TrackService Tracks = new TrackService();
        public readonly PlaylistService Playlists = new PlaylistService();
        public readonly SearchService Search = new SearchService();
    }

    public class AlbumService
    {
        public List<AlbumListItem> AlbumInfo(Int32 id, Int32 userId, Boolean isAlbum, IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        public List<AlbumListItem> AlbumListItems(Int32 userId, String searchArg, IDbConnection connection, Boolean useSortOrder)
        {
            throw new NotImplementedException();
        }

        public List<AlbumListItem> AlbumsFromAddedDate(Int32 userId, String addedDate, IDbConnection connection, Boolean useSortOrder)
        {
            throw new NotImplementedException();
        }

        public List<AlbumListItem> AlbumsFromArtist(Int32 userId, String searchArg, IDbConnection connection, Boolean useSortOrder)
        {
            throw new NotImplementedException();
        }

        public List<AlbumListItem> AlbumsFromPublisher(Int32 userId, String publisher, IDbConnection connection, Boolean useSortOrder)
        {
            throw new NotImplementedException();
        }

        public List<AlbumListItem> AlbumsFromYear(Int32 userId, Int32 year, IDbConnection connection, Boolean useSortOrder)
        {
            throw new NotImplementedException();
        }

        public List<AlbumListItem> FavouriteAlbumListItems(Int32 userId, IDbConnection connection, Boolean useSortOrder)
        {
            throw new NotImplementedException();
        }

        public List<String> AlbumLetters(IDbConnection connection, Boolean useSortOrder)
        {
            throw new NotImplementedException();
        }

        public List<TrackListItem> GetTracksFromAlbum(Int32 id, Int32 userId, Boolean isAlbum, IDbConnection connection, Boolean useSortOrder)
        {
            throw new NotImplementedException();
        }
    }

    public class ArtistService
    {
        public List<ArtistListItem> AlbumArtistListItems(Int32 userId, String letter, IDbConnection connection, Boolean useSortOrder)
        {
            throw new NotImplementedException();
        }

        public List<ArtistListItem> ArtistListItems(Int32 userId, String searchArg, IDbConnection connection, Boolean useSortOrder)
        {
            throw new NotImplementedException();
        }

        public List<ArtistListItem> DiscoverArtists(Int32 userId, String artist, IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        public List<ArtistListItem> FavouriteArtistListItems(Int32 userId, IDbConnection connection, Boolean useSortOrder)
        {
            throw new NotImplementedException();
        }

        public List<ArtistListItem> GetArtistInformation(Int32 userId, Int32 id, Boolean isArtist, IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        public List<String> AlbumArtistLetters(IDbConnection connection, Boolean useSortOrder)
        {
            throw new NotImplementedException();
        }

        public List<String> ArtistLetters(IDbConnection connection, Boolean useSortOrder)
        {
            throw new NotImplementedException();
        }

        public List<TrackListItem> GetTracksFromArtist(Int32 userId, String searchArg, IDbConnection connection, Boolean useSortOrder)
        {
            throw new NotImplementedException();
        }
    }

    public class GenreService
    {
        public List<GenreListItem> GenreListItems(Int32 userId, String searchArg, IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        public List<String> GenreLetters(IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        public List<TrackListItem> GetTracksFromGenre(Int32 userId, String searchArg, IDbConnection connection)
        {
            throw new NotImplementedException();
        }
    }

    public class PublisherService
    {
        public List<String> PublisherLetters(IDbConnection connection, Boolean useSortOrder)
        {
            throw new NotImplementedException();
        }

        public List<String> PublisherListItems(String letter, IDbConnection connection)
        {
            throw new NotImplementedException();
        }
    }

    public class RatingService
    {
        public List<String> RatingValues(Int32 userId, IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        public List<TrackListItem> GetTracksFromRating(Int32 userId, Int32 rating, IDbConnection connection)
        {
            throw new NotImplementedException();
        }
    }

    public class YearService
    {
        public List<String> GetAddedDates(Int32 year, Int32 month, IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        public List<String> GetAddedMonths(Int32 year, IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        public List<String> GetAddedYears(IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        public List<String> GetPlayingHistoryDates(Int32 year, Int32 month, Int32 userId, IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        public List<String> GetPlayingHistoryMonths(Int32 year, Int32 userId, IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        public List<String> GetPlayingHistoryYears(IDbConnection connection, Int32 userId)
        {
            throw new NotImplementedException();
        }

        public List<String> GetYears(Int32 userId, IDbConnection connection)
        {
            throw new NotImplementedException();
        }
    }

    public class TrackService
    {
        public String GetLyrics(Int32 id, IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        public List<TrackListItem> GetFavouriteTracksForUser(Int32 userId, IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        public List<TrackListItem> GetSubtrackInformation(Int32 id, Int32 index, Int32 userId, IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        public List<TrackListItem> GetSubtracks(Int32 id, Int32 userId, IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        public List<TrackListItem> GetSuggestedTracks(Int32 id, Int32 userId, IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        public List<TrackListItem> GetTrackInformation(Int32 id, Int32 userId, IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        public List<TrackListItem> GetTracksFromPlayedDate(Int32 userId, String playedDate, IDbConnection connection)
        {
            throw new NotImplementedException();
        }
    }

    public class PlaylistService
    {
        public List<PlaylistItem> GetPlaylists(Int32 userId, Int32 folderId, IDbConnection connection)
        {
            throw new NotImplementedException();
        }

        public List<TrackListItem> GetTracksFromPlaylist(Int32 userId, Int32 playlistId, IDbConnection connection)
        {
            throw new NotImplementedException();
        }
    }

    public class SearchService
    {
        public List<TrackListItem> GetSearchResult(String searchArg, String searchType, Boolean exact, Int32 userId, IDbConnection connection, Boolean useSortOrder)
        {
            throw new NotImplementedException();
        }
    }
}
