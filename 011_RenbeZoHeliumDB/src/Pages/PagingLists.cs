using System;
using System.Data;

namespace RenbeZo.Helium.DB.Data
{
    // The paged lists of the MiB pages (favourite, recent and search lists), each sorted in place.
    public class ArtistsPagingList
    {
        protected readonly IDbConnection Connection;

        public ArtistsPagingList(IDbConnection connection)
        {
            Connection = connection;
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public void SortByName(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByCountry(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByCount(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByFormed(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByDisbanded(Boolean ascending)
        {
            throw new NotImplementedException();
        }
    }

    public class FavArtistsPagingList
    {
        protected readonly IDbConnection Connection;

        public FavArtistsPagingList(IDbConnection connection)
        {
            Connection = connection;
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public void SortByName(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByCount(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByFormed(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByDisbanded(Boolean ascending)
        {
            throw new NotImplementedException();
        }
    }

    public class AlbumsPagingList
    {
        protected readonly IDbConnection Connection;

        public AlbumsPagingList(IDbConnection connection)
        {
            Connection = connection;
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public void SortByName(Boolean ascending, Boolean albumArtist)
        {
            throw new NotImplementedException();
        }

        public void SortByArtist(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByItems(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByLength(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByYear(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByReleaseType(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByRating(Boolean ascending)
        {
            throw new NotImplementedException();
        }
    }

    public class FavAlbumsPagingList
    {
        protected readonly IDbConnection Connection;

        public FavAlbumsPagingList(IDbConnection connection)
        {
            Connection = connection;
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public void SortByName(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByArtist(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByItems(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByYear(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByRating(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByRelType(Boolean ascending)
        {
            throw new NotImplementedException();
        }
    }

    public class TracksPagingList
    {
        protected readonly IDbConnection Connection;

        public TracksPagingList(IDbConnection connection)
        {
            Connection = connection;
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public void SortByTitle(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByArtist(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByAlbum(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByYear(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByLength(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByRating(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByPlayed(Boolean ascending)
        {
            throw new NotImplementedException();
        }
    }

    public class PublishersPagingList
    {
        protected readonly IDbConnection Connection;

        public PublishersPagingList(IDbConnection connection)
        {
            Connection = connection;
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public void SortByName(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByCount(Boolean ascending)
        {
            throw new NotImplementedException();
        }

        public void SortByCountry(Boolean ascending)
        {
            throw new NotImplementedException();
        }
    }

    public class GenresPagingList
    {
        protected readonly IDbConnection Connection;

        public GenresPagingList(IDbConnection connection)
        {
            Connection = connection;
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }
    }
}
