/*
 * Reads album rows from a library database whose provider is picked from library.DatabaseType:
 * ConnectionFactory builds the connection and CommandFactory wraps one of the SQL constants in the
 * matching command class. GetAlbums runs SqlDupeAlb, which joins each album to its tracks in
 * tblDetail, groups by the album columns and appends the average track bitrate. It then hands the
 * reader to GetValues, which maps columns by position into Album objects. GetCount runs the count
 * query with ExecuteScalar. Each public call opens its own connection and disposes it at the end
 * of its using block, so calls share no state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Helium.DuplicateFinder.Common;
using Helium.DuplicateFinder.Dal.Helpers;
using Helium.Model;

namespace Helium.DuplicateFinder.Dal
{
    /// <summary>
    /// Repository to read album duplicates from the database.
    /// </summary>
    public class AlbumRepository : IAlbumRepository
    {
        /// <summary>
        /// Sql to get all albums
        /// </summary>
        private const string GetAllAlbums =
            "SELECT Album_ID "+
            ",AlbumName "+
            ",AlbumSortorder "+
            ",AlbumSubtitle "+
            ",AlbumArtist "+
            ",AlbumPicture "+
            ",ThumbSize "+
            ",AlbumPicturePath"+
            ",AlbumLabel "+
            ",TotalItems "+
            ",TotalLength "+
            ",TotalSize "+
            ",Releasetype "+
            ",ReleaseYear "+
            ",PartOfSeries "+
            ",TotalCDs "+
            ",Hidden"+
            ",CDID "+
            ",LendOutDate "+
            ",LendOutTo "+
            ",Downloaded "+
            ",ArtistSortOrder "+
            ",AlbumPath "+
            ",AddedDate"+
            "FROM tblAlbums " +
            "WHERE  (tblAlbums.AlbumName <> '') " +
            "AND tblAlbums.Hidden <> 1 " +
            "ORDER BY tblAlbums.AlbumName, tblAlbums.AlbumSortorder";

        /// <summary>
        /// Query to collect all duplicate albums
        /// </summary>
        public const string SqlDupeAlb =
            "SELECT distinct tblAlbums.Album_ID, tblAlbums.AlbumName, tblAlbums.AlbumSubtitle, tblAlbums.AlbumArtist, tblAlbums.TotalItems, tblAlbums.TotalLength, tblAlbums.TotalSize, tblAlbums.Releasetype, tblAlbums.ReleaseYear, tblAlbums.PartOfSeries, tblAlbums.TotalCDs, tblAlbums.CDID, tblAlbums.AlbumPath, Avg(tblDetail.bitrate) "+
            "FROM tblAlbums "+
            "INNER JOIN tblDetail ON tblAlbums.Album_ID = tblDetail.Album_ID " +
            "GROUP BY tblAlbums.Album_ID, tblAlbums.AlbumName, tblAlbums.AlbumSubtitle, tblAlbums.AlbumArtist, tblAlbums.TotalItems, tblAlbums.TotalLength,  tblAlbums.TotalSize, tblAlbums.Releasetype, tblAlbums.ReleaseYear, tblAlbums.PartOfSeries, tblAlbums.TotalCDs, tblAlbums.CDID, tblAlbums.AlbumPath ";

        /// <summary>
        /// Query to count album duplicates
        /// </summary>
        public const string SqlDupeAlbCnt =
            "SELECT DISTINCT count(tblAlbums.Album_ID)" +
            "FROM tblAlbums " +
            "WHERE  (tblAlbums.AlbumName <> '') " +
            " AND tblAlbums.Hidden <> 1";

        /// <summary>
        /// the default connection string, will be replaced by library connection
        /// </summary>
        private readonly string _connectionString =
            @"Data Source=dbserver.example\SqlExpress;Initial Catalog=Helium;Integrated Security=True";

        #region ctor
        /// <summary>
        /// Default constructor that will use the configured connection.
        /// </summary>
        public AlbumRepository()
        { }

        /// <summary>
        /// Constructor that accepts a custom connection.
        /// </summary>
        /// <param name="connectionString"> </param>
        public AlbumRepository(string connectionString)
        {
            _connectionString = connectionString;
        }
        #endregion

        /// <summary>
        /// Return the count of all album duplicates based on settings.
        /// </summary>
        /// <returns>number of duplicates</returns>
        public int GetCount(DuplicateAlbumFinderMode mode, LibraryConnection library)
        {
            // The same library.DatabaseType must reach both factories, because CommandFactory
            // casts the connection to that provider's class and a mismatch would throw
            // InvalidCastException.
            using (IDbConnection cn = ConnectionFactory.GetConnection(library))
            {
                // Set Sql
                IDbCommand cmd = CommandFactory.GetCommand(library.DatabaseType, SqlDupeAlbCnt, cn);

                if (mode == DuplicateAlbumFinderMode.DupeAlbumsBitrates)
                {
                    cmd = CommandFactory.GetCommand(library.DatabaseType, SqlDupeAlbCnt, cn);
                }

                int count = 0;

                try
                {
                    cn.Open();
                    // ExecuteScalar returns a boxed, provider-specific number, for example Int64
                    // from MySQL's COUNT, and Convert.ToInt32 normalises it; the count query
                    // leaves out albums with an empty name and hidden albums.
                    count = Convert.ToInt32(cmd.ExecuteScalar());
                }
                catch (Exception ex)
                {
                    // The message is written to the console, then the bare throw rethrows the
                    // original exception with its stack trace, so callers still see the failure.
                    Console.WriteLine(ex.Message);
                    count = -1;
                    throw;
                }

                return count;
            }
        }

        /// <summary>
        /// Return all album duplicates found based on settings.
        /// </summary>
        /// <returns>List of album duplicates</returns> 
        public List<Album> GetAlbums(DuplicateAlbumFinderMode mode, LibraryConnection library)
        {
            // Created before the query runs, so a library without matching rows yields an empty
            // list rather than null.
            List<Album> dupes = new List<Album>();

            using (IDbConnection cn = ConnectionFactory.GetConnection(library))
            {
                // Set Sql
                var cmd = CommandFactory.GetCommand(library.DatabaseType, SqlDupeAlb, cn);
                
                try
                {
                    cn.Open();
                    // Because SqlDupeAlb uses an inner join, albums with no rows in tblDetail are
                    // absent from the result.
                    IDataReader myReader = cmd.ExecuteReader();

                    // GetValues skips rows it can't map, so the list may hold fewer albums than
                    // the reader returned rows.
                    GetValues(myReader, dupes, library);

                    // Closing the reader here frees it before the using block disposes the
                    // connection.
                    myReader.Close();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    throw;
                }

                // Returning inside the using block still disposes the connection once the list has
                // been handed back.
                return dupes;
            }
        }

        #region private methods

        /// <summary>
        /// Create Album objects from the query result.
        /// </summary>
        /// <param name="reader">data reader</param>
        /// <param name="dupes">List with Album objects</param>
        private static void GetValues(IDataReader reader,ICollection<Album> dupes, LibraryConnection library)
        {
            // id is declared outside the loop so the catch can report it; if column 0 fails on the
            // first row, the message shows -1.
            int id = -1;
            while (reader.Read())
            {
                try
                {
                    // GetInt32 is called directly instead of through DalUtils, so a DBNull or
                    // non-Int32 id throws and the catch below skips the row.
                    id = reader.GetInt32(0);
                    // Column positions follow the SELECT list of SqlDupeAlb, 0 to 13, and DalUtils
                    // turns DBNull into empty strings or zeros. Bitrate reads column 13, the AVG:
                    // GetDecimal gives 0 for DBNull or for a value that isn't a boxed decimal, and
                    // the int cast truncates, so an average of 192.7 becomes 192.
                    var dupe = new Album
                                   {
                                       AlbumId = id,
                                       Title = DalUtils.GetString(reader[1]),
                                       SubTitle = DalUtils.GetString(reader[2]),
                                       AlbumArtist = DalUtils.GetString(reader[3]),
                                       AlbumItems = DalUtils.GetInt(reader[4]),
                                       AlbumLength = DalUtils.GetInt(reader[5]),
                                       AlbumSize = DalUtils.GetInt(reader[6]),
                                       ReleaseType = DalUtils.GetByte(reader[7]),
                                       ReleaseYear = DalUtils.GetInt(reader[8]),
                                       PartOfSeries = DalUtils.GetString(reader[9]),
                                       AlbumNumberOfDiscs = DalUtils.GetInt(reader[10]),
                                       CDId = DalUtils.GetString(reader[11]),
                                       AlbumPath = DalUtils.GetString(reader[12]),
                                       LibraryId = library.LibraryId,
                                       LibraryName = library.LibraryName,
                                       Bitrate = (int) DalUtils.GetDecimal(reader[13], 0)
                                   };
                    // CombinedTitle is set after the initializer because it is built from the
                    // Title and SubTitle values just assigned.
                    dupe.CombinedTitle = TIMDClassHelper.GetAlbumTitleString(dupe.Title, dupe.SubTitle);
                    dupes.Add(dupe);
                }
                catch(Exception)
                {
                    // Any exception while mapping a row is swallowed here, so one bad row costs
                    // only that album and the loop continues with the next.
                    Console.Write( string.Format("Album with id {0} could not be read",id));
                }
            }
        }
        #endregion
    }
}
