/*
 * Declares the COM surface that a late-bound client uses to drive the database library: connecting
 * to, creating and upgrading a database, running importers, and fetching pages, charts and
 * web-service results as strings. IBradevexDBLibrary is the main entry point. IBradevexDBImporter
 * describes one importer, reached through an index from GetImporter. IBradevexDBNotificationObject
 * is a callback that the client implements and hands in through SetNotificationObject, so the
 * library can call back with an int code and a string. The Guid and DispId attributes fix the
 * identities that registered clients bind to, so changing them breaks those clients.
 */
using System;
using System.Runtime.InteropServices;
using RenbeZo.Helium.DB.Import;
using Helium.Model;

namespace RenbeZo.Helium.DB.COM
{
	/// <summary>
	/// The Guid is this interface's COM IID, so changing it makes it a different interface to
	/// existing clients. InterfaceIsIDispatch exposes it only through IDispatch, so callers reach
	/// its members by DispId or by name, not through a vtable.
	/// </summary>
	[Guid("9A0F4A37-0BA6-42ae-B665-B6002EF9A419")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[ComVisible(true)]
	public interface IBradevexDBImporter
	{
		/// <summary>
		/// A client may cache this DispId and invoke by number, so renumbering breaks it. Renaming
		/// the property breaks callers that resolve the name at run time, even if the DispId stays
		/// the same.
		/// </summary>
		[DispId(1)]
		string ImporterName { get; set; }

		/// <summary>
		/// Filename has both a getter and a setter, so through IDispatch it has separate
		/// property-get and property-put entries under the same DispId 2.
		/// </summary>
		[DispId(2)]
		string Filename
		{
			get;  set;
		}
	}

	/// <summary>
	/// With no InterfaceType attribute, the interface takes the interop default, which is dual.
	/// That means early-bound clients use the vtable order set by the declaration order here, and
	/// late-bound clients use the DispIds. New members go at the end with the next DispId, 242, and
	/// neither existing members nor their order may change.
	/// </summary>
	[Guid("9A4AC26B-8AF6-49cc-9EC1-AC57F9142ECF")]
	[ComVisible(true)]
	public interface IBradevexDBLibrary
	{
		/// <summary>
		/// The seven parameters from databaseType to port form the connection set that recurs in
		/// ConnectDatabase, MySQLCaseOK, createDefaultSMPs, GetDatabaseUserCount and
		/// UpdateDefaultUserPassword, always in this order. All but databaseType and port are
		/// strings, so an argument put in the wrong place still compiles.
		/// </summary>
		[DispId(1)]
		bool CreateNewDatabase(DatabaseType databaseType, string filename, string databaseName, string serverName, string userName, string password, int port);

		/// <summary>
		/// ErrorMessage is read-only, so a client can only read it and has no way to clear or set
		/// it through this interface.
		/// </summary>
		[DispId(2)]
		string ErrorMessage { get; }

		/// <summary>
		/// Unlike CreateNewDatabase, which returns bool, ConnectDatabase returns a string, so its
		/// outcome has to be read from that string.
		/// </summary>
		[DispId(3)]
		string ConnectDatabase(DatabaseType databaseType, string filename, string databaseName, string serverName, string userName, string password, int port);

		[DispId(4)]
		string ServerDatabaseList();

		[DispId(5)]
		void UpgradeDatabase();

		[DispId(6)]
		void DeleteDatabase();

		[DispId(7)]
		bool TestConnect();

		[DispId(8)]
		bool VerifyDatabase();

		[DispId(9)]
		bool NeedsUpgrade();

		[DispId(10)]
		string CurrentDBVersion();

		/// <summary>
		/// The argument is the callback object defined at the bottom of this namespace. The client
		/// implements NotifyClient, and the library holds the reference it is given.
		/// </summary>
		[DispId(11)]
		void SetNotificationObject(IBradevexDBNotificationObject notificationObbject);

		/// <summary>
		/// Importers are reached by int index through GetImporter and ImportUsingImporter, and
		/// ImportersCount is the matching count. Nothing in the signatures enforces a valid range.
		/// </summary>
		[DispId(12)]
		int ImportersCount();

		[DispId(13)]
		IBradevexDBImporter GetImporter(int index);

		/// <summary>
		/// ReadImporters takes a path string and returns nothing, so whatever it loads can only
		/// show up afterwards through ImportersCount and GetImporter.
		/// </summary>
		[DispId(14)]
		void ReadImporters(string importerPath);

		[DispId(15)]
		bool ImportUsingImporter(int index);

		[DispId(16)]
		bool ImportUsingImporterByFilename(string filename);

		[DispId(17)]
		bool TestConnectMSSQL();

		[DispId(18)]
		bool TestConnectMYSQL();

		[DispId(19)]
		void TestNotify();

		[DispId(20)]
		string XMLToJSON(string xml);

		/// <summary>
		/// MySQLCaseOK returns an int rather than a bool, so callers must compare against specific
		/// values instead of testing for true.
		/// </summary>
		[DispId(21)]
		int MySQLCaseOK(DatabaseType databaseType, string filename, string databaseName, string serverName, string userName, string password, int port);

        [DispId(22)]
		void createDefaultSMPs(int aUserID, DatabaseType databaseType, string filename, string databaseName, string serverName, string userName, string password, int port);

        [DispId(23)]
		void shrinkSQLCompactDatabase(string databaseName);
        
		[DispId(24)]
		int GetDatabaseUserCount(DatabaseType databaseType, string filename, string databaseName, string serverName, string userName, string password, int port);

		/// <summary>
		/// newPassword comes after the standard seven connection parameters, so the connection set
		/// keeps the same positions here as in the other connection methods.
		/// </summary>
		[DispId(25)]
		void UpdateDefaultUserPassword(DatabaseType databaseType, string filename, string databaseName, string serverName, string userName, string password, int port, string newPassword);

		/// <summary>
		/// The GetMIB page members return their result as a string and mostly take userId as their
		/// last parameter.
		/// </summary>
		[DispId(26)]
		string GetMIBYearPage(int year, int userId);
		
		[DispId(27)]
		string GetMIBGenrePage(string genre, int userId);

		[DispId(28)]
		string GetMIBPublisherPage(string publisher, int userId);

		[DispId(29)]
		string GetMIBAlbumPage(int albumId, int userId);

		[DispId(30)]
		string GetMIBStartPage(int userId);

		[DispId(31)]
		string GetMIBGenreOverviewPage(int userId);

		[DispId(32)]
		string GetMIBStatisticsPage(int userId);

		[DispId(33)]
		string GetMIBGenreCategoryPage(int categoryId, int userId);

		[DispId(34)]
		string GetMIBGenreStylePage(int styleId, int userId);

		/// <summary>
		/// Paged members here take (pageId, userId), but the GetMIBSearch…Paging members take
		/// (userID, pageID). Both are ints, so calling GetMIBFavArtistPage(3, 7) instead of (7, 3)
		/// compiles and silently asks for page 7 for user 3.
		/// </summary>
		[DispId(35)]
		string GetMIBFavArtistPage(int pageId, int userId);
	
		[DispId(36)]
		string GetMIBFavAlbumPage(int pageId, int userId);

		[DispId(37)]
		string GetMIBAjaxDiscographyPage(string artist, int userId);

		[DispId(38)]
		string GetMIBAjaxApperancesPage(string artist, int userId);

		[DispId(39)]
		string GetMIBAjaxRemixesPage(string artist, int userId);

		[DispId(40)]
		string GetMIBAjaxRelationsPage(string artist, int userId);

		[DispId(41)]
		string GetMIBCountryPage(string country, int userId);

		[DispId(42)]
		string GetMIBArtistPage(string artist, int userId);

		[DispId(43)]
		string GetMIBFavTracksPage(int pageId, int userId);

		/// <summary>
		/// The rolling charts form 12 members, DispIds 44 to 55. They cover artist, album and
		/// track, each over four windows: 3 months, 6 months, yearly and overall. Each takes only
		/// userId.
		/// </summary>
		[DispId(44)]
		string GetMIBRolling3MonthChartsByArtist(int userId);

		[DispId(45)]
		string GetMIBRolling6MonthChartsByArtist(int userId);

		[DispId(46)]
		string GetMIBRollingYearlyChartsByArtist(int userId);

		[DispId(47)]
		string GetMIBRollingOverallChartsByArtist(int userId);

		[DispId(48)]
		string GetMIBRolling3MonthChartsByAlbum(int userId);

		[DispId(49)]
		string GetMIBRolling6MonthChartsByAlbum(int userId);

		[DispId(50)]
		string GetMIBRollingYearlyChartsByAlbum(int userId);

		[DispId(51)]
		string GetMIBRollingOverallChartsByAlbum(int userId);

		[DispId(52)]
		string GetMIBRolling3MonthChartsByTrack(int userId);

		[DispId(53)]
		string GetMIBRolling6MonthChartsByTrack(int userId);

		[DispId(54)]
		string GetMIBRollingYearlyChartsByTrack(int userId);

		[DispId(55)]
		string GetMIBRollingOverallChartsByTrack(int userId);

		[DispId(56)]
		string GetMIBRecentAlbumPage(int pageId, int userId);

		[DispId(57)]
		string GetMIBTopArtists(int userId);

		[DispId(58)]
		string GetMIBMostPlayedArtists(int userId);

		[DispId(59)]
		string GetMIBTopGenres(int userId);

		[DispId(60)]
		string GetMIBMostPlayedGenres(int userId);

		[DispId(61)]
		string GetMIBTopYears(int userId);

		[DispId(62)]
		string GetMIBTopPublishers(int userId);

		[DispId(63)]
		string GetMIBTopCountries(int userId);

		/// <summary>
		/// releaseTypeFilter, artistFilter and publisherFilter are plain ints. Their accepted
		/// values are not constrained by these declarations.
		/// </summary>
		[DispId(64)]
		string GetMIBAlbumDetailsPage(int pageId, int userId, int releaseTypeFilter);

		[DispId(65)]
		string GetMIBAlbumThumbnailsPage(int pageId, int userId, int releaseTypeFilter);

		[DispId(66)]
		string GetMIBArtistDetailsPage(int pageId, int userId, int artistFilter);

		[DispId(67)]
		string GetMIBArtistThumbnailsPage(int pageId, int userId, int artistFilter);

		[DispId(68)]
		string GetMIBPublisherDetailsPage(int pageId, int userId, int publisherFilter);

		[DispId(69)]
		string GetMIBPublisherThumbnailsPage(int pageId, int userId, int publisherFilter);

		[DispId(70)]
		string GetMIBMostPlayedTracksPage(int userId);

		[DispId(71)]
		string GetMIBLastPlayedTracksPage(int userId);

		/// <summary>
		/// The chart-by-period members take the period as an int named date. The album, artist and
		/// track groups each come in the same four variants: date, week, month and year.
		/// </summary>
		[DispId(72)]
		string GetMIBAlbumChartsByDate(int userId, int date);

		[DispId(73)]
		string GetMIBAlbumChartsByWeek(int userId, int date);

		[DispId(74)]
		string GetMIBAlbumChartsByMonth(int userId, int date);

		[DispId(75)]
		string GetMIBAlbumChartsByYear(int userId, int date);

		[DispId(76)]
		string GetMIBArtistChartsByDate(int userId, int date);

		[DispId(77)]
		string GetMIBArtistChartsByWeek(int userId, int date);

		[DispId(78)]
		string GetMIBArtistChartsByMonth(int userId, int date);
		
		[DispId(79)]
		string GetMIBArtistChartsByYear(int userId, int date);

		[DispId(80)]
		string GetMIBTrackChartsByDate(int userId, int date);

		[DispId(81)]
		string GetMIBTrackChartsByWeek(int userId, int date);

		[DispId(82)]
		string GetMIBTrackChartsByMonth(int userId, int date);

		[DispId(83)]
		string GetMIBTrackChartsByYear(int userId, int date);

		/// <summary>
		/// GetMIBSearch takes searchType as an int, while WS_GetSearch takes searchType as a
		/// string, so the two cannot be called with the same argument.
		/// </summary>
		[DispId(84)]
		string GetMIBSearch(int userId, string searchArg, int searchType);

		[DispId(85)]
		string GetMIBSearchArtistPaging(int userID, int pageID);

		[DispId(86)]
		string GetMIBSearchAlbumPaging(int userID, int pageID);

		[DispId(87)]
		string GetMIBSearchPublisherPaging(int userID, int pageID);

		[DispId(88)]
		string GetMIBSearchGenrePaging(int userID, int pageID);

		[DispId(89)]
		string GetMIBSearchTrackPaging(int userID, int pageID);

		/// <summary>
		/// useLastFM is an int rather than a bool, like the ascending flags on the sort members.
		/// </summary>
		[DispId(90)]
		string GetNowPlayingPage(int userID, int detailID, int useLastFM);

		[DispId(91)]
		string GetMIBTrackPage(int userID, int detailID);

		/// <summary>
		/// The cache to clear is picked by an int code. No mapping of its values is declared here.
		/// </summary>
		[DispId(92)]
		void ClearMIBCahe(int cacheType);

		[DispId(93)]
		string GetNowPlayingNoFileDocument();

		[DispId(94)]
		string GetNowPlayingNotInDBDocument();

		[DispId(95)]
		string GetSummaryForAlbum(int albumID, int userID);

		[DispId(96)]
		string GetSummaryForArtist(int artistID, int userID);

		[DispId(97)]
		string GetSummaryForAlbumEmpty();

		[DispId(98)]
		string GetSummaryForArtistEmpty();

		[DispId(99)]
		string GetSummaryForTrack(int detailID, int userID);

		[DispId(100)]
		string GetSummaryForTrackEmpty();

		[DispId(101)]
		string GetSummaryForTrackNotInDB();

		[DispId(102)]
		string GetSummaryForPodcast(int podcastID, int userID);

		[DispId(103)]
		string GetSummaryForMultipleFiles(string data);

		[DispId(104)]
		string GetGadgetFavourites(int detailID, int userID);

		[DispId(105)]
		string GetGadgetLyrics(int detailID, int userID);

		[DispId(106)]
		string GetGadgetSuggested(int detailID, int userID);

		[DispId(107)]
		string GetGadgetAlbum(int albumID, int userID);

		[DispId(108)]
		string GetGadgetArtist(int detailID, int userID);

		[DispId(109)]
		string InitGeneralHelper(string templatePath);

		[DispId(110)]
		string GetMIBCountriesList(int userID);

		[DispId(111)]
		string GetCharts(int userID);

		/// <summary>
		/// Each sort member takes an int ascending flag and returns void, so its effect can show
		/// only through the implementing object's state. Families are not kept together by DispId;
		/// for example, PublisherListSortByCountry is 227 while PublisherListSortByName is 197.
		/// </summary>
		[DispId(112)]
		void ArtistListSortByName(int ascending);

		[DispId(113)]
		void ArtistListSortByCountry(int ascending);

		[DispId(114)]
		void ArtistListSortByCount(int ascending);

		[DispId(115)]
		void AlbumListSortByName(int ascending);

		[DispId(116)]
		void AlbumListSortByArtist(int ascending);

		[DispId(117)]
		void AlbumListSortByCount(int ascending);

		[DispId(118)]
		void AlbumListSortByLength(int ascending);

		[DispId(119)]
		void AlbumListSortByYear(int ascending);

		[DispId(120)]
		void AlbumListSortByReleaseType(int ascending);

		[DispId(121)]
		void AlbumListSortByRating(int ascending);

		[DispId(122)]
		void ArtistListSortByFormed(int ascending);

		[DispId(123)]
		void ArtistListSortByDisbanded(int ascending);

		[DispId(124)]
		void SearchArtistListSortByName(int ascending);

		[DispId(125)]
		void SearchArtistListSortByCountry(int ascending);

		[DispId(126)]
		void SearchArtistListSortByCount(int ascending);

		[DispId(127)]
		void SearchArtistListSortByFormed(int ascending);

		[DispId(128)]
		void SearchArtistListSortByDisbanded(int ascending);

		[DispId(129)]
		void SearchAlbumListSortByName(int ascending);

		[DispId(130)]
		void SearchAlbumListSortByArtist(int ascending);

		[DispId(131)]
		void SearchAlbumListSortByCount(int ascending);

		[DispId(132)]
		void SearchAlbumListSortByLength(int ascending);

		[DispId(133)]
		void SearchAlbumListSortByYear(int ascending);

		[DispId(134)]
		void SearchAlbumListSortByReleaseType(int ascending);

		[DispId(135)]
		void SearchAlbumListSortByRating(int ascending);

		/// <summary>
		/// VisibleAlbumsList and VisibleArtistsList take no arguments, so what they return depends
		/// only on the implementing object's current state.
		/// </summary>
		[DispId(136)]
		string VisibleAlbumsList();

		[DispId(137)]
		string VisibleArtistsList();
		
		[DispId(138)]
		string GetDiscoverArtistsPage(string artist, int userID);

		/// <summary>
		/// xmlData comes in as a string, which the caller supplies already serialized.
		/// </summary>
		[DispId(139)]
		string GetDiscoverArtistsPageSimilar(string artist, int userID, string xmlData);

		[DispId(140)]
		string GetDiscoverArtistsPageMain(string artist, int userID);

		[DispId(141)]
		string GetDiscoverArtistsTrackList(string artist, int userID, string divId);

		[DispId(142)]
		string GetMIBAjaxVideos(int artistID, int userID);

		[DispId(143)]
		string GetDiscoverTracksPage(int detailID, int userID);

		[DispId(144)]
		string GetDiscoverTracksPageAjax(int detailID, int userID, string xmlData);

		[DispId(145)]
		string GetDiscoverTracksPageMain(int detailID, int userID);
		
		[DispId(146)]
		string WSGetLastPlayedTracks(int userID);

		[DispId(147)]
		void SearchTrackListSortByTitle(int ascending);

		[DispId(148)]
		void SearchTrackListSortByArtist(int ascending);

		[DispId(149)]
		void SearchTrackListSortByAlbum(int ascending);

		[DispId(150)]
		void SearchTrackListSortByYear(int ascending);

		[DispId(151)]
		void SearchTrackListSortByLength(int ascending);
		
		[DispId(152)]
		void SearchTrackListSortByRating(int ascending);

		[DispId(153)]
		string GetDiscoverArtistsAsXML(string artist, int userId);

		/// <summary>
		/// The WS_ members take a bool isJSON, which crosses COM as a VARIANT_BOOL. It selects the
		/// output format of the returned string.
		/// </summary>
		[DispId(154)]
		string WS_GetPlaylists(int userId, bool isJSON);

		[DispId(155)]
		string WS_GetPlaylistContents(int userId, int playlistId, bool isJSON);

		[DispId(156)]
		string WS_GetArtistLetters(bool isJSON);

		[DispId(157)]
		string WS_GetArtistItems(int userId, string searchArg, bool isJSON);

		[DispId(158)]
		string WS_GetArtistFavourites(int userId,bool isJSON);

		[DispId(159)]
		string WS_GetArtistTracks(int userId, string searchArg,bool isJSON);

		/// <summary>
		/// id is read together with the isArtist flag, so the same number can refer to different
		/// records depending on that flag. WS_GetAlbumInformation and WS_GetAlbumTracks pair id
		/// with isAlbum in the same way.
		/// </summary>
		[DispId(160)]
		string WS_GetArtistInformation(int userId, int id, bool isArtist, bool isJSON);

		[DispId(161)]
		string WS_GetArtistDiscover(int userId, string artist, bool isJSON);

		[DispId(162)]
		string WS_GetAlbumLetters(bool isJSON);

		[DispId(163)]
		string WS_GetAlbumItems(int userId, string searchArg, bool isJSON);

		[DispId(164)]
		string WS_GetAlbumFavourites(int userId, bool isJSON);

		[DispId(165)]
		string WS_GetAlbumsFromYear(int userId, int year, bool isJSON);

		[DispId(166)]
		string WS_GetAlbumsFromArtist(int userId, string searchArg, bool isJSON);

		[DispId(167)]
		string WS_GetAlbumInformation(int userId, int id, bool isAlbum, bool isJSON);

		[DispId(168)]
		string WS_GetAlbumTracks(int userId, int id, bool isAlbum, bool isJSON);

		[DispId(169)]
		string WS_GetGenreLetters(bool isJSON);

		[DispId(170)]
		string WS_GetGenreItems(int userId, string searchArg, bool isJSON);

		[DispId(171)]
		string WS_GetGenreTracks(int userId, string searchArg, bool isJSON);

		[DispId(172)]
		string WS_GetRatingValues(int userId, bool isJSON);

		[DispId(173)]
		string WS_GetRatingTracks(int userId, int rating, bool isJSON);

		[DispId(174)]
		string WS_GetYears(int userId, bool isJSON);

		/// <summary>
		/// exact and isJSON are adjacent bools, so swapping them compiles without complaint.
		/// </summary>
		[DispId(175)]
		string WS_GetSearch(int userId, string searchArg, string searchType, bool exact, bool isJSON);

		[DispId(176)]
		string WS_GetLyrics(int id, bool isJSON);

		[DispId(177)]
		string WS_GetTrackInformation(int id, int userId, bool isJSON);

		[DispId(178)]
		string WS_GetSubtrack(int id, int index, int userId, bool isJSON);

		[DispId(179)]
		string WS_GetSubtracksForParent(int id, int userId, bool isJSON);
	
		[DispId(180)]
		string WS_GetFavouriteTracks(int userId, bool isJSON);

		[DispId(181)]
		string WS_GetSuggestedTracks(int userId, int id,  bool isJSON);

		/// <summary>
		/// Like the other Set… members, SetUseSortOrder returns nothing, so its effect can only be
		/// stored state in the implementing object.
		/// </summary>
		[DispId(182)]
		void SetUseSortOrder(bool useSortOrder);

		[DispId(183)]
		string GetMIBOnlineAlbum(string albumId);

		[DispId(184)]
		string GetMIBOnlineArtist(string artistId);

		[DispId(185)]
		string GetMIBFavouriteRoot(int userId);

		[DispId(186)]
		string GetMIBYearRoot(int userId);

		[DispId(187)]
		void SetActiveTrackId(int trackId);

		/// <summary>
		/// The cached page members add a tabName string to the arguments of their uncached
		/// counterparts.
		/// </summary>
		[DispId(188)]
		string GetCachedStartPage(int userId, string tabName);

		[DispId(189)]
		string GetCachedArtistPage(string artist, int userId, string tabName);

		/// <summary>
		/// The filter character is passed as a string, not a char, so its length is not limited by
		/// the signature.
		/// </summary>
		[DispId(190)]
		void SetArtistFilterChar(string filterChar);

		[DispId(191)]
		void SetAlbumFilterChar(string filterChar);

		[DispId(192)]
		void SetFavArtistFilterChar(string filterChar);

		[DispId(193)]
		void SetFavAlbumFilterChar(string filterChar);

		[DispId(194)]
		void SetFavTrackFilterChar(string filterChar);

		[DispId(195)]
		void SetPublisherFilterChar(string filterChar);

		[DispId(196)]
		void SetActiveTab(string tabName);

		/// <summary>
		/// Publisher sorting is spread across DispIds 197, 198 and 227, because members were added
		/// at the end instead of being inserted, which keeps earlier DispIds and vtable slots
		/// stable.
		/// </summary>
		[DispId(197)]
		void PublisherListSortByName(int ascending);

		[DispId(198)]
		void PublisherListSortByCount(int ascending);

		[DispId(199)]
		string GetCachedYearRootPage(int userId);

		[DispId(200)]
		string GetCachedGenreRootPage(int userId);

		[DispId(201)]
		string GetMIBAlbumArtistDetailsPage(int pageID, int userID, int artistFilter);

		[DispId(202)]
		string GetMIBPlaylistRoot(int userID);

		[DispId(203)]
		string GetMIBPlaylistContents(int userID, int playlistId);

		[DispId(204)]
		string GetMIBPlaylistFolder(int userID, int folderId);

		[DispId(205)]
		string GetMIBAlbumRoot(int userID);

		[DispId(206)]
		string GetMIBArtistRoot(int userID);

		[DispId(207)]
		string GetMIBAlbumArtistRoot(int userID);

		[DispId(208)]
		string GetCachedMIBAlbumRoot(int userID, string tabName);

		[DispId(209)]
		string GetCachedMIBArtistRoot(int userID, string tabName);

		[DispId(210)]
		string GetCachedMIBAlbumArtistRoot(int userID, string tabName);

		[DispId(211)]
		void FavArtListSortByCount(int ascending);

		[DispId(212)]
		void FavArtListSortByDisbanded(int ascending);

		[DispId(213)]
		void FavArtListSortByFormed(int ascending);

		[DispId(214)]
		void FavArtListSortByName(int ascending);

		[DispId(215)]
		void FavAlbListSortByArtist(int ascending);

		[DispId(216)]
		void FavAlbListSortByItems(int ascending);

		[DispId(217)]
		void FavAlbListSortByYear(int ascending);

		[DispId(218)]
		void FavAlbListSortByName(int ascending);

		[DispId(219)]
		void FavAlbListSortByRating(int ascending);

		[DispId(220)]
		void FavAlbListSortByRelType(int ascending);

		[DispId(221)]
		void FavTrkListSortByArtist(int ascending);

		[DispId(222)]
		void FavTrkListSortByName(int ascending);

		[DispId(223)]
		void FavTrkListSortByYear(int ascending);

		[DispId(224)]
		void FavTrkListSortByRating(int ascending);

		[DispId(225)]
		void FavTrkListSortByPlayed(int ascending);

		[DispId(226)]
		void FavTrkListSortByLength(int ascending);

		[DispId(227)]
		void PublisherListSortByCountry(int ascending);

		[DispId(228)]
		string WS_GetAddedYears(bool isJSON);

		[DispId(229)]
		string WS_GetAddedMonths(int year, bool isJSON);

		[DispId(230)]
		string WS_GetAddedDates(int year, int month, bool isJSON);

		/// <summary>
		/// addedDate is a string, while the WS_GetAdded members before it take year and month as
		/// ints. The string's format is not fixed by this declaration.
		/// </summary>
		[DispId(231)]
		string WS_GetAlbumsFromAddedDate(int userId, string addedDate, bool isJSON);

		[DispId(232)]
		string WS_GetPublisherLetters(bool isJSON);

		[DispId(233)]
		string WS_GetPublisherItems(string letter, bool isJSON);

		[DispId(234)]
		string WS_GetAlbumsFromPublisher(int userId, string publisher, bool isJSON);

		[DispId(235)]
		string WS_GetAlbumArtistLetters(bool isJSON);

		[DispId(236)]
		string WS_GetAlbumArtistArtists(int userId, string letter, bool isJSON);

		[DispId(237)]
		string WS_GetPlayedYears(int userId, bool isJSON);

		[DispId(238)]
		string WS_GetPlayedMonths(int userId, int year, bool isJSON);

		[DispId(239)]
		string WS_GetPlayedDates(int userId, int year, int month, bool isJSON);

		/// <summary>
		/// playedDate is a string, just as addedDate is in WS_GetAlbumsFromAddedDate.
		/// </summary>
		[DispId(240)]
		string WS_GetPlayedTracksFromDate(int userId, string playedDate, bool isJSON);

		/// <summary>
		/// This is the last member, with DispId 241. A new member needs DispId 242 and must be
		/// placed after this line to keep the dual vtable layout.
		/// </summary>
		[DispId(241)]
		void UpdateReleaseTypeTexts(int userId);
	}

	/// <summary>
	/// The client implements this callback interface. Its DispId 1 is separate from
	/// IBradevexDBLibrary's DispId 1, because DispIds are scoped per interface.
	/// </summary>
	[Guid("FEAFACD1-DF99-43f4-ACD1-2F626F628D5D")]
	[ComVisible(true)]
	public interface IBradevexDBNotificationObject
	{
		[DispId(1)]
		void NotifyClient(int NotifyCode, string StringValue);
	}
}
