using System;
using Helium.Models;

namespace RenbeZo.Helium.DB.Data
{
    /// <summary>
    /// The Manager's MiB pages, paged lists, sorting, charts, now playing, summaries, gadgets, discover and online pages.
    /// </summary>
    public partial class Manager
    {
        public ArtistListSort ArtistListSort { get; set; }
        public Boolean ArtistListSortAsc { get; set; }
        public AlbumListSort AlbumListSort { get; set; }
        public Boolean AlbumListSortAsc { get; set; }
        public TrackListSort TrackListSort { get; set; }
        public Boolean TrackListSortAsc { get; set; }
        public PublisherListSort PublisherListSort { get; set; }
        public Boolean PublisherListSortAsc { get; set; }
        public FavArtListSort FavArtListSort { get; set; }
        public Boolean FavArtListSortAsc { get; set; }
        public FavAlbListSort FavAlbListSort { get; set; }
        public Boolean FavAlbListSortAsc { get; set; }
        public String ArtistFilterChar { get; set; }
        public String AlbumFilterChar { get; set; }
        public String FavArtistFilterChar { get; set; }
        public String FavAlbumFilterChar { get; set; }
        public String FavTrackFilterChar { get; set; }
        public String PublisherFilterChar { get; set; }
        public String ActiveTab { get; set; }

        public String ActiveAlbumIDs
        {
            get { throw new NotImplementedException(); }
        }

        public String ActiveArtistIDs
        {
            get { throw new NotImplementedException(); }
        }

        public String GetDiscoverArtistsAsXML(String artist, Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetGadgetAlbum(Int32 albumID, Int32 userID)
        {
            throw new NotImplementedException();
        }

        public String GetGadgetArtist(Int32 detailID, Int32 userID)
        {
            throw new NotImplementedException();
        }

        public String GetGadgetFavourites(Int32 detailID, Int32 userID)
        {
            throw new NotImplementedException();
        }

        public String GetGadgetLyrics(Int32 detailID, Int32 userID)
        {
            throw new NotImplementedException();
        }

        public String GetGadgetSuggested(Int32 detailID, Int32 userID)
        {
            throw new NotImplementedException();
        }

        public String GetMIBAjaxAppearances(String artist, Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBAjaxDiscography(String artist, Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBAjaxRelations(String artist, Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBAjaxRemixes(String artist, Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBAjaxVideos(Int32 artistID, Int32 userID)
        {
            throw new NotImplementedException();
        }

        public String GetMIBAlbumArtistDetailsListDocument(Int32 pageID, Int32 userID, ArtistsPagingList artistsPagingList, Int32 artistFilter)
        {
            throw new NotImplementedException();
        }

        public String GetMIBAlbumChartsByDateDocument(Int32 userId, Int32 date)
        {
            throw new NotImplementedException();
        }

        public String GetMIBAlbumChartsForMonthDocument(Int32 userId, Int32 date)
        {
            throw new NotImplementedException();
        }

        public String GetMIBAlbumChartsForWeekDocument(Int32 userId, Int32 date)
        {
            throw new NotImplementedException();
        }

        public String GetMIBAlbumChartsForYearDocument(Int32 userId, Int32 date)
        {
            throw new NotImplementedException();
        }

        public String GetMIBAlbumDetailsListDocument(Int32 pageId, Int32 userId, AlbumsPagingList albumsPagingList, Int32 releaseTypeFilter)
        {
            throw new NotImplementedException();
        }

        public String GetMIBAlbumDetailsListDocumentDetails(Int32 pageId, Int32 userId, AlbumsPagingList albumsPagingList, Int32 releaseTypeFilter)
        {
            throw new NotImplementedException();
        }

        public String GetMIBAlbumDocument(Int32 albumId, Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBAlbumRootDocument(Int32 userID, AlbumsPagingList albumsPagingList)
        {
            throw new NotImplementedException();
        }

        public String GetMIBArtistChartsByDateDocument(Int32 userId, Int32 date)
        {
            throw new NotImplementedException();
        }

        public String GetMIBArtistChartsForMonthDocument(Int32 userId, Int32 date)
        {
            throw new NotImplementedException();
        }

        public String GetMIBArtistChartsForWeekDocument(Int32 userId, Int32 date)
        {
            throw new NotImplementedException();
        }

        public String GetMIBArtistChartsForYearDocument(Int32 userId, Int32 date)
        {
            throw new NotImplementedException();
        }

        public String GetMIBArtistDetailsListDocument(Int32 pageId, Int32 userId, ArtistsPagingList artistsPagingList, Int32 artistFilter)
        {
            throw new NotImplementedException();
        }

        public String GetMIBArtistDocument(String artist, Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBArtistDocumentCached(String artist, Int32 userId, String tabName)
        {
            throw new NotImplementedException();
        }

        public String GetMIBArtistRootDocument(Int32 userID, ArtistsPagingList artistsPagingList, Boolean albumArtists)
        {
            throw new NotImplementedException();
        }

        public String GetMIBCachedAlbumRootDocument(Int32 userID, AlbumsPagingList albumsPagingList, String tabName)
        {
            throw new NotImplementedException();
        }

        public String GetMIBCachedArtistRootDocument(Int32 userID, ArtistsPagingList artistsPagingList, Boolean albumArtists, String tabName)
        {
            throw new NotImplementedException();
        }

        public String GetMIBChartsDocument(Int32 userID)
        {
            throw new NotImplementedException();
        }

        public String GetMIBCountriesListDocument(Int32 userID)
        {
            throw new NotImplementedException();
        }

        public String GetMIBCountryDocument(String country, Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBDiscoverArtists(String artist, Int32 userID)
        {
            throw new NotImplementedException();
        }

        public String GetMIBDiscoverArtistsPageMain(String artist, Int32 userID)
        {
            throw new NotImplementedException();
        }

        public String GetMIBDiscoverArtistsPageSimilar(String artist, Int32 userID, String xmlData)
        {
            throw new NotImplementedException();
        }

        public String GetMIBDiscoverArtistsTracklist(String artist, Int32 userID, String divId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBDiscoverTracks(Int32 detailID, Int32 userID)
        {
            throw new NotImplementedException();
        }

        public String GetMIBDiscoverTracksPageAjax(Int32 detailID, String xmlData, Int32 userID)
        {
            throw new NotImplementedException();
        }

        public String GetMIBDiscoverTracksPageMain(Int32 detailID, Int32 userID)
        {
            throw new NotImplementedException();
        }

        public String GetMIBFavAlbumsDocument(Int32 pageId, Int32 userId, FavAlbumsPagingList favAlbumsPagingList)
        {
            throw new NotImplementedException();
        }

        public String GetMIBFavArtistsDocument(Int32 pageId, Int32 userId, FavArtistsPagingList favArtistsPagingList)
        {
            throw new NotImplementedException();
        }

        public String GetMIBFavTracksDocument(Int32 pageId, Int32 userId, TracksPagingList favTracksPagingList)
        {
            throw new NotImplementedException();
        }

        public String GetMIBFavouriteRootPage(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBGenreCategoryDocument(Int32 categoryId, Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBGenreDocument(String genre, Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBGenreOverviewDocument(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBGenreOverviewDocumentCached(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBGenreStyleDocument(Int32 styleId, Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBLastPlayedTracksDocument(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBMostPlayedArtistsDocument(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBMostPlayedGenresDocument(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBMostPlayedTracksDocument(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBNewDiscoverAlbumPage(String albumId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBNewDiscoverArtistPage(String artistId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBPlaylistContents(Int32 playlistId, Int32 userID)
        {
            throw new NotImplementedException();
        }

        public String GetMIBPlaylists(Int32 folderId, Int32 userID)
        {
            throw new NotImplementedException();
        }

        public String GetMIBPublisherDetailsListDocument(Int32 pageId, Int32 userId, PublishersPagingList publishersPagingList, Int32 publisherFilter)
        {
            throw new NotImplementedException();
        }

        public String GetMIBPublisherDocument(String publisher, Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBPublisherThumbsListDocument(Int32 pageId, Int32 userId, PublishersPagingList publishersPagingList, Int32 publisherFilter)
        {
            throw new NotImplementedException();
        }

        public String GetMIBRecentAlbumsDocument(Int32 pageId, Int32 userId, AlbumsPagingList recentAlbumsPagingList)
        {
            throw new NotImplementedException();
        }

        public String GetMIBRolling3MonthChartByAlbum(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBRolling3MonthChartByArtist(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBRolling3MonthChartByTrack(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBRolling6MonthChartByAlbum(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBRolling6MonthChartByArtist(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBRolling6MonthChartByTrack(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBRollingOverallChartByAlbum(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBRollingOverallChartByArtist(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBRollingOverallChartByTrack(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBRollingYearlyChartByAlbum(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBRollingYearlyChartByArtist(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBRollingYearlyChartByTrack(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBSearchAlbumPagingDocument(Int32 userID, Int32 pageID, AlbumsPagingList searchAlbumsPagingList)
        {
            throw new NotImplementedException();
        }

        public String GetMIBSearchArtistPagingDocument(Int32 userID, Int32 pageID, ArtistsPagingList searchArtistsPagingList)
        {
            throw new NotImplementedException();
        }

        public String GetMIBSearchDocument(Int32 userId, String searchArg, Int32 searchType, ArtistsPagingList searchArtistsPagingList, AlbumsPagingList searchAlbumsPagingList, PublishersPagingList searchPublishersPagingList, GenresPagingList searchGenresPagingList, TracksPagingList searchTracksPagingList)
        {
            throw new NotImplementedException();
        }

        public String GetMIBSearchGenrePagingDocument(Int32 userID, Int32 pageID, GenresPagingList searchGenresPagingList)
        {
            throw new NotImplementedException();
        }

        public String GetMIBSearchPublisherPagingDocument(Int32 userID, Int32 pageID, PublishersPagingList searchPublishersPagingList)
        {
            throw new NotImplementedException();
        }

        public String GetMIBSearchTrackPagingDocument(Int32 userID, Int32 pageID, TracksPagingList searchTracksPagingList)
        {
            throw new NotImplementedException();
        }

        public String GetMIBStartDocument(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBStartDocumentCached(Int32 userId, String tabName)
        {
            throw new NotImplementedException();
        }

        public String GetMIBStatisticsDocument(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBTopArtistsDocument(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBTopCountriesDocument(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBTopGenresDocument(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBTopPublishersDocument(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBTopYearsDocument(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBTrackChartsByDateDocument(Int32 userId, Int32 date)
        {
            throw new NotImplementedException();
        }

        public String GetMIBTrackChartsForMonthDocument(Int32 userId, Int32 date)
        {
            throw new NotImplementedException();
        }

        public String GetMIBTrackChartsForWeekDocument(Int32 userId, Int32 date)
        {
            throw new NotImplementedException();
        }

        public String GetMIBTrackChartsForYearDocument(Int32 userId, Int32 date)
        {
            throw new NotImplementedException();
        }

        public String GetMIBTrackDocument(Int32 userID, Int32 detailID)
        {
            throw new NotImplementedException();
        }

        public String GetMIBYearDocument(Int32 year, Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBYearRootPage(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetMIBYearRootPageCached(Int32 userId)
        {
            throw new NotImplementedException();
        }

        public String GetNowPlayingDocument(Int32 userID, Int32 detailID, Boolean useLastFM)
        {
            throw new NotImplementedException();
        }

        public String GetNowPlayingNoFileDocument()
        {
            throw new NotImplementedException();
        }

        public String GetNowPlayingNotInDBDocument()
        {
            throw new NotImplementedException();
        }

        public String GetSummaryForAlbum(Int32 albumID, Int32 userID)
        {
            throw new NotImplementedException();
        }

        public String GetSummaryForAlbumEmpty()
        {
            throw new NotImplementedException();
        }

        public String GetSummaryForArtist(Int32 artistID, Int32 userID)
        {
            throw new NotImplementedException();
        }

        public String GetSummaryForArtistEmpty()
        {
            throw new NotImplementedException();
        }

        public String GetSummaryForPodcast(Int32 podcastID, Int32 userID)
        {
            throw new NotImplementedException();
        }

        public String GetSummaryForTrack(Int32 detailID, Int32 userID)
        {
            throw new NotImplementedException();
        }

        public String GetSummaryForTrackEmpty()
        {
            throw new NotImplementedException();
        }

        public String GetSummaryForTrackNotInDB()
        {
            throw new NotImplementedException();
        }

        public String GetSummaryMulti(String data)
        {
            throw new NotImplementedException();
        }

        public void SetActiveTrackId(Int32 trackId)
        {
            throw new NotImplementedException();
        }
    }
}
