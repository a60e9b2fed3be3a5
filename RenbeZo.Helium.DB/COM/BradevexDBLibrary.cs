/*
 * Exposes the music database to COM clients as one object. A client first calls ConnectDatabase,
 * which builds a Manager and twelve paging lists that share its active connection. Most later
 * calls forward to that Manager, passing the matching paging list when a page is split across
 * several requests. Many GetMIB page methods turn exceptions into an error page, while the WS_
 * methods fill an HMMWS object and serialize it as XML or JSON through Respond. Setup calls such
 * as CreateNewDatabase, MySQLCaseOK and GetDatabaseUserCount build a temporary Manager from their
 * own arguments and leave the connected one alone. Notifications from the Manager and from the
 * importer framework are passed on to a client callback set through SetNotificationObject.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Helium.Models;
using Helium.Model;
using IMDBComLibrary;
using RenbeZo.Helium.DB.Data;
using RenbeZo.Helium.DB.Data.WS;
using RenbeZo.Helium.DB.Helpers;
using RenbeZo.Helium.DB.Helpers.Translation;
using RenbeZo.Helium.DB.Schema;
using RenbeZo.Helium.DB.Services;
using Newtonsoft.Json;
using Boolean=System.Boolean;
using DBNull = System.DBNull;
using Double = System.Double;
using Exception = System.Exception;
using Int32 = System.Int32;
using Math = System.Math;
using String = System.String;
using RenbeZo.Helium.DB.Import;

namespace RenbeZo.Helium.DB.COM {
    #region COM API

    #region Implementation      

    /// <summary>
    /// COM-creatable class registered under a fixed Guid and ProgId. ClassInterfaceType.None means
    /// no automatic class interface is generated, so COM clients reach its members only through the
    /// interfaces it implements, mainly IBradevexDBLibrary. Changing the Guid or ProgId changes the
    /// identity that registered clients use to create the object. The instance holds per-connection
    /// state, namely the Manager, the paging lists and the last error text, so one instance serves
    /// one database connection at a time.
    /// </summary>
    [ComVisible(true), Guid("5EA1E305-29D8-4cd0-9206-C013E00DCA46"),
     ClassInterface(ClassInterfaceType.None), ProgId("Bradevex.DBLibrary")]
    public class BradevexDBLibrary : IBradevexDBLibrary, INotificationObject, IHMMImportNotification {
      #region Const

      /// <summary>
      /// Written into PlayerCommand.Command by WS_GetLyrics, the only place in this class that uses
      /// it.
      /// </summary>
      private const String WS_COMMAND_HMM_VERSION = "hmmver";
      /// <summary>
      /// Status string that every WS_ method stores in its HMMWS response. It is set before the
      /// data is fetched, so a reply never carries any other status; a failing data call throws out
      /// of the method instead.
      /// </summary>
      private const String WS_STATUS_OK = "ok";
      private const Int32 WM_USER = 0x0400;

      #endregion

      #region Members

      /// <summary>
      /// Text returned by the ErrorMessage property. Only the setup, connection, upgrade and test
      /// methods write it, and some of them write it only on failure. Page and WS methods never
      /// touch it, so after those calls it may still hold text from an earlier, unrelated failure.
      /// It is null until the first method assigns it.
      /// </summary>
      private String _lastErrorMessage;
      /// <summary>
      /// Connected Manager, created by ConnectDatabase and null before that. Methods that use it
      /// without a null check or a try block throw NullReferenceException if called first. The
      /// GetMIB methods wrapped in try blocks return the error page instead.
      /// </summary>
      private Manager _sqlManager;
      /// <summary>
      /// Client callback that receives relayed notifications. It stays null until
      /// SetNotificationObject is called, and every path that uses it checks for null first, so no
      /// callback simply means the notifications are dropped.
      /// </summary>
      private IBradevexDBNotificationObject _internalNotificationObject;


      /// <summary>
      /// Paging lists kept between calls so a later page request can reuse what an earlier request
      /// loaded. ConnectDatabase creates all twelve on the Manager's ActiveConnection and replaces
      /// them on every reconnect, which discards whatever they held. ClearMIBCahe empties them on
      /// demand.
      /// </summary>
      private FavArtistsPagingList _favArtistsPagingList;
      private FavAlbumsPagingList _favAlbumsPagingList;
      private TracksPagingList _favTracksPagingList;
      private AlbumsPagingList _recentAlbumsPagingList;
      private AlbumsPagingList _albumsPagingList;
      private ArtistsPagingList _artistsPagingList;
      private PublishersPagingList _publishersPagingList;
      /// <summary>
      /// The five search lists are handed together to GetMIBSearch. The GetMIBSearch*Paging methods
      /// and the Search*ListSort methods then each work on one of them, so they act on whatever the
      /// last search left in that list.
      /// </summary>
      private ArtistsPagingList _searchArtistsPagingList;
      private AlbumsPagingList _searchAlbumsPagingList;
      private PublishersPagingList _searchPublishersPagingList;
      private GenresPagingList _searchGenresPagingList;
      private TracksPagingList _searchTracksPagingList;

      /// <summary>
      /// Readonly and created once per instance, so importer state lasts for the object's lifetime
      /// and survives reconnects.
      /// </summary>
      private readonly HMMImporterFramework _importerFramework;
      #endregion

      #region Constructor

      /// <summary>
      /// Builds only the importer framework. No database work happens here, and ConnectDatabase
      /// must run before any database-backed call.
      /// </summary>
      public BradevexDBLibrary()
      {
          _importerFramework = new HMMImporterFramework();
          // Registers this object as the framework's listener, so the framework can report back
          // through ImportNotification, the IHMMImportNotification member of this class.
          _importerFramework.SetListener(this);
      }

      #endregion

      #region API

      /// <summary>
      /// Create a new database.
      /// </summary>
      public Boolean CreateNewDatabase(DatabaseType databaseType, String filename, String databaseName,
                                       String serverName, String userName, String password, Int32 port) {
        // Each null text argument becomes String.Empty, so the Manager constructor never receives
        // null for filename, databaseName, serverName, userName or password. Port is passed
        // through unchanged.
        if (filename == null)
          filename = String.Empty;
        if (databaseName == null)
          databaseName = String.Empty;
        if (serverName == null)
          serverName = String.Empty;
        if (userName == null)
          userName = String.Empty;
        if (password == null)
          password = String.Empty;

        // A temporary Manager used only by this method; _sqlManager is not touched. The check
        // below treats any non-empty ErrorMessage right after construction as failure and copies
        // that text into _lastErrorMessage.
        Manager tempSqlManager = new Manager(databaseType, filename, databaseName, serverName, userName, password, port);
        if (tempSqlManager.ErrorMessage != String.Empty) {
          _lastErrorMessage = tempSqlManager.ErrorMessage;
          return false;
        }
        // CreateDatabase runs only when the database does not exist, because the && stops at the
        // first false operand. An existing database skips creation, and a failed creation returns
        // false with the Manager's error text.
        if ((!tempSqlManager.DatabaseExists) && (!tempSqlManager.CreateDatabase())) {
          _lastErrorMessage = tempSqlManager.ErrorMessage;
          return false;
        }
        // An existing or newly created database whose schema is behind is upgraded before the
        // connection test, so a true result means the schema was current or was upgraded.
        if (tempSqlManager.NeedsUpgrade) {
          try {
            // Upgrade failures arrive as exceptions, not as ErrorMessage. The catch turns them
            // into an error string; for example, an exception with message "X" gives "Upgrade
            // error: X".
            tempSqlManager.UpgradeDatabase();
          }
          catch (Exception ex) {
            _lastErrorMessage = "Upgrade error: " + ex.Message;
            return false;
          }
        }

        // Test Connection result
        if (tempSqlManager.TestConnection()) {
          // Clears old error text, so ErrorMessage is empty after a successful create-or-open.
          _lastErrorMessage = String.Empty;
          return true;
        }
        // The connection test failed after creation and upgrade succeeded; the Manager's own
        // message explains why.
        _lastErrorMessage = tempSqlManager.ErrorMessage;
        return false;
      }

      /// <summary>
      /// Read-only view of _lastErrorMessage. Check it after a false or failed result from the
      /// setup and test methods.
      /// </summary>
      public String ErrorMessage {
        get { return _lastErrorMessage; }
      }

      /// <summary>
      /// Connects to the music database.
      /// </summary>
      public String ConnectDatabase(DatabaseType databaseType, String filename, String databaseName, String serverName, String userName, String password, Int32 port) {
        // Same null-to-empty normalization as CreateNewDatabase, so both methods hand identical
        // arguments to Manager for the same input.
        if (filename == null)
          filename = String.Empty;
        if (databaseName == null)
          databaseName = String.Empty;
        if (serverName == null)
          serverName = String.Empty;
        if (userName == null)
          userName = String.Empty;
        if (password == null)
          password = String.Empty;

        // Replaces any earlier Manager, so every later call goes to the new database. Nothing here
        // checks whether the database exists or needs an upgrade; CreateNewDatabase and
        // NeedsUpgrade cover that.
        _sqlManager = new Manager(databaseType, filename, databaseName, serverName, userName, password, port);
        // Makes this object the Manager's notification listener, so its messages reach
        // NotifyClient and from there the client callback.
        _sqlManager.SetListener(this);

        // The paging lists are rebuilt even if the Manager reported an error, so the fields are
        // never left null after this call. Every list is bound to the same ActiveConnection
        // captured at this moment.
        _favArtistsPagingList = new FavArtistsPagingList(_sqlManager.ActiveConnection);
        _favAlbumsPagingList = new FavAlbumsPagingList(_sqlManager.ActiveConnection);
        _favTracksPagingList = new TracksPagingList(_sqlManager.ActiveConnection);
        _recentAlbumsPagingList = new AlbumsPagingList(_sqlManager.ActiveConnection);
        _albumsPagingList = new AlbumsPagingList(_sqlManager.ActiveConnection);
        _artistsPagingList = new ArtistsPagingList(_sqlManager.ActiveConnection);
        _publishersPagingList = new PublishersPagingList(_sqlManager.ActiveConnection);
        _searchAlbumsPagingList = new AlbumsPagingList(_sqlManager.ActiveConnection);
        _searchArtistsPagingList = new ArtistsPagingList(_sqlManager.ActiveConnection);
        _searchPublishersPagingList = new PublishersPagingList(_sqlManager.ActiveConnection);
        _searchGenresPagingList = new GenresPagingList(_sqlManager.ActiveConnection);
        _searchTracksPagingList = new TracksPagingList(_sqlManager.ActiveConnection);

        // Returns the Manager's error text rather than a Boolean, and does not copy it into
        // _lastErrorMessage. Callers should treat String.Empty as success, the same test
        // CreateNewDatabase applies.
        return _sqlManager.ErrorMessage;
      }

      /// <summary>
      /// Lists databases known to the connected server. It reports only through the return value
      /// and ErrorMessage, and throws nothing of its own.
      /// </summary>
      public String ServerDatabaseList() {
        if (_sqlManager != null) {
          // The list comes back as a single string, and the Manager's error text is copied
          // afterwards so an empty result can be told apart from a failure.
          String result = _sqlManager.ServerDatabaseList;
          _lastErrorMessage = _sqlManager.ErrorMessage;
          return result;
        }
        // Without a connection it returns an empty string and leaves _lastErrorMessage as it was.
        return String.Empty;
      }


      public void UpgradeDatabase() {
        // Cleared first, so after the call ErrorMessage reflects only this upgrade attempt. It
        // stays empty when there is no connection or nothing to upgrade.
        _lastErrorMessage = String.Empty;
        // Upgrades only when the Manager says one is needed, so calling this repeatedly is
        // harmless. Unlike CreateNewDatabase, exceptions from UpgradeDatabase are not caught here
        // and reach the COM caller.
        if ((_sqlManager != null) && (_sqlManager.NeedsUpgrade)) {
          _sqlManager.UpgradeDatabase();
          // Any failure the Manager records rather than throws is copied here.
          _lastErrorMessage = _sqlManager.ErrorMessage;
        }
      }

      /// <summary>
      /// Without a connection this does nothing and sets no error text.
      /// </summary>
      public void DeleteDatabase() {
        if (_sqlManager != null)
          _sqlManager.DeleteDatabase();
      }

      /// <summary>
      /// Check database connectivity
      /// </summary>
      public Boolean TestConnect() {
        // Uses the already connected Manager rather than building a new one.
        if (_sqlManager != null) {
          bool result = _sqlManager.TestConnection();
          // Only a failure writes the error text; success leaves any earlier message in place.
          if (!result)
            _lastErrorMessage = _sqlManager.ErrorMessage;
          return result;
        }
        // Without a connection it returns false with a fixed message naming the missing field.
        _lastErrorMessage = "_sqlManager not assigned";
        return false;
      }

      /// <summary>
      /// Verifies database
      /// </summary>
      public Boolean VerifyDatabase() {
        // Same shape as TestConnect: the result comes from the Manager, and only a false result
        // copies its error text.
        if (_sqlManager != null) {
          bool result = _sqlManager.VerifyDatabase();
          if (!result)
            _lastErrorMessage = _sqlManager.ErrorMessage;
          return result;
        }
        // Same fixed message as TestConnect when no connection exists.
        _lastErrorMessage = "_sqlManager not assigned";
        return false;
      }

      /// <summary>
      /// Returns the Manager's flag directly and never touches the error text when connected.
      /// </summary>
      public Boolean NeedsUpgrade() {
        if (_sqlManager != null) {
          return _sqlManager.NeedsUpgrade;
        }
        // A false result is ambiguous: it can mean the schema is current or that no connection
        // exists. Only the second case sets ErrorMessage.
        _lastErrorMessage = "_sqlManager not assigned";
        return false;
      }

      /// <summary>
      /// Works without a connection because it reads the static schema version, not the connected
      /// database.
      /// </summary>
      public String CurrentDBVersion() {
        return DatabaseSchema.CurrentVersion;
      }

      /// <summary>
      /// Passing null detaches the callback, because every relay checks for null before calling it.
      /// </summary>
      public void SetNotificationObject(IBradevexDBNotificationObject notificationObbject) {
        _internalNotificationObject = notificationObbject;
      }

      /// <summary>
      /// Relays a code and text from the Manager to the client callback. This is the
      /// INotificationObject side of the class.
      /// </summary>
      public void NotifyClient(Int32 notifyCode, String stringValue) {
        if (_internalNotificationObject != null) {
          // Any exception thrown by the client callback is swallowed, so a failing client cannot
          // interrupt the database operation that raised the notification.
          try {
            _internalNotificationObject.NotifyClient(notifyCode, stringValue);
          }
          catch (Exception) {
          }
        }
      }

      #region MediaInBrowser

      /// <summary>
      /// Returns the framework's importer count; it reflects whatever ReadImporters last loaded.
      /// </summary>
      public Int32 ImportersCount() {
          return _importerFramework.importerCount();
      }

      /// <summary>
      /// Copies name and filename from the framework's importer into a new BradevexDBImporter. The
      /// COM client therefore gets a separate object carrying only those two values, and changing
      /// it does not affect the framework's entry.
      /// </summary>
      public IBradevexDBImporter GetImporter(int index) {
          HMMImporter importer = _importerFramework.getImporter(index);
          BradevexDBImporter ourImporter = new BradevexDBImporter();
          ourImporter.ImporterName = importer.ImporterName;
          ourImporter.Filename = importer.Filename;
          return ourImporter;
      }

      /// <summary>
      /// Loads importers from the given folder into the framework. ImportersCount, GetImporter and
      /// the import calls work on that loaded set.
      /// </summary>
      public void ReadImporters(String importerPath) {
          _importerFramework.loadAvailableImporters(importerPath);
      }

      /// <summary>
      /// Import by position in the framework's list, using the same index as GetImporter.
      /// </summary>
      public Boolean ImportUsingImporter(int index) {
          return _importerFramework.ImportData(index);
      }

      /// <summary>
      /// Import by filename, for callers that keep the importer's Filename rather than an index.
      /// </summary>
      public Boolean ImportUsingImporterByFilename(String filename)
      {
          return _importerFramework.ImportDataByFilename(filename);
      }

      /// <summary>
      /// Tests the server connection through the existing Manager. A false result from the server
      /// test does not write ErrorMessage; only a missing connection does.
      /// </summary>
      public Boolean TestConnectMSSQL() {
        if (_sqlManager != null) {
          return _sqlManager.TestServerConnection();
        }
        _lastErrorMessage = "_sqlManager not assigned";
        return false;
      }

      /// <summary>
      /// Runs the same Manager call as TestConnectMSSQL, so both give the same answer for the same
      /// connection.
      /// </summary>
      public Boolean TestConnectMYSQL() {
        if (_sqlManager != null) {
          return _sqlManager.TestServerConnection();
        }
        _lastErrorMessage = "_sqlManager not assigned";
        return false;
      }

      public void TestNotify() {
      }

      /// <summary>
      /// Converts an XML string to JSON through Json.NET, starting at the root element.
      /// </summary>
      public String XMLToJSON(String xml) {
        XmlDocument doc = new XmlDocument();
        // With no resolver set, LoadXml does not fetch external DTDs or entities referenced by the
        // input.
        doc.XmlResolver = null;
        // Malformed input throws XmlException from LoadXml, and no catch here stops it reaching
        // the COM caller.
        doc.LoadXml(xml);
        return JsonConvert.SerializeXmlNode(doc.DocumentElement);
      }

      public Int32 MySQLCaseOK(DatabaseType databaseType, String filename, String databaseName, String serverName,
                               String userName, String password, Int32 port) {
        // Same normalization as the other setup methods, so a temporary Manager can be built from
        // raw COM arguments.
        if (filename == null)
          filename = String.Empty;
        if (databaseName == null)
          databaseName = String.Empty;
        if (serverName == null)
          serverName = String.Empty;
        if (userName == null)
          userName = String.Empty;
        if (password == null)
          password = String.Empty;

        Manager tempSqlManager = new Manager(databaseType, filename, databaseName, serverName, userName, password,
                                             port);
        // Returns whatever Int32 the Manager's case test yields. The error text is copied
        // unconditionally, so an empty ErrorMessage after this call means the test itself reported
        // no error.
        Int32 result = tempSqlManager.TestMySqlCase();
        _lastErrorMessage = tempSqlManager.ErrorMessage;
        return result;
      }

      /// <summary>
      /// Insert into the Playlist and PlaylistSource tables.
      /// </summary>
      public void createDefaultSMPs(Int32 userId, DatabaseType databaseType, String filename,
                                    String databaseName, String serverName, String userName, String password,
                                    Int32 port)
      {
        // Null-to-empty normalization as in the other setup methods.
        if (filename == null)
          filename = String.Empty;
        if (databaseName == null)
          databaseName = String.Empty;
        if (serverName == null)
          serverName = String.Empty;
        if (userName == null)
          userName = String.Empty;
        if (password == null)
          password = String.Empty;

        // A temporary Manager is built only so its Connection can be handed to the helper that
        // writes the default playlist rows for userId. The connected _sqlManager is not used, so
        // this works before ConnectDatabase.
        Manager tempSqlManager = new Manager(databaseType, filename, databaseName, serverName, userName, password, port);
        ManagerHelpers.CreateDefaultSmps(tempSqlManager.Connection, userId);
      }

      /// <summary>
      /// Shrinks a SQL Compact database
      /// </summary>
      public void shrinkSQLCompactDatabase( String databaseName )
      {
        // Fixed to SQL Compact: databaseName fills the filename slot, and every server-side
        // argument is empty with port 0. The same name is then passed to the shrink call itself.
        Manager manager = new Manager( DatabaseType.SQLCompact, databaseName, String.Empty, String.Empty, String.Empty, String.Empty, 0);
        manager.ShrinkSqlCompactDb(databaseName);
      }

      /// <summary>
      /// Returns the user count.
      /// </summary>
      public Int32 GetDatabaseUserCount(DatabaseType databaseType, String filename, String databaseName, String serverName,
                                        String userName, String password, Int32 port) {
        // Normalization as above, then a temporary Manager whose user count is returned directly.
        // Errors are not copied into _lastErrorMessage here.
        if (filename == null)
          filename = String.Empty;
        if (databaseName == null)
          databaseName = String.Empty;
        if (serverName == null)
          serverName = String.Empty;
        if (userName == null)
          userName = String.Empty;
        if (password == null)
          password = String.Empty;

        Manager tempSqlManager = new Manager(databaseType, filename, databaseName, serverName, userName, password, port);
        return tempSqlManager.GetUserDbCount();
      }

      public void UpdateDefaultUserPassword(DatabaseType databaseType, String filename, String databaseName, String serverName,
                                            String userName, String password, Int32 port, String newPassword)
      {
        // Same normalization written on single lines. The temporary Manager applies newPassword;
        // the method returns nothing and records no error text.
        if (filename == null) filename = String.Empty;
        if ( databaseName == null ) databaseName = String.Empty;
        if ( serverName == null ) serverName = String.Empty;
        if ( userName == null ) userName = String.Empty;
        if ( password == null ) password = String.Empty;

        Manager tempSqlManager = new Manager( databaseType, filename, databaseName, serverName, userName, password, port );
        tempSqlManager.UpdateDefaultUserPassword(newPassword);
      }

      /// <summary>
      /// Returns MiB year page (xml)
      /// </summary>
      public String GetMIBYearPage(Int32 year, Int32 userId)
      {
        // The try block also covers the case where no connection exists yet. The
        // NullReferenceException is caught and the caller gets the error page instead of a COM
        // failure.
        try
        {
          return _sqlManager.GetMIBYearDocument(year, userId);
        }
        catch (Exception ex)
        {
          // Every exception becomes an XML error page built from it, so this method always returns
          // a page string.
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns MiB genre page (xml)
      /// </summary>
      public String GetMIBGenrePage(String genre, Int32 userId)
      {
        try
        {
          // Genre is passed as given; null and empty strings reach the Manager unchanged.
          return _sqlManager.GetMIBGenreDocument( genre, userId );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns MiB publisher page (xml)
      /// </summary>
      public String GetMIBPublisherPage(String publisher, Int32 userId)
      {
        try
        {
          return _sqlManager.GetMIBPublisherDocument( publisher, userId );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns MiB album page (xml)
      /// </summary>
      public String GetMIBAlbumPage(Int32 albumId, Int32 userId) {
        try {
          // Same try/catch wrapper as the other MiB pages: the Manager builds the document, and
          // any exception becomes ComHelpers' error page.
          return _sqlManager.GetMIBAlbumDocument(albumId, userId);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }

      /// <summary>
      /// Returns MiB start page (xml)
      /// </summary>
      public String GetMIBStartPage(Int32 userId)
      {
        try
        {
          return _sqlManager.GetMIBStartDocument( userId );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns MiB genre overview page (xml)
      /// </summary>
      public String GetMIBGenreOverviewPage(Int32 userId)
      {
        try
        {
          return _sqlManager.GetMIBGenreOverviewDocument( userId );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns MiB statistics page (xml)
      /// </summary>
      public String GetMIBStatisticsPage( Int32 userId )
      {
        try
        {
          return _sqlManager.GetMIBStatisticsDocument( userId );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns speific genre category page (xml)
      /// </summary>
      public String GetMIBGenreCategoryPage(Int32 categoryId, Int32 userId)
      {
        try
        {
          return _sqlManager.GetMIBGenreCategoryDocument( categoryId, userId );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns speific genre style page (xml)
      /// </summary>
      public String GetMIBGenreStylePage(Int32 styleId, Int32 userId)
      {
        try
        {
          return _sqlManager.GetMIBGenreStyleDocument( styleId, userId );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns the favourite artists page (xml)
      /// </summary>
      public String GetMIBFavArtistPage(Int32 pageId, Int32 userId)
      {
        try
        {
          // The favourites paging list is passed in so the Manager can serve pageId from what that
          // list holds. FavArtListSort* reorders the same list, and ClearMIBCahe code 1 empties
          // it.
          return _sqlManager.GetMIBFavArtistsDocument( pageId, userId, _favArtistsPagingList );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns the favourite albums page (xml)
      /// </summary>
      public String GetMIBFavAlbumPage(Int32 pageId, Int32 userId)
      {
        try
        {
          // Uses the favourite-albums list, which FavAlbListSort* reorders and ClearMIBCahe code 2
          // clears.
          return _sqlManager.GetMIBFavAlbumsDocument( pageId, userId, _favAlbumsPagingList );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns the ajax discography page
      /// </summary>
      public String GetMIBAjaxDiscographyPage(String artist, Int32 userId) {
        try {
          // The four artist Ajax pages (discography, appearances, remixes, relations) share this
          // pattern: they take the artist as text plus userId and have no paging list.
          return _sqlManager.GetMIBAjaxDiscography(artist, userId);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }

      /// <summary>
      /// Returns the ajax apperances page
      /// </summary>
      public String GetMIBAjaxApperancesPage(String artist, Int32 userId) {
        try {
          return _sqlManager.GetMIBAjaxAppearances(artist, userId);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }

      /// <summary>
      /// Returns the ajax remixes page
      /// </summary>
      public String GetMIBAjaxRemixesPage(String artist, Int32 userId) {
        try {
          return _sqlManager.GetMIBAjaxRemixes(artist, userId);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }


      /// <summary>
      /// Returns the ajax relations page
      /// </summary>
      public String GetMIBAjaxRelationsPage(String artist, Int32 userId) {
        try {
          return _sqlManager.GetMIBAjaxRelations(artist, userId);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }

      /// <summary>
      /// Returns the country page
      /// </summary>
      public String GetMIBCountryPage(String country, Int32 userId) {
        try {
          return _sqlManager.GetMIBCountryDocument(country, userId);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }

      /// <summary>
      /// Returns the artist page
      /// </summary>
      public String GetMIBArtistPage(String artist, Int32 userId) {
        try {
          return _sqlManager.GetMIBArtistDocument(artist, userId);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }

      /// <summary>
      /// Returns the favourite tracks page (xml)
      /// </summary>
      public String GetMIBFavTracksPage(Int32 pageId, Int32 userId)
      {
        try
        {
          // Uses the favourite-tracks list, reordered by FavTrkListSort* and cleared by
          // ClearMIBCahe code 3.
          return _sqlManager.GetMIBFavTracksDocument( pageId, userId, _favTracksPagingList );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns the rolling 3 month artist charts
      /// </summary>
      public String GetMIBRolling3MonthChartsByArtist(Int32 userId) {
        try {
          // The twelve rolling chart methods differ only in period (3 months, 6 months, yearly,
          // overall) and subject (artist, album, track); each maps to the Manager method of the
          // same name.
          return _sqlManager.GetMIBRolling3MonthChartByArtist(userId);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }

      /// <summary>
      /// Returns the rolling 6 month artist charts
      /// </summary>
      public String GetMIBRolling6MonthChartsByArtist(Int32 userId) {
        try {
          return _sqlManager.GetMIBRolling6MonthChartByArtist(userId);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }

      /// <summary>
      /// Returns the rolling 1 year artist charts
      /// </summary>
      public String GetMIBRollingYearlyChartsByArtist(Int32 userId) {
        try {
          return _sqlManager.GetMIBRollingYearlyChartByArtist(userId);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }

      /// <summary>
      /// Returns the rolling overall artist charts
      /// </summary>
      public String GetMIBRollingOverallChartsByArtist(Int32 userId) {
        try {
          return _sqlManager.GetMIBRollingOverallChartByArtist(userId);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }

      /// <summary>
      /// Returns the rolling 3 month album charts
      /// </summary>
      public String GetMIBRolling3MonthChartsByAlbum(Int32 userId) {
        try {
          return _sqlManager.GetMIBRolling3MonthChartByAlbum(userId);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }


      /// <summary>
      /// Returns the rolling 6 month album charts
      /// </summary>
      public String GetMIBRolling6MonthChartsByAlbum(Int32 userId) {
        try {
          return _sqlManager.GetMIBRolling6MonthChartByAlbum(userId);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }


      /// <summary>
      /// Returns the rolling 1 year album charts
      /// </summary>
      public String GetMIBRollingYearlyChartsByAlbum(Int32 userId) {
        try {
          return _sqlManager.GetMIBRollingYearlyChartByAlbum(userId);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }


      /// <summary>
      /// Returns the rolling overall album charts
      /// </summary>
      public String GetMIBRollingOverallChartsByAlbum(Int32 userId) {
        try {
          return _sqlManager.GetMIBRollingOverallChartByAlbum(userId);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }


      /// <summary>
      /// Returns the rolling 3 month track charts
      /// </summary>
      public String GetMIBRolling3MonthChartsByTrack(Int32 userId) {
        try {
          return _sqlManager.GetMIBRolling3MonthChartByTrack(userId);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }


      /// <summary>
      /// Returns the rolling 6 month track charts
      /// </summary>
      public String GetMIBRolling6MonthChartsByTrack(Int32 userId) {
        try {
          return _sqlManager.GetMIBRolling6MonthChartByTrack(userId);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }


      /// <summary>
      /// Returns the rolling 1 year track charts
      /// </summary>
      public String GetMIBRollingYearlyChartsByTrack(Int32 userId) {
        try {
          return _sqlManager.GetMIBRollingYearlyChartByTrack(userId);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }


      /// <summary>
      /// Returns the rolling overall track charts
      /// </summary>
      public String GetMIBRollingOverallChartsByTrack(Int32 userId) {
        try {
          return _sqlManager.GetMIBRollingOverallChartByTrack(userId);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }


      /// <summary>
      /// Returns the recent albums page (xml)
      /// </summary>
      public String GetMIBRecentAlbumPage(Int32 pageId, Int32 userId)
      {
        try
        {
          // The recent-albums list is separate from the main albums list, so sorting or clearing
          // one leaves the other alone (ClearMIBCahe code 4 against code 5).
          return _sqlManager.GetMIBRecentAlbumsDocument( pageId, userId, _recentAlbumsPagingList );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns the TopArtists page (xml)
      /// </summary>
      public String GetMIBTopArtists(Int32 userId)
      {
        try
        {
          return _sqlManager.GetMIBTopArtistsDocument( userId );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns the MostPlayedArtists page (xml)
      /// </summary>
      public String GetMIBMostPlayedArtists(Int32 userId)
      {
        try
        {
          return _sqlManager.GetMIBMostPlayedArtistsDocument( userId );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns the TopGenres page (xml)
      /// </summary>
      public String GetMIBTopGenres(Int32 userId)
      {
        try
        {
          return _sqlManager.GetMIBTopGenresDocument( userId );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns the MostPlayedGenres page (xml)
      /// </summary>
      public String GetMIBMostPlayedGenres(Int32 userId)
      {
        try
        {
          return _sqlManager.GetMIBMostPlayedGenresDocument( userId );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns the TopYears page (xml)
      /// </summary>
      public String GetMIBTopYears(Int32 userId)
      {
        try
        {
          return _sqlManager.GetMIBTopYearsDocument( userId );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns the TopPublishers page (xml)
      /// </summary>
      public String GetMIBTopPublishers(Int32 userId)
      {
        try
        {
          return _sqlManager.GetMIBTopPublishersDocument( userId );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns the TopCountries page (xml)
      /// </summary>
      public String GetMIBTopCountries(Int32 userId) {
        try {
          return _sqlManager.GetMIBTopCountriesDocument( userId );
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns the AlbumDetails page (xml)
      /// </summary>
      public String GetMIBAlbumDetailsPage(Int32 pageId, Int32 userId, Int32 releaseTypeFilter)
      {
        try
        {
          // The details and thumbnail album pages share _albumsPagingList, so a sort applied
          // through AlbumListSort* shows in both. releaseTypeFilter is passed through unchanged.
          return _sqlManager.GetMIBAlbumDetailsListDocument( pageId, userId, _albumsPagingList, releaseTypeFilter );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns the album thumbnail page (xml)
      /// </summary>
      public String GetMIBAlbumThumbnailsPage(Int32 pageId, Int32 userId, Int32 releaseTypeFilter) {
        try {
          // Same list and arguments as GetMIBAlbumDetailsPage, but a different Manager method
          // builds the document.
          return _sqlManager.GetMIBAlbumDetailsListDocumentDetails(pageId, userId, _albumsPagingList, releaseTypeFilter);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }

      /// <summary>
      /// Returns the ArtistDetails page (xml)
      /// </summary>
      public String GetMIBArtistDetailsPage(Int32 pageId, Int32 userId, Int32 artistFilter)
      {
        try
        {
          // _artistsPagingList is shared with GetMIBAlbumArtistDetailsPage and the artist and
          // album-artist root methods, so loading or sorting through any one of them affects the
          // others.
          return _sqlManager.GetMIBArtistDetailsListDocument( pageId, userId, _artistsPagingList, artistFilter );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      public String GetMIBArtistThumbnailsPage(Int32 pageId, Int32 userId, Int32 artistFilter) {
        return string.Empty;
      }

      /// <summary>
      /// Returns the PublisherDetails page (xml)
      /// </summary>
      public String GetMIBPublisherDetailsPage(Int32 pageId, Int32 userId, Int32 publisherFilter)
      {
        try
        {
          // The details and thumbnail publisher pages share _publishersPagingList, which
          // PublisherListSort* reorders and ClearMIBCahe code 7 clears.
          return _sqlManager.GetMIBPublisherDetailsListDocument( pageId, userId, _publishersPagingList, publisherFilter );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns the PublisherThumbnails page (xml)
      /// </summary>
      public String GetMIBPublisherThumbnailsPage(Int32 pageId, Int32 userId, Int32 publisherFilter) {
        try {
          return _sqlManager.GetMIBPublisherThumbsListDocument(pageId, userId, _publishersPagingList, publisherFilter);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }


      /// <summary>
      /// Returns the MostPlayedTracks page (xml)
      /// </summary>
      public String GetMIBMostPlayedTracksPage(Int32 userId)
      {
        try
        {
          return _sqlManager.GetMIBMostPlayedTracksDocument( userId );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns the LastPlayedTracks page (xml)
      /// </summary>
      public String GetMIBLastPlayedTracksPage(Int32 userId)
      {
        try
        {
          return _sqlManager.GetMIBLastPlayedTracksDocument( userId );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns the AlbumCharts page (xml)
      /// </summary>
      public String GetMIBAlbumChartsByDate(Int32 userId, Int32 date) {
        try {
          // The chart-by-date methods (album, artist, track; by date, week, month, year) take the
          // date as an Int32 and pass it unchanged; its format is decided by the Manager.
          return _sqlManager.GetMIBAlbumChartsByDateDocument(userId, date);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }

      /// <summary>
      /// Returns the AlbumCharts page (xml)
      /// </summary>
      public String GetMIBAlbumChartsByWeek(Int32 userId, Int32 date) {
        try {
          return _sqlManager.GetMIBAlbumChartsForWeekDocument(userId, date);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }

      /// <summary>
      /// Returns the AlbumCharts page (xml)
      /// </summary>
      public String GetMIBAlbumChartsByMonth(Int32 userId, Int32 date) {
        try {
          return _sqlManager.GetMIBAlbumChartsForMonthDocument(userId, date);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }

      /// <summary>
      /// Returns the AlbumCharts page (xml)
      /// </summary>
      public String GetMIBAlbumChartsByYear(Int32 userId, Int32 date) {
        try {
          return _sqlManager.GetMIBAlbumChartsForYearDocument(userId, date);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }

      /// <summary>
      /// Returns the ArtistCharts page (xml)
      /// </summary>
      public String GetMIBArtistChartsByDate(Int32 userId, Int32 date)
      {
        try
        {
          return _sqlManager.GetMIBArtistChartsByDateDocument( userId, date );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns the ArtistCharts page (xml)
      /// </summary>
      public String GetMIBArtistChartsByWeek(Int32 userId, Int32 date) {
        try {
          return _sqlManager.GetMIBArtistChartsForWeekDocument(userId, date);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }

      /// <summary>
      /// Returns the ArtistCharts page (xml)
      /// </summary>
      public String GetMIBArtistChartsByMonth(Int32 userId, Int32 date)
      {
        try
        {
          return _sqlManager.GetMIBArtistChartsForMonthDocument( userId, date );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns the ArtistCharts page (xml)
      /// </summary>
      public String GetMIBArtistChartsByYear(Int32 userId, Int32 date) {
        try {
          return _sqlManager.GetMIBArtistChartsForYearDocument(userId, date);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }

      /// <summary>
      /// Returns the TrackCharts page (xml)
      /// </summary>
      public String GetMIBTrackChartsByDate(Int32 userId, Int32 date)
      {
        try
        {
          return _sqlManager.GetMIBTrackChartsByDateDocument( userId, date );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns the TrackCharts page (xml)
      /// </summary>
      public String GetMIBTrackChartsByWeek(Int32 userId, Int32 date) {
        try {
          return _sqlManager.GetMIBTrackChartsForWeekDocument(userId, date);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }

      /// <summary>
      /// Returns the TrackCharts page (xml)
      /// </summary>
      public String GetMIBTrackChartsByMonth(Int32 userId, Int32 date)
      {
        try
        {
          return _sqlManager.GetMIBTrackChartsForMonthDocument( userId, date );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns the TrackCharts page (xml)
      /// </summary>
      public String GetMIBTrackChartsByYear(Int32 userId, Int32 date) {
        try {
          return _sqlManager.GetMIBTrackChartsForYearDocument(userId, date);
        }
        catch (Exception ex) {
          return ComHelpers.GetMibErrorPage(ex);
        }
      }

      /// <summary>
      /// Returns the initial Search page (xml)
      /// </summary>
      public String GetMIBSearch(Int32 userId, String searchArg, Int32 searchType)
      {
        try
        {
          // Hands all five search lists to the Manager at once, so a new search can refill each
          // result type. The paging methods below then page through whatever this call left in
          // them.
          return _sqlManager.GetMIBSearchDocument( userId, searchArg, searchType, _searchArtistsPagingList, _searchAlbumsPagingList,
                                                   _searchPublishersPagingList, _searchGenresPagingList, _searchTracksPagingList );
        }
        catch (Exception ex)
        {
          return ComHelpers.GetMibErrorPage( ex );
        }
      }

      /// <summary>
      /// Returns the artist paging xml document
      /// </summary>
      public String GetMIBSearchArtistPaging(Int32 userID, Int32 pageID)
      {
        // The search paging calls have no try block, so a Manager exception, or a missing
        // connection, reaches the COM caller as a failed call rather than as an error page.
        return _sqlManager.GetMIBSearchArtistPagingDocument( userID, pageID, _searchArtistsPagingList );
      }

      /// <summary>
      /// Returns the album paging xml document
      /// </summary>
      public String GetMIBSearchAlbumPaging(Int32 userID, Int32 pageID)
      {
        return _sqlManager.GetMIBSearchAlbumPagingDocument( userID, pageID, _searchAlbumsPagingList );
      }

      /// <summary>
      /// Returns the publisher paging xml document
      /// </summary>
      public String GetMIBSearchPublisherPaging(Int32 userID, Int32 pageID)
      {
        return _sqlManager.GetMIBSearchPublisherPagingDocument( userID, pageID, _searchPublishersPagingList );
      }

      /// <summary>
      /// Returns the genre paging xml document
      /// </summary>
      public String GetMIBSearchGenrePaging(Int32 userID, Int32 pageID)
      {
        return _sqlManager.GetMIBSearchGenrePagingDocument( userID, pageID, _searchGenresPagingList );
      }

      /// <summary>
      /// Returns the track paging xml document
      /// </summary>
      public String GetMIBSearchTrackPaging(Int32 userID, Int32 pageID)
      {
        return _sqlManager.GetMIBSearchTrackPagingDocument( userID, pageID, _searchTracksPagingList );
      }

      /// <summary>
      /// Returns the NowPlaying page (xml)
      /// </summary>
      public String GetNowPlayingPage(Int32 userID, Int32 detailID, Int32 useLastFM)
      {
        // Only the value 1 turns the flag on; 0, 2 or any other integer passes false.
        return _sqlManager.GetNowPlayingDocument( userID, detailID, useLastFM == 1 );
      }

      /// <summary>
      /// Returns the rematch track page xml document
      /// </summary>
      public String GetMIBTrackPage(Int32 userID, Int32 detailID)
      {
        // Like the search paging methods, this has no exception wrapper.
        return _sqlManager.GetMIBTrackDocument( userID, detailID );
      }

      /// <summary>
      /// Clears MiB Paging list cache
      /// </summary>
      public void ClearMIBCahe(Int32 cacheType)
      {
        // Selects which paging lists to empty. Code 0 clears all twelve, codes 1 to 12 each clear
        // one list in the order of the case labels, and any other value does nothing. The lists
        // must exist, so this needs a prior ConnectDatabase.
        switch (cacheType)
        {
          //All
          case 0:
            {
              // Clears every list that ConnectDatabase creates, leaving none holding earlier
              // results.
              _favArtistsPagingList.Clear();
              _favAlbumsPagingList.Clear();
              _favTracksPagingList.Clear();
              _recentAlbumsPagingList.Clear();
              _albumsPagingList.Clear();
              _artistsPagingList.Clear();
              _publishersPagingList.Clear();
              _searchArtistsPagingList.Clear();
              _searchAlbumsPagingList.Clear();
              _searchPublishersPagingList.Clear();
              _searchGenresPagingList.Clear();
              _searchTracksPagingList.Clear();

              break;
            }

            //FavArtistsPagingList
          case 1:
            {
              _favArtistsPagingList.Clear();
              break;
            }

            //FavAlbumsPagingList
          case 2:
            {
              _favAlbumsPagingList.Clear();
              break;
            }

            //FavTracksPagingList
          case 3:
            {
              _favTracksPagingList.Clear();
              break;
            }

            //RecentAlbumsPagingList
          case 4:
            {
              _recentAlbumsPagingList.Clear();
              break;
            }

            //AlbumsPagingList
          case 5:
            {
              _albumsPagingList.Clear();
              break;
            }

            //ArtistsPagingList
          case 6:
            {
              _artistsPagingList.Clear();
              break;
            }

            //PublishersPagingList
          case 7:
            {
              _publishersPagingList.Clear();
              break;
            }

            //SearchArtistsPagingList
          case 8:
            {
              _searchArtistsPagingList.Clear();
              break;
            }

            //SearchAlbumsPagingList
          case 9:
            {
              _searchAlbumsPagingList.Clear();
              break;
            }

            //SearchPublishersPagingList
          case 10:
            {
              _searchPublishersPagingList.Clear();
              break;
            }

            //SearchGenresPagingList
          case 11:
            {
              _searchGenresPagingList.Clear();
              break;
            }

            //SearchTracksPagingList
          case 12:
            {
              _searchTracksPagingList.Clear();

              break;
            }
        }
      }

      public String GetNowPlayingNoFileDocument()
      {
        // The two Now Playing fallback documents take no arguments and go straight to the Manager.
        return _sqlManager.GetNowPlayingNoFileDocument();
      }

      public String GetNowPlayingNotInDBDocument() {
        return _sqlManager.GetNowPlayingNotInDBDocument();
      }

      #endregion

      #region SMP

      /// <summary>
      /// Returns the summary for the details table into a xml formatted string.
      /// </summary>
      public String GetSummaryForAlbum(Int32 albumID, Int32 userID)
      {
        // The summary and gadget methods have no exception wrapper; failures reach the COM caller
        // directly.
        return _sqlManager.GetSummaryForAlbum( albumID, userID );
      }

      /// <summary>
      /// Returns the summary for the details table into a xml formatted string.
      /// </summary>
      public String GetSummaryForArtist(Int32 artistID, Int32 userID)
      {
        return _sqlManager.GetSummaryForArtist( artistID, userID );
      }

      /// <summary>
      /// Return the Summary for an empty Album
      /// </summary>
      public String GetSummaryForAlbumEmpty()
      {
        // The Empty and NotInDB variants build documents from no record, but they still go through
        // the connected Manager, so they also need ConnectDatabase first.
        return _sqlManager.GetSummaryForAlbumEmpty();
      }

      /// <summary>
      /// Return the Summary for an empty Artist
      /// </summary>
      public String GetSummaryForArtistEmpty()
      {
        return _sqlManager.GetSummaryForArtistEmpty();
      }

      /// <summary>
      /// Returns the summary as an xml formatted string.
      /// </summary>
      public String GetSummaryForTrack(int detailID, int userID)
      {
        return _sqlManager.GetSummaryForTrack(detailID, userID);
      }

      public String GetSummaryForTrackEmpty()
      {
        return _sqlManager.GetSummaryForTrackEmpty();
      }

      public String GetSummaryForTrackNotInDB()
      {
        return _sqlManager.GetSummaryForTrackNotInDB();
      }

      /// <summary>
      /// Returns the summary for the podcast
      /// </summary>
      public String GetSummaryForPodcast( Int32 podcastID, Int32 userID ) {
        return _sqlManager.GetSummaryForPodcast( podcastID, userID);
      }

      public String GetSummaryForMultipleFiles( String data )
      {
        // The data string is passed unparsed; its format is whatever GetSummaryMulti expects.
        return _sqlManager.GetSummaryMulti(data);
      }

      #endregion

      #region Gadget

      /// <summary>
      /// Returns the gadget for the details table into a xml formatted string.
      /// </summary>
      public String GetGadgetFavourites(Int32 detailID, Int32 userID)
      {
        // The gadget methods all pass an id and a user id to the matching Manager method;
        // GetGadgetAlbum takes an album id, while the others take the id named detailID.
        return _sqlManager.GetGadgetFavourites( detailID, userID );
      }

      /// <summary>
      /// Returns the gadget for the details table into a xml formatted string.
      /// </summary>
      public String GetGadgetLyrics(Int32 detailID, Int32 userID)
      {
        return _sqlManager.GetGadgetLyrics( detailID, userID );
      }

      public String GetGadgetSuggested(Int32 detailID, Int32 userID) {
        return _sqlManager.GetGadgetSuggested(detailID, userID);
      }

      /// <summary>
      /// Returns the gadget for the details table into a xml formatted string.
      /// </summary>
      public String GetGadgetAlbum(Int32 albumID, Int32 userID)
      {
        return _sqlManager.GetGadgetAlbum( albumID, userID );
      }

      /// <summary>
      /// Returns the gadget for the details table into a xml formatted string.
      /// </summary>
      public String GetGadgetArtist(Int32 detailID, Int32 userID)
      {
        return _sqlManager.GetGadgetArtist( detailID, userID );
      }

      #endregion

      public String InitGeneralHelper(string templatePath) {
        // Paths are built by plain concatenation, so templatePath must end with a path separator.
        // For example, "Templates\" gives "Templates\MiB Skins\Default\", while "Templates" would
        // give "TemplatesMiB Skins\Default\". Translations load before GeneralHelper is
        // initialised, and the returned string comes from that initialisation.
        TranslationHelper.LoadTranslations(templatePath + "MiB Skins\\Default\\", templatePath + "Now Playing\\Default\\", templatePath + "Summary\\Default\\");
        return GeneralHelper.InitGeneralHelper(templatePath);
      }

      public String GetMIBCountriesList(Int32 userID) {
        return _sqlManager.GetMIBCountriesListDocument(userID);
      }
    
      public String GetCharts(Int32 userID) {
        return _sqlManager.GetMIBChartsDocument(userID);
      }

      public void ArtistListSortByName(Int32 ascending) {
        // Every list sort method follows one pattern: record the sort field on the Manager, flip
        // the stored direction flag, and re-sort the paging list with the new flag.
        _sqlManager.ArtistListSort = ArtistListSort.Name;

        // The new direction is always the opposite of the stored flag, so repeated calls
        // alternate. If ArtistListSortAsc is false, this call makes it true and SortByName
        // receives true; the next call makes it false again. Switching to another field also flips
        // the flag instead of resetting it.
        if (_sqlManager.ArtistListSortAsc)
          _sqlManager.ArtistListSortAsc = false;
        else
          _sqlManager.ArtistListSortAsc = true;

        // Re-sorts the list the Manager already holds, so the next page request shows the new
        // order without a fresh query from this class.
        _artistsPagingList.SortByName(_sqlManager.ArtistListSortAsc);
      }

      public void ArtistListSortByCountry(Int32 ascending) {
        _sqlManager.ArtistListSort = ArtistListSort.Country;

        if (_sqlManager.ArtistListSortAsc)
          _sqlManager.ArtistListSortAsc = false;
        else
          _sqlManager.ArtistListSortAsc = true;

        _artistsPagingList.SortByCountry(_sqlManager.ArtistListSortAsc);
      }

      public void ArtistListSortByCount(Int32 ascending) {
        _sqlManager.ArtistListSort = ArtistListSort.Count;

        if (_sqlManager.ArtistListSortAsc)
          _sqlManager.ArtistListSortAsc = false;
        else
          _sqlManager.ArtistListSortAsc = true;

        _artistsPagingList.SortByCount(_sqlManager.ArtistListSortAsc);
      }

      public void ArtistListSortByFormed(Int32 ascending) {
        _sqlManager.ArtistListSort = ArtistListSort.Formed;

        if (_sqlManager.ArtistListSortAsc)
          _sqlManager.ArtistListSortAsc = false;
        else
          _sqlManager.ArtistListSortAsc = true;

        _artistsPagingList.SortByFormed(_sqlManager.ArtistListSortAsc);
      }

      public void ArtistListSortByDisbanded(Int32 ascending) {
        _sqlManager.ArtistListSort = ArtistListSort.Disbanded;

        if (_sqlManager.ArtistListSortAsc)
          _sqlManager.ArtistListSortAsc = false;
        else
          _sqlManager.ArtistListSortAsc = true;

        _artistsPagingList.SortByDisbanded(_sqlManager.ArtistListSortAsc);
      }

      public void AlbumListSortByName(Int32 ascending) {
        _sqlManager.AlbumListSort = AlbumListSort.Name;

        if (_sqlManager.AlbumListSortAsc)
          _sqlManager.AlbumListSortAsc = false;
        else
          _sqlManager.AlbumListSortAsc = true;

        // SortByName on the albums list takes a second true argument that the other album sorts do
        // not.
        _albumsPagingList.SortByName(_sqlManager.AlbumListSortAsc, true);
      }

      public void AlbumListSortByArtist(Int32 ascending) {
        _sqlManager.AlbumListSort = AlbumListSort.Artist;

        if (_sqlManager.AlbumListSortAsc)
          _sqlManager.AlbumListSortAsc = false;
        else
          _sqlManager.AlbumListSortAsc = true;

        _albumsPagingList.SortByArtist(_sqlManager.AlbumListSortAsc);
      }

      public void AlbumListSortByCount(Int32 ascending) {
        _sqlManager.AlbumListSort = AlbumListSort.Count;

        if (_sqlManager.AlbumListSortAsc)
          _sqlManager.AlbumListSortAsc = false;
        else
          _sqlManager.AlbumListSortAsc = true;

        _albumsPagingList.SortByItems(_sqlManager.AlbumListSortAsc);
      }

      public void AlbumListSortByLength(Int32 ascending) {
        _sqlManager.AlbumListSort = AlbumListSort.Length;

        if (_sqlManager.AlbumListSortAsc)
          _sqlManager.AlbumListSortAsc = false;
        else
          _sqlManager.AlbumListSortAsc = true;

        _albumsPagingList.SortByLength(_sqlManager.AlbumListSortAsc);
      }

      public void AlbumListSortByYear(Int32 ascending) {
        _sqlManager.AlbumListSort = AlbumListSort.ReleaseYear;

        if (_sqlManager.AlbumListSortAsc)
          _sqlManager.AlbumListSortAsc = false;
        else
          _sqlManager.AlbumListSortAsc = true;

        _albumsPagingList.SortByYear(_sqlManager.AlbumListSortAsc);
      }

      public void AlbumListSortByReleaseType(Int32 ascending) {
        _sqlManager.AlbumListSort = AlbumListSort.ReleaseType;

        if (_sqlManager.AlbumListSortAsc)
          _sqlManager.AlbumListSortAsc = false;
        else
          _sqlManager.AlbumListSortAsc = true;

        _albumsPagingList.SortByReleaseType(_sqlManager.AlbumListSortAsc);
      }

      public void AlbumListSortByRating(Int32 ascending) {
        _sqlManager.AlbumListSort = AlbumListSort.Rating;

        if (_sqlManager.AlbumListSortAsc)
          _sqlManager.AlbumListSortAsc = false;
        else
          _sqlManager.AlbumListSortAsc = true;

        _albumsPagingList.SortByRating(_sqlManager.AlbumListSortAsc);
      }

      public void SearchArtistListSortByName(Int32 ascending) {
        // The search artist sorts use the same ArtistListSort and ArtistListSortAsc as the main
        // artist sorts. For example, sorting the main list by name makes the flag true; a
        // following search sort by country flips it to false, so the two lists can end up in
        // different directions.
        _sqlManager.ArtistListSort = ArtistListSort.Name;

        if (_sqlManager.ArtistListSortAsc)
          _sqlManager.ArtistListSortAsc = false;
        else
          _sqlManager.ArtistListSortAsc = true;

        _searchArtistsPagingList.SortByName(_sqlManager.ArtistListSortAsc);
      }

      public void SearchArtistListSortByCountry(Int32 ascending) {
        _sqlManager.ArtistListSort = ArtistListSort.Country;

        if (_sqlManager.ArtistListSortAsc)
          _sqlManager.ArtistListSortAsc = false;
        else
          _sqlManager.ArtistListSortAsc = true;

        _searchArtistsPagingList.SortByCountry(_sqlManager.ArtistListSortAsc);
      }

      public void SearchArtistListSortByCount(Int32 ascending) {
        _sqlManager.ArtistListSort = ArtistListSort.Count;

        if (_sqlManager.ArtistListSortAsc)
          _sqlManager.ArtistListSortAsc = false;
        else
          _sqlManager.ArtistListSortAsc = true;

        _searchArtistsPagingList.SortByCount(_sqlManager.ArtistListSortAsc);
      }

      public void SearchArtistListSortByFormed(Int32 ascending) {
        _sqlManager.ArtistListSort = ArtistListSort.Formed;

        if (_sqlManager.ArtistListSortAsc)
          _sqlManager.ArtistListSortAsc = false;
        else
          _sqlManager.ArtistListSortAsc = true;

        _searchArtistsPagingList.SortByFormed(_sqlManager.ArtistListSortAsc);
      }

      public void SearchArtistListSortByDisbanded(Int32 ascending) {
        _sqlManager.ArtistListSort = ArtistListSort.Disbanded;

        if (_sqlManager.ArtistListSortAsc)
          _sqlManager.ArtistListSortAsc = false;
        else
          _sqlManager.ArtistListSortAsc = true;

        _searchArtistsPagingList.SortByDisbanded(_sqlManager.ArtistListSortAsc);
      }

      public void SearchAlbumListSortByName(Int32 ascending) {
        // Album search sorts share AlbumListSort and AlbumListSortAsc with the main album sorts,
        // so the flag flips across both lists.
        _sqlManager.AlbumListSort = AlbumListSort.Name;

        if (_sqlManager.AlbumListSortAsc)
          _sqlManager.AlbumListSortAsc = false;
        else
          _sqlManager.AlbumListSortAsc = true;

        _searchAlbumsPagingList.SortByName(_sqlManager.AlbumListSortAsc, true);
      }

      public void SearchAlbumListSortByArtist(Int32 ascending) {
        _sqlManager.AlbumListSort = AlbumListSort.Artist;

        if (_sqlManager.AlbumListSortAsc)
          _sqlManager.AlbumListSortAsc = false;
        else
          _sqlManager.AlbumListSortAsc = true;

        _searchAlbumsPagingList.SortByArtist(_sqlManager.AlbumListSortAsc);
      }

      public void SearchAlbumListSortByCount(Int32 ascending) {
        _sqlManager.AlbumListSort = AlbumListSort.Count;

        if (_sqlManager.AlbumListSortAsc)
          _sqlManager.AlbumListSortAsc = false;
        else
          _sqlManager.AlbumListSortAsc = true;

        _searchAlbumsPagingList.SortByItems(_sqlManager.AlbumListSortAsc);
      }

      public void SearchAlbumListSortByLength(Int32 ascending) {
        _sqlManager.AlbumListSort = AlbumListSort.Length;

        if (_sqlManager.AlbumListSortAsc)
          _sqlManager.AlbumListSortAsc = false;
        else
          _sqlManager.AlbumListSortAsc = true;

        _searchAlbumsPagingList.SortByLength(_sqlManager.AlbumListSortAsc);
      }

      public void SearchAlbumListSortByYear(Int32 ascending) {
        _sqlManager.AlbumListSort = AlbumListSort.ReleaseYear;

        if (_sqlManager.AlbumListSortAsc)
          _sqlManager.AlbumListSortAsc = false;
        else
          _sqlManager.AlbumListSortAsc = true;

        _searchAlbumsPagingList.SortByYear(_sqlManager.AlbumListSortAsc);
      }

      public void SearchAlbumListSortByReleaseType(Int32 ascending) {
        _sqlManager.AlbumListSort = AlbumListSort.ReleaseType;

        if (_sqlManager.AlbumListSortAsc)
          _sqlManager.AlbumListSortAsc = false;
        else
          _sqlManager.AlbumListSortAsc = true;

        _searchAlbumsPagingList.SortByReleaseType(_sqlManager.AlbumListSortAsc);
      }

      public void SearchAlbumListSortByRating(Int32 ascending) {
        _sqlManager.AlbumListSort = AlbumListSort.Rating;

        if (_sqlManager.AlbumListSortAsc)
          _sqlManager.AlbumListSortAsc = false;
        else
          _sqlManager.AlbumListSortAsc = true;

        _searchAlbumsPagingList.SortByRating(_sqlManager.AlbumListSortAsc);
      }

      public void SearchTrackListSortByTitle(Int32 ascending) {
        // The track sorts for search results keep their field and direction in TrackListSort and
        // TrackListSortAsc, which the favourite-track sorts also flip.
        _sqlManager.TrackListSort = TrackListSort.Title;

        if (_sqlManager.TrackListSortAsc)
          _sqlManager.TrackListSortAsc = false;
        else
          _sqlManager.TrackListSortAsc = true;

        _searchTracksPagingList.SortByTitle(_sqlManager.TrackListSortAsc);
      }

      public void SearchTrackListSortByArtist(Int32 ascending) {
        _sqlManager.TrackListSort = TrackListSort.Artist;

        if (_sqlManager.TrackListSortAsc)
          _sqlManager.TrackListSortAsc = false;
        else
          _sqlManager.TrackListSortAsc = true;

        _searchTracksPagingList.SortByArtist(_sqlManager.TrackListSortAsc);
      }

      public void SearchTrackListSortByAlbum(Int32 ascending) {
        _sqlManager.TrackListSort = TrackListSort.Album;

        if (_sqlManager.TrackListSortAsc)
          _sqlManager.TrackListSortAsc = false;
        else
          _sqlManager.TrackListSortAsc = true;

        _searchTracksPagingList.SortByAlbum(_sqlManager.TrackListSortAsc);
      }

      public void SearchTrackListSortByYear(Int32 ascending) {
        _sqlManager.TrackListSort = TrackListSort.Year;

        if (_sqlManager.TrackListSortAsc)
          _sqlManager.TrackListSortAsc = false;
        else
          _sqlManager.TrackListSortAsc = true;

        _searchTracksPagingList.SortByYear(_sqlManager.TrackListSortAsc);
      }

      public void SearchTrackListSortByLength(Int32 ascending) {
        _sqlManager.TrackListSort = TrackListSort.Length;

        if (_sqlManager.TrackListSortAsc)
          _sqlManager.TrackListSortAsc = false;
        else
          _sqlManager.TrackListSortAsc = true;

        _searchTracksPagingList.SortByLength(_sqlManager.TrackListSortAsc);
      }

      public void SearchTrackListSortByRating(Int32 ascending) {
        _sqlManager.TrackListSort = TrackListSort.Rating;

        if (_sqlManager.TrackListSortAsc)
          _sqlManager.TrackListSortAsc = false;
        else
          _sqlManager.TrackListSortAsc = true;

        _searchTracksPagingList.SortByRating(_sqlManager.TrackListSortAsc);
      }

      public String VisibleAlbumsList() {
        // Returns the Manager's current album ID string as is; its content depends on what the
        // Manager last loaded.
        return _sqlManager.ActiveAlbumIDs;
      }

      public String VisibleArtistsList() {
        return _sqlManager.ActiveArtistIDs;
      }

      #region Discover


      public String GetDiscoverArtistsPage(String artist, Int32 userID) {
        // The Discover methods pass their arguments straight to the Manager, without a try block
        // or paging list.
        return _sqlManager.GetMIBDiscoverArtists(artist, userID);
      }

      public String GetDiscoverArtistsPageSimilar(String artist, Int32 userID, String xmlData) {
        return _sqlManager.GetMIBDiscoverArtistsPageSimilar(artist, userID, xmlData);
      }

      public String GetDiscoverArtistsPageMain(String artist, Int32 userID) {
        return _sqlManager.GetMIBDiscoverArtistsPageMain(artist, userID);
      }

      public String GetDiscoverArtistsTrackList(String artist, Int32 userID, String divId) {
        return _sqlManager.GetMIBDiscoverArtistsTracklist(artist, userID, divId);
      }

      public String GetMIBAjaxVideos(Int32 artistID, Int32 userID) {
        return _sqlManager.GetMIBAjaxVideos(artistID, userID);
      }

      public String GetDiscoverTracksPage(Int32 detailID, Int32 userID) {
        return _sqlManager.GetMIBDiscoverTracks(detailID, userID);
      }

      public String GetDiscoverTracksPageAjax(Int32 detailID, Int32 userID, String xmlData) {
        // Argument order differs from the public signature: xmlData goes before userID in the
        // Manager call.
        return _sqlManager.GetMIBDiscoverTracksPageAjax(detailID, xmlData, userID);
      }

      public String GetDiscoverTracksPageMain(Int32 detailID, Int32 userID) {
        return _sqlManager.GetMIBDiscoverTracksPageMain(detailID, userID);
      }


      #endregion

      #region HMMWebService

      public String WSGetLastPlayedTracks(int userID) {
        return String.Empty;
      }

      #endregion

      #region Artist Page

      public String GetDiscoverArtistsAsXML( String artist, Int32 userId ) {
        return _sqlManager.GetDiscoverArtistsAsXML(artist, userId);
      }

      #endregion

      #region HMMWWebServices

      public String WS_GetPlaylists(int userId, Boolean isJSON) {
        // Each WS_ method builds a new HMMWS, sets Status to "ok", fills one collection from
        // DataServiceWS using the Manager's ActiveConnection, and serializes it through Respond.
        // Only the filled collection differs between them.
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.Playlists = DataServiceWS.Instance.Playlists.GetPlaylists(userId, 0, _sqlManager.ActiveConnection);

        return Respond(response, isJSON);
      }

      public String WS_GetPlaylistContents(int userId, int playlistId, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.TrackListItems = DataServiceWS.Instance.Playlists.GetTracksFromPlaylist(userId, playlistId, _sqlManager.ActiveConnection);

        return Respond(response, isJSON);
      }

      public String WS_GetArtistLetters( Boolean isJSON ) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        // UseSortOrder comes from the Manager and is set through SetUseSortOrder. Methods that
        // pass it let that setting affect the order of the results.
        response.Letters = DataServiceWS.Instance.Artists.ArtistLetters( _sqlManager.ActiveConnection, _sqlManager.UseSortOrder );

        return Respond( response, isJSON );
      }

      public String WS_GetArtistItems(int userId, string searchArg, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.ArtistListItems = DataServiceWS.Instance.Artists.ArtistListItems( userId, searchArg, _sqlManager.ActiveConnection, _sqlManager.UseSortOrder );

        return Respond(response, isJSON);
      }

      public String WS_GetArtistFavourites(int userId, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.ArtistListItems = DataServiceWS.Instance.Artists.FavouriteArtistListItems( userId, _sqlManager.ActiveConnection, _sqlManager.UseSortOrder );

        return Respond(response, isJSON);
      }

      public String WS_GetArtistTracks(int userId, string searchArg, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.TrackListItems = DataServiceWS.Instance.Artists.GetTracksFromArtist(userId, searchArg, _sqlManager.ActiveConnection, _sqlManager.UseSortOrder);

        return Respond(response, isJSON);
      }

      public String WS_GetArtistInformation(int userId, int id, Boolean isArtist, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        // The isArtist flag is passed to the data service unchanged, along with id, so id is read
        // according to that flag.
        response.ArtistListItems = DataServiceWS.Instance.Artists.GetArtistInformation( userId, id, isArtist, _sqlManager.ActiveConnection );

        return Respond(response, isJSON);
      }

      public String WS_GetArtistDiscover(int userId, string artist, Boolean isJSON)
      {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.ArtistListItems = DataServiceWS.Instance.Artists.DiscoverArtists(userId, artist, _sqlManager.ActiveConnection);

        return Respond(response, isJSON);
      }

      public String WS_GetAlbumLetters(Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.Letters = DataServiceWS.Instance.Albums.AlbumLetters(_sqlManager.ActiveConnection, _sqlManager.UseSortOrder);

        return Respond(response, isJSON);
      }

      public String WS_GetAlbumItems(int userId, string searchArg, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.AlbumListItems = DataServiceWS.Instance.Albums.AlbumListItems(userId, searchArg, _sqlManager.ActiveConnection, _sqlManager.UseSortOrder);

        return Respond(response, isJSON);
      }

      public String WS_GetAlbumFavourites(int userId, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.AlbumListItems = DataServiceWS.Instance.Albums.FavouriteAlbumListItems(userId, _sqlManager.ActiveConnection, _sqlManager.UseSortOrder);

        return Respond(response, isJSON);
      }

      public String WS_GetAlbumsFromYear(int userId, int year, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.AlbumListItems = DataServiceWS.Instance.Albums.AlbumsFromYear(userId, year, _sqlManager.ActiveConnection, _sqlManager.UseSortOrder);

        return Respond(response, isJSON);
      }

      public String WS_GetAlbumsFromArtist(int userId, string searchArg, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.AlbumListItems = DataServiceWS.Instance.Albums.AlbumsFromArtist(userId, searchArg, _sqlManager.ActiveConnection, _sqlManager.UseSortOrder);

        return Respond(response, isJSON);
      }

      public String WS_GetAlbumInformation(Int32 userId, Int32 id, Boolean isAlbum, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;

        // The data service takes id before userId, the reverse of this method's own parameter
        // order.
        response.AlbumListItems = DataServiceWS.Instance.Albums.AlbumInfo(id, userId, isAlbum, _sqlManager.ActiveConnection);

        return Respond(response, isJSON);
      }

      public String WS_GetAlbumTracks(int userId, int id, Boolean isAlbum, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.TrackListItems = DataServiceWS.Instance.Albums.GetTracksFromAlbum(id, userId, isAlbum, _sqlManager.ActiveConnection, _sqlManager.UseSortOrder);

        return Respond(response, isJSON);
      }

      public String WS_GetGenreLetters(Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        // Unlike the artist and album letter calls, the genre calls pass no sort-order setting.
        response.Letters = DataServiceWS.Instance.Genres.GenreLetters(_sqlManager.ActiveConnection);

        return Respond(response, isJSON);
      }

      public String WS_GetGenreItems(int userId, string searchArg, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.GenreListItems = DataServiceWS.Instance.Genres.GenreListItems(userId, searchArg, _sqlManager.ActiveConnection);

        return Respond(response, isJSON);
      }

      public String WS_GetGenreTracks(int userId, string searchArg, Boolean isJSON) {
        HMMWS response = new HMMWS();

        // A userId of 0 is replaced by the database's default user before the query runs. The
        // other WS methods pass 0 through unchanged.
        if (userId == 0) {
          userId = WSHelpers.GetDefaultUserID(_sqlManager.ActiveConnection);
        }

        response.Status = WS_STATUS_OK;
        response.TrackListItems = DataServiceWS.Instance.Genres.GetTracksFromGenre(userId, searchArg, _sqlManager.ActiveConnection);

        return Respond(response, isJSON);
      }

      public String WS_GetRatingValues(int userId, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        // Rating values travel in the Letters collection, the same field the letter, year and date
        // lists use.
        response.Letters = DataServiceWS.Instance.Ratings.RatingValues(userId, _sqlManager.ActiveConnection);

        return Respond(response, isJSON);
      }

      public String WS_GetRatingTracks(int userId, int rating, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.TrackListItems = DataServiceWS.Instance.Ratings.GetTracksFromRating(userId, rating, _sqlManager.ActiveConnection);

        return Respond(response, isJSON);
      }

      public String WS_GetYears(int userId, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.Letters = DataServiceWS.Instance.Years.GetYears(userId, _sqlManager.ActiveConnection);

        return Respond(response, isJSON);
      }

      public String WS_GetSearch(Int32 userId, String searchArg, String searchType, Boolean exact, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        // searchType stays a string here, unlike the Int32 search type of GetMIBSearch, and exact
        // is passed unchanged.
        response.TrackListItems = DataServiceWS.Instance.Search.GetSearchResult(searchArg, searchType, exact, userId, _sqlManager.ActiveConnection, _sqlManager.UseSortOrder);

        return Respond( response, isJSON );
      }

      public String WS_GetLyrics(Int32 id, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        // The lyrics reply uses PlayerCommand instead of a list: Command gets the class constant
        // and Value3 gets the lyrics text.
        response.PlayerCommand.Command = WS_COMMAND_HMM_VERSION;
        response.PlayerCommand.Value3 = DataServiceWS.Instance.Tracks.GetLyrics(id, _sqlManager.ActiveConnection);

        return Respond(response, isJSON);
      }

      public String WS_GetTrackInformation(Int32 id, Int32 userId, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.TrackListItems = DataServiceWS.Instance.Tracks.GetTrackInformation( id, userId, _sqlManager.ActiveConnection);

        return Respond(response, isJSON);
      }

      public String WS_GetSubtrack(Int32 id, Int32 index, Int32 userId, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.TrackListItems = DataServiceWS.Instance.Tracks.GetSubtrackInformation( id, index, userId, _sqlManager.ActiveConnection );

        return Respond(response, isJSON);
      }

      public String WS_GetSubtracksForParent(Int32 id, Int32 userId, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        // The subtrack calls identify the parent by id, and GetSubtrack also takes an index into
        // its subtracks, all passed straight through.
        response.TrackListItems = DataServiceWS.Instance.Tracks.GetSubtracks( id, userId, _sqlManager.ActiveConnection );

        return Respond(response, isJSON);
      }

      public String WS_GetFavouriteTracks(int userId, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.TrackListItems = DataServiceWS.Instance.Tracks.GetFavouriteTracksForUser(userId, _sqlManager.ActiveConnection);

        return Respond(response, isJSON);
      }

      public String WS_GetSuggestedTracks(Int32 userId, Int32 id, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.TrackListItems = DataServiceWS.Instance.Tracks.GetSuggestedTracks( id, userId, _sqlManager.ActiveConnection );

        return Respond(response, isJSON);
      }

      /// <summary>
      /// Formats response data based on requested response format; xml or json
      /// </summary>
      private String Respond(HMMWS data, Boolean isJSON) {
        // The JSON path first serializes to XML with the same serializer, then converts the XML to
        // JSON, so both formats come from the one set of XmlSerializer mappings on HMMWS.
        if (isJSON) {
          XmlSerializer serializer = new XmlSerializer(typeof (HMMWS));
          String xmlString;
          // The UTF-8 writer makes the XML declaration say utf-8 instead of the utf-16 that a
          // plain StringWriter reports.
          using (StringWriter sw = new Utf8StringWriter()) {
            serializer.Serialize(sw, data);
            xmlString = sw.ToString();
          }

          XmlDocument doc = new XmlDocument();
          doc.LoadXml(xmlString);
          // The document's first child is the XML declaration written by the serializer, so the
          // next sibling is the HMMWS root element. Only that element is converted, which keeps
          // the declaration out of the JSON.
          XmlNode node = doc.FirstChild;
          node = node.NextSibling;
          return JsonConvert.SerializeXmlNode(node);
        }

        // XML path: the serialized string, declaration included, is returned as it is.
        XmlSerializer xmlSerializer = new XmlSerializer(typeof (HMMWS));
        String resultString;
        using (StringWriter sw = new Utf8StringWriter()) {
          xmlSerializer.Serialize(sw, data);
          resultString = sw.ToString();
        }

        return resultString;
      }

      /// <summary>
      /// StringWriter whose Encoding reports UTF-8; the text itself is still held in memory as a
      /// .NET string. Only the encoding named in the XML declaration changes.
      /// </summary>
      public class Utf8StringWriter : StringWriter {
        public override Encoding Encoding {
          get { return Encoding.UTF8; }
        }
      }

      #endregion

      public void SetUseSortOrder(Boolean useSortOrder) {
        // Stored on the Manager and read by the WS methods that pass UseSortOrder. The
        // publisher-letter and album-artist-letter calls pass false instead.
        _sqlManager.UseSortOrder = useSortOrder;
      }

      #region New Discover Artist MIB

      public String GetMIBOnlineAlbum(String albumId) {
        return _sqlManager.GetMIBNewDiscoverAlbumPage(albumId);
      }

      public String GetMIBOnlineArtist(String artistId) {
        return _sqlManager.GetMIBNewDiscoverArtistPage(artistId);
      }
      #endregion

      public String GetMIBFavouriteRoot(Int32 userId)
      {
        return _sqlManager.GetMIBFavouriteRootPage(userId);
      }

      public String GetMIBYearRoot(Int32 userId)
      {
        return _sqlManager.GetMIBYearRootPage(userId);
      }

      public void SetActiveTrackId(int trackId) {
        _sqlManager.SetActiveTrackId(trackId);
      }

      #region New record adding - only sql outputs changed

      public String GetCachedStartPage(int userId, String tabName) {
        // TrimStart with an empty character array removes leading white space, so the cached
        // document starts at its first non-white-space character.
        return _sqlManager.GetMIBStartDocumentCached(userId, tabName).TrimStart(new char[] { });
      }

      public String GetCachedArtistPage(String artist, Int32 userId, String tabName)
      {
        // Same leading white space trim as GetCachedStartPage, applied to the cached artist
        // document.
        return _sqlManager.GetMIBArtistDocumentCached(artist, userId, tabName).TrimStart(new char[] { });
      }

      public void SetArtistFilterChar(String filterChar)
      {
        // The filter character setters store the value on the Manager with no checks; null and
        // multi-character strings pass through unchanged. They affect documents the Manager builds
        // afterwards.
        _sqlManager.ArtistFilterChar = filterChar;
      }

      public void SetAlbumFilterChar(String filterChar)
      {
        _sqlManager.AlbumFilterChar = filterChar;
      }

      public void SetFavArtistFilterChar(String filterChar)
      {
        _sqlManager.FavArtistFilterChar = filterChar;
      }

      public void SetFavAlbumFilterChar(String filterChar)
      {
        _sqlManager.FavAlbumFilterChar = filterChar;
      }

      public void SetFavTrackFilterChar(String filterChar)
      {
        _sqlManager.FavTrackFilterChar = filterChar;
      }

      public void SetPublisherFilterChar(String filterChar)
      {
        _sqlManager.PublisherFilterChar = filterChar;
      }

      public void SetActiveTab(String tabName)
      {
        // Null or empty falls back to "tab1", so the Manager never receives an empty tab name from
        // this method.
        if (String.IsNullOrEmpty(tabName))
        {
          tabName = "tab1";
        }
        _sqlManager.ActiveTab = tabName;
      }

      public void PublisherListSortByName(Int32 ascending)
      {
        // Publisher sorts keep their own field and direction flag, separate from the artist and
        // album flags, but follow the same flip-then-sort pattern.
        _sqlManager.PublisherListSort = PublisherListSort.Name;

        if (_sqlManager.PublisherListSortAsc)
          _sqlManager.PublisherListSortAsc = false;
        else
          _sqlManager.PublisherListSortAsc = true;

        _publishersPagingList.SortByName(_sqlManager.PublisherListSortAsc);
      }

      public void PublisherListSortByCount(Int32 ascending) {
        _sqlManager.PublisherListSort = PublisherListSort.Count;

        if (_sqlManager.PublisherListSortAsc)
          _sqlManager.PublisherListSortAsc = false;
        else
          _sqlManager.PublisherListSortAsc = true;

        _publishersPagingList.SortByCount(_sqlManager.PublisherListSortAsc);
      }

      #endregion

      #region Cached page methods

      public String GetCachedYearRootPage(Int32 userId)
      {
        // The cached year and genre roots need only userId; tab-aware caching is done only by the
        // start, artist and root-list methods that take tabName.
        return _sqlManager.GetMIBYearRootPageCached(userId);
      }

      public String GetCachedGenreRootPage(Int32 userId)
      {
        return _sqlManager.GetMIBGenreOverviewDocumentCached(userId);
      }

      public String GetMIBAlbumArtistDetailsPage(Int32 pageID, Int32 userID, Int32 artistFilter)
      {
        // Shares _artistsPagingList with GetMIBArtistDetailsPage, so album-artist and artist
        // paging overwrite each other's contents.
        return _sqlManager.GetMIBAlbumArtistDetailsListDocument(pageID, userID, _artistsPagingList, artistFilter);
      }

      #region Playlist

      public String GetMIBPlaylistRoot(Int32 userID)
      {
        // The root is requested with folder id -1, while GetMIBPlaylistFolder passes a real folder
        // id to the same Manager call.
        return _sqlManager.GetMIBPlaylists(-1, userID);
      }

      public String GetMIBPlaylistContents(Int32 userID, Int32 playlistId)
      {
        // The Manager takes the playlist id before the user id, the reverse of this method's
        // parameters.
        return _sqlManager.GetMIBPlaylistContents(playlistId, userID);
      }

      public String GetMIBPlaylistFolder(Int32 userID, Int32 folderId)
      {
        return _sqlManager.GetMIBPlaylists(folderId, userID);
      }
      #endregion

      public String GetMIBAlbumRoot(Int32 userID)
      {
        return _sqlManager.GetMIBAlbumRootDocument(userID, _albumsPagingList);
      }

      public String GetMIBArtistRoot(Int32 userID)
      {
        // The artist root and album-artist root call the same Manager method on the same list,
        // told apart only by the final Boolean (false here, true for album artists).
        return _sqlManager.GetMIBArtistRootDocument(userID, _artistsPagingList, false);
      }

      public String GetMIBAlbumArtistRoot(Int32 userID)
      {
        return _sqlManager.GetMIBArtistRootDocument(userID, _artistsPagingList, true);
      }

      public String GetCachedMIBAlbumRoot(Int32 userID, String tabName)
      {
        // Cached root variants add tabName but use the same paging lists as the uncached ones.
        return _sqlManager.GetMIBCachedAlbumRootDocument(userID, _albumsPagingList, tabName);
      }

      public String GetCachedMIBArtistRoot(Int32 userID, String tabName)
      {
        return _sqlManager.GetMIBCachedArtistRootDocument(userID, _artistsPagingList, false, tabName);
      }

      public String GetCachedMIBAlbumArtistRoot(Int32 userID, String tabName)
      {
        return _sqlManager.GetMIBCachedArtistRootDocument(userID, _artistsPagingList, true, tabName);
      }
 
      #endregion

      #region New Sorting Methods

      public void FavArtListSortByCount(Int32 ascending)
      {
        // Favourite-artist sorts keep their own FavArtListSort field and direction flag, separate
        // from the main artist flag, and re-sort only the favourites list.
        _sqlManager.FavArtListSort = FavArtListSort.Count;

        if (_sqlManager.FavArtListSortAsc)
          _sqlManager.FavArtListSortAsc = false;
        else
          _sqlManager.FavArtListSortAsc = true;

        _favArtistsPagingList.SortByCount(_sqlManager.FavArtListSortAsc);
      }

      public void FavArtListSortByDisbanded(Int32 ascending)
      {
        _sqlManager.FavArtListSort = FavArtListSort.Disbanded;

        if (_sqlManager.FavArtListSortAsc)
          _sqlManager.FavArtListSortAsc = false;
        else
          _sqlManager.FavArtListSortAsc = true;

        _favArtistsPagingList.SortByDisbanded(_sqlManager.FavArtListSortAsc);
      }

      public void FavArtListSortByFormed(Int32 ascending)
      {
        _sqlManager.FavArtListSort = FavArtListSort.Formed;

        if (_sqlManager.FavArtListSortAsc)
          _sqlManager.FavArtListSortAsc = false;
        else
          _sqlManager.FavArtListSortAsc = true;

        _favArtistsPagingList.SortByFormed(_sqlManager.FavArtListSortAsc);
      }

      public void FavArtListSortByName(Int32 ascending)
      {
        _sqlManager.FavArtListSort = FavArtListSort.Name;

        if (_sqlManager.FavArtListSortAsc)
          _sqlManager.FavArtListSortAsc = false;
        else
          _sqlManager.FavArtListSortAsc = true;

        _favArtistsPagingList.SortByName(_sqlManager.FavArtListSortAsc);
      }

      public void FavAlbListSortByName(Int32 ascending)
      {
        // Favourite-album sorts likewise have their own field and flag. SortByRelType corresponds
        // to the ReleaseType value set on the Manager.
        _sqlManager.FavAlbListSort = FavAlbListSort.Name;

        if (_sqlManager.FavAlbListSortAsc)
          _sqlManager.FavAlbListSortAsc = false;
        else
          _sqlManager.FavAlbListSortAsc = true;

        _favAlbumsPagingList.SortByName(_sqlManager.FavAlbListSortAsc);
      }

      public void FavAlbListSortByArtist(Int32 ascending)
      {
        _sqlManager.FavAlbListSort = FavAlbListSort.Artist;

        if (_sqlManager.FavAlbListSortAsc)
          _sqlManager.FavAlbListSortAsc = false;
        else
          _sqlManager.FavAlbListSortAsc = true;

        _favAlbumsPagingList.SortByArtist(_sqlManager.FavAlbListSortAsc);
      }

      public void FavAlbListSortByItems(Int32 ascending)
      {
        _sqlManager.FavAlbListSort = FavAlbListSort.Items;

        if (_sqlManager.FavAlbListSortAsc)
          _sqlManager.FavAlbListSortAsc = false;
        else
          _sqlManager.FavAlbListSortAsc = true;

        _favAlbumsPagingList.SortByItems(_sqlManager.FavAlbListSortAsc);
      }

      public void FavAlbListSortByYear(Int32 ascending)
      {
        _sqlManager.FavAlbListSort = FavAlbListSort.Year;

        if (_sqlManager.FavAlbListSortAsc)
          _sqlManager.FavAlbListSortAsc = false;
        else
          _sqlManager.FavAlbListSortAsc = true;

        _favAlbumsPagingList.SortByYear(_sqlManager.FavAlbListSortAsc);
      }

      public void FavAlbListSortByRating(Int32 ascending)
      {
        _sqlManager.FavAlbListSort = FavAlbListSort.Rating;

        if (_sqlManager.FavAlbListSortAsc)
          _sqlManager.FavAlbListSortAsc = false;
        else
          _sqlManager.FavAlbListSortAsc = true;

        _favAlbumsPagingList.SortByRating(_sqlManager.FavAlbListSortAsc);
      }

      public void FavAlbListSortByRelType(Int32 ascending)
      {
        _sqlManager.FavAlbListSort = FavAlbListSort.ReleaseType;

        if (_sqlManager.FavAlbListSortAsc)
          _sqlManager.FavAlbListSortAsc = false;
        else
          _sqlManager.FavAlbListSortAsc = true;

        _favAlbumsPagingList.SortByRelType(_sqlManager.FavAlbListSortAsc);
      }

      public void FavTrkListSortByArtist(Int32 ascending)
      {
        // Favourite-track sorts reuse TrackListSort and TrackListSortAsc, the pair the search
        // track sorts use. For example, sorting search results by title makes the flag true; a
        // favourite-track sort by artist then flips it to false.
        _sqlManager.TrackListSort = TrackListSort.Artist;

        if (_sqlManager.TrackListSortAsc)
          _sqlManager.TrackListSortAsc = false;
        else
          _sqlManager.TrackListSortAsc = true;

        _favTracksPagingList.SortByArtist(_sqlManager.TrackListSortAsc);
      }

      public void FavTrkListSortByName(Int32 ascending)
      {
        _sqlManager.TrackListSort = TrackListSort.Title;

        if (_sqlManager.TrackListSortAsc)
          _sqlManager.TrackListSortAsc = false;
        else
          _sqlManager.TrackListSortAsc = true;

        _favTracksPagingList.SortByTitle(_sqlManager.TrackListSortAsc);
      }

      public void FavTrkListSortByYear(Int32 ascending)
      {
        _sqlManager.TrackListSort = TrackListSort.Year;

        if (_sqlManager.TrackListSortAsc)
          _sqlManager.TrackListSortAsc = false;
        else
          _sqlManager.TrackListSortAsc = true;

        _favTracksPagingList.SortByYear(_sqlManager.TrackListSortAsc);
      }
     
      public void FavTrkListSortByRating(Int32 ascending)
      {
        _sqlManager.TrackListSort = TrackListSort.Rating;

        if (_sqlManager.TrackListSortAsc)
          _sqlManager.TrackListSortAsc = false;
        else
          _sqlManager.TrackListSortAsc = true;

        _favTracksPagingList.SortByRating(_sqlManager.TrackListSortAsc);
      }

      public void FavTrkListSortByPlayed(Int32 ascending)
      {
        // Played is a sort field only the favourite-track list offers here; there is no matching
        // search track sort.
        _sqlManager.TrackListSort = TrackListSort.Played;

        if (_sqlManager.TrackListSortAsc)
          _sqlManager.TrackListSortAsc = false;
        else
          _sqlManager.TrackListSortAsc = true;

        _favTracksPagingList.SortByPlayed(_sqlManager.TrackListSortAsc);
      }

      public void FavTrkListSortByLength(Int32 ascending)
      {
        _sqlManager.TrackListSort = TrackListSort.Length;

        if (_sqlManager.TrackListSortAsc)
          _sqlManager.TrackListSortAsc = false;
        else
          _sqlManager.TrackListSortAsc = true;

        _favTracksPagingList.SortByLength(_sqlManager.TrackListSortAsc);
      }

      /// <summary>
      /// Uses the same publisher flag as the name and count sorts, so alternating between them
      /// keeps flipping one shared direction.
      /// </summary>
      public void PublisherListSortByCountry(Int32 ascending) {
        _sqlManager.PublisherListSort = PublisherListSort.Country;

        if (_sqlManager.PublisherListSortAsc)
          _sqlManager.PublisherListSortAsc = false;
        else
          _sqlManager.PublisherListSortAsc = true;

        _publishersPagingList.SortByCountry(_sqlManager.PublisherListSortAsc);
      }

      #endregion

      #region Added, Played and Publisher Browsing

      public String WS_GetAddedYears(Boolean isJSON)
      {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        // The added-date browse goes year, then month, then date, each returned in Letters; the
        // chosen date string is then passed to WS_GetAlbumsFromAddedDate.
        response.Letters = DataServiceWS.Instance.Years.GetAddedYears(_sqlManager.ActiveConnection);

        return Respond(response, isJSON);
      }

      public String WS_GetAddedMonths(Int32 year, Boolean isJSON)
      {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.Letters = DataServiceWS.Instance.Years.GetAddedMonths(year, _sqlManager.ActiveConnection);

        return Respond(response, isJSON);
      }

      public String WS_GetAddedDates(Int32 year, Int32 month, Boolean isJSON)
      {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.Letters = DataServiceWS.Instance.Years.GetAddedDates(year, month, _sqlManager.ActiveConnection);

        return Respond(response, isJSON);
      }

      public String WS_GetAlbumsFromAddedDate(Int32 userId, string addedDate, Boolean isJSON)
      {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.AlbumListItems = DataServiceWS.Instance.Albums.AlbumsFromAddedDate(userId, addedDate, _sqlManager.ActiveConnection, _sqlManager.UseSortOrder);

        return Respond(response, isJSON);
      }

      public String WS_GetPublisherLetters(Boolean isJSON)
      {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        // Passes false rather than UseSortOrder, so SetUseSortOrder does not change this list.
        response.Letters = DataServiceWS.Instance.Publishers.PublisherLetters(_sqlManager.ActiveConnection, false);

        return Respond(response, isJSON);
      }

      public String WS_GetPublisherItems(string letter, Boolean isJSON)
      {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        // Publisher names come back in Letters, not in a dedicated list field.
        response.Letters = DataServiceWS.Instance.Publishers.PublisherListItems(letter, _sqlManager.ActiveConnection);

        return Respond(response, isJSON);
      }

      public String WS_GetAlbumsFromPublisher(int userId, string publisher, Boolean isJSON)
      {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.AlbumListItems = DataServiceWS.Instance.Albums.AlbumsFromPublisher(userId, publisher, _sqlManager.ActiveConnection, _sqlManager.UseSortOrder);

        return Respond(response, isJSON);
      }

      public String WS_GetAlbumArtistLetters(Boolean isJSON)
      {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        // Like the publisher letters, this passes false for sort order, while
        // WS_GetAlbumArtistArtists below passes UseSortOrder.
        response.Letters = DataServiceWS.Instance.Artists.AlbumArtistLetters(_sqlManager.ActiveConnection, false);

        return Respond(response, isJSON);
      }

      public String WS_GetAlbumArtistArtists(int userId, string letter, Boolean isJSON)
      {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.ArtistListItems = DataServiceWS.Instance.Artists.AlbumArtistListItems(userId, letter, _sqlManager.ActiveConnection, _sqlManager.UseSortOrder);

        return Respond(response, isJSON);
      }

      public String WS_GetPlayedYears(Int32 userId, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        // The play-history browse mirrors the added-date browse: years, months, dates, then tracks
        // for one date string. This call takes the connection before userId.
        response.Letters = DataServiceWS.Instance.Years.GetPlayingHistoryYears( _sqlManager.ActiveConnection, userId );

        return Respond(response, isJSON);
      }

      public String WS_GetPlayedMonths(int userId, Int32 year, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.Letters = DataServiceWS.Instance.Years.GetPlayingHistoryMonths(year, userId, _sqlManager.ActiveConnection);

        return Respond(response, isJSON);
      }

      public String WS_GetPlayedDates(int userId, Int32 year, Int32 month, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.Letters = DataServiceWS.Instance.Years.GetPlayingHistoryDates(year, month, userId, _sqlManager.ActiveConnection);

        return Respond( response, isJSON );
      }

      public String WS_GetPlayedTracksFromDate(Int32 userId, String playedDate, Boolean isJSON) {
        HMMWS response = new HMMWS();

        response.Status = WS_STATUS_OK;
        response.TrackListItems = DataServiceWS.Instance.Tracks.GetTracksFromPlayedDate(userId, playedDate, _sqlManager.ActiveConnection);

        return Respond( response, isJSON );
      }

      #endregion

      #region External Plug-ins
      
      /// <summary>
      /// Receives importer notifications and passes them to the client callback. Unlike
      /// NotifyClient, nothing catches exceptions here, so a failing callback throws back into the
      /// importer framework.
      /// </summary>
      public void ImportNotification(int NotifyCode, string StringValue) {
        if (_internalNotificationObject != null) {
          _internalNotificationObject.NotifyClient(NotifyCode, StringValue);
        }
      }

      #endregion

      #region User Specific Tags

      public void UpdateReleaseTypeTexts(Int32 userId) {

        // Reads the user's custom release types through the Manager's Connection and hands them to
        // GeneralHelper. That is a static call, not state held by this instance, so later pages
        // built through GeneralHelper see the updated texts.
        GeneralHelper.UpdateReleaseTypeTexts( ManagerHelpers.GetCustomReleaseTypes( _sqlManager.Connection, userId ) );

      }

      #endregion

      #endregion
    }

    #endregion

    #endregion
}
