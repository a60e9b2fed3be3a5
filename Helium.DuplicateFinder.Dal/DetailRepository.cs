/*
 * Reads tracks from tblDetail joined to tblRating, keeping rows with a non-empty title and no
 * Parent_Detail_ID, from a library database whose provider follows library.DatabaseType. The list
 * queries differ only in the @userId filter and in sort order. One sorts by title then song
 * length; the other sorts by artist, title and song length, which places rows sharing those values
 * next to each other. Each public method opens its own connection, picks a query by
 * DuplicateFinderMode, adds @userId for the per-user variants and executes. List methods pass the
 * reader to GetValues, which maps columns by position into Detail objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Helium.DuplicateFinder.Dal.Helpers;
using Helium.Model;

namespace Helium.DuplicateFinder.Dal
{
    /// <summary>
    /// Repository to read Detail duplicates from the database.
    /// </summary>
    public class DetailRepository : IDetailRepository
    {
        #region constants

        /// <summary>
        /// Query for collecting all duplicates not limited to a user
        /// </summary>
        private const string SqlDupeNou =
            "SELECT DISTINCT tblDetail.Detail_ID, tblDetail.title, tblDetail.artist, tblDetail.songlength, tblDetail.Bitrate, tblDetail.Path, tblDetail.Remix, tblDetail.Subtitle, tblDetail.FileName, tblDetail.Album, tblDetail.RelYear, tblDetail.Genre, tblRating.Rating " +
            "FROM tblDetail " +
            "INNER JOIN tblRating ON tblDetail.Detail_ID = tblRating.Detail_ID " +
            "WHERE  (tblDetail.title <> '') and (tblDetail.Parent_Detail_ID IS NULL) " +
            "ORDER BY tblDetail.title, tblDetail.songlength ";

        /// <summary>
        /// Query for collecting all duplicates for a given user
        /// </summary>
        private const string SqlDupe =
            "SELECT DISTINCT tblDetail.Detail_ID, tblDetail.title, tblDetail.artist, tblDetail.songlength, tblDetail.Bitrate, tblDetail.Path, tblDetail.Remix, tblDetail.Subtitle, tblDetail.FileName, tblDetail.Album, tblDetail.RelYear, tblDetail.Genre, tblRating.Rating " +
            "FROM tblDetail " +
            "INNER JOIN tblRating ON tblDetail.Detail_ID = tblRating.Detail_ID " +
            "WHERE  (tblDetail.title <> '') and (tblDetail.Parent_Detail_ID IS NULL) and (tblRating.User_ID = @userId) " +
            "ORDER BY tblDetail.title, tblDetail.songlength ";

        /// <summary>
        /// Query for collecting all artist/title dupliacites not limited to a user
        /// </summary>
        private const string SqlDupeArtTitNou =
            "SELECT DISTINCT tblDetail.Detail_ID, tblDetail.title, tblDetail.artist, tblDetail.songlength, tblDetail.Bitrate, tblDetail.Path, tblDetail.Remix, tblDetail.Subtitle, tblDetail.FileName, tblDetail.Album, tblDetail.RelYear, tblDetail.Genre, tblRating.Rating " +
            "FROM tblDetail " +
            "INNER JOIN tblRating ON tblDetail.Detail_ID = tblRating.Detail_ID " +
            "WHERE  (tblDetail.title <> '') and (tblDetail.Parent_Detail_ID IS NULL) " +
            "ORDER BY tblDetail.Artist, tblDetail.title, tblDetail.songlength ";
        
        /// <summary>
        /// Query for collecting all artist/title duplicates for a given user.
        /// </summary>
        private const string SqlDupeArtTit =
            "SELECT DISTINCT tblDetail.Detail_ID, tblDetail.title, tblDetail.artist, tblDetail.songlength, tblDetail.Bitrate, tblDetail.Path, tblDetail.Remix, tblDetail.Subtitle, tblDetail.FileName, tblDetail.Album, tblDetail.RelYear, tblDetail.Genre, tblRating.Rating " +
            "FROM tblDetail " +
            "INNER JOIN tblRating ON tblDetail.Detail_ID = tblRating.Detail_ID " +
            "WHERE  (tblDetail.title <> '') and (tblDetail.Parent_Detail_ID IS NULL) and (tblRating.User_ID = @userId) " +
            "ORDER BY tblDetail.Artist, tblDetail.title, tblDetail.songlength ";

        #region count queries

        /// <summary>
        /// Query to count Detail duplicates for a given user
        /// </summary>
        private const string SqlDupeCnt =
            "SELECT DISTINCT count(tblDetail.Detail_ID) " +
            "FROM tblDetail " +
            "INNER JOIN tblRating ON tblDetail.Detail_ID = tblRating.Detail_ID " +
            "WHERE  (tblDetail.title <> '') and (tblDetail.Parent_Detail_ID IS NULL) and (tblRating.User_ID = @userId) ";

        /// <summary>
        /// Query to count Detail artist/title duplicates for a given user
        /// </summary>
        private const string SqlDupeArtTitCnt =
            "SELECT DISTINCT count(tblDetail.Detail_ID) " +
            "FROM tblDetail " +
            "INNER JOIN tblRating ON tblDetail.Detail_ID = tblRating.Detail_ID " +
            "WHERE  (tblDetail.title <> '') and (tblDetail.Parent_Detail_ID IS NULL) and (tblRating.User_ID = @userId) ";

        /// <summary>
        /// Query to count Detail duplicates not limited to a user.
        /// </summary>
        private const string SqlDupeCntNou =
            "SELECT DISTINCT count(tblDetail.Detail_ID) " +
            "FROM tblDetail " +
            "INNER JOIN tblRating ON tblDetail.Detail_ID = tblRating.Detail_ID " +
            "WHERE  (tblDetail.title <> '') and (tblDetail.Parent_Detail_ID IS NULL) ";

        /// <summary>
        /// Query to count Detail artist/title duplicates not limited to a user.
        /// </summary>
        private const string SqlDupeArtTitCntNou =
            "SELECT DISTINCT count(tblDetail.Detail_ID) " +
            "FROM tblDetail " +
            "INNER JOIN tblRating ON tblDetail.Detail_ID = tblRating.Detail_ID " +
            "WHERE  (tblDetail.title <> '') and (tblDetail.Parent_Detail_ID IS NULL)";

        #endregion
        #endregion

        /// <summary>
        /// the default connection string, will be replaced by library connection
        /// </summary>
        private string _connectionString = 
            @"Data Source=dbserver.example\SqlExpress;Initial Catalog=Helium;Integrated Security=True";

        #region ctor
        /// <summary>
        /// Default constructor that will use the configured connection.
        /// </summary>
        public DetailRepository()
        { }

        /// <summary>
        /// Constructor that accepts a custom connection.
        /// </summary>
        /// <param name="connectionString"> </param>
        public DetailRepository(string connectionString)
        {
            _connectionString = connectionString;
        }
        #endregion

        /// <summary>
        /// Return the count of all duplicates based on settings.
        /// </summary>
        /// <returns>number of duplicates</returns>
        public int GetCount(DuplicateFinderMode mode, LibraryConnection library)
        {
            // Connection and command come from the factories with the same DatabaseType, because
            // CommandFactory casts the connection to that provider's class.
            using (IDbConnection cn = ConnectionFactory.GetConnection(library))
            {
                // Set Sql
                IDbCommand cmd = CommandFactory.GetCommand(library.DatabaseType, SqlDupeCntNou, cn);

                // The default query serves every mode except DupeArtistTitle, which swaps in the
                // artist/title count query before execution.
                if (mode == DuplicateFinderMode.DupeArtistTitle)
                {
                    cmd = CommandFactory.GetCommand(library.DatabaseType, SqlDupeArtTitCntNou, cn);
                }

                int count;

                try
                {
                    cn.Open();
                    // DISTINCT applies to the single result row, so COUNT counts joined
                    // track/rating rows, one per matching rating; Convert.ToInt32 normalises the
                    // provider's boxed number, such as Int64 from MySQL.
                    count = Convert.ToInt32(cmd.ExecuteScalar());
                }
                catch (Exception ex)
                {
                    // The error is logged to the console and rethrown unchanged by the bare throw,
                    // so this overload does not return a value after a failure.
                    Console.WriteLine(ex.Message);
                    count = -1;
                    throw;
                }

                return count;
            }
        }

        /// <summary>
        /// Return the count of all duplicates based on settings.
        /// </summary>
        /// <returns>number of duplicates</returns>
        public int GetCount(int userId,DuplicateFinderMode mode, LibraryConnection library)
        {
            using (IDbConnection cn = ConnectionFactory.GetConnection(library))
            {
                // Set Sql
                IDbCommand cmd = CommandFactory.GetCommand(library.DatabaseType,SqlDupeCnt,cn);

                // Same query selection as the overload above, but the per-user count queries add
                // the condition tblRating.User_ID = @userId.
                if (mode == DuplicateFinderMode.DupeArtistTitle )
                {
                    cmd = CommandFactory.GetCommand(library.DatabaseType,  SqlDupeArtTitCnt, cn);
                }

                //Add parameter
                IDbDataParameter parameterUserId = cmd.CreateParameter();
                // One parameter named @userId fills the placeholder. SQL Server, SQL Server
                // Compact and MySQL bind it by name, while OleDb for Access binds by position,
                // which still matches because the query has only this one placeholder.
                parameterUserId.ParameterName = "@userId";
                parameterUserId.Value = userId;
                cmd.Parameters.Add(parameterUserId);

                int count;

                try
                {
                    cn.Open();
                    count = Convert.ToInt32(cmd.ExecuteScalar());
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    // Unlike the overload without a user, this one swallows the exception and
                    // returns -1, so callers must treat a negative count as a failed query.
                    count = -1;
                }

                return count;
            }
        }

        /// <summary>
        /// Return all duplicates found based on settings.
        /// </summary>
        /// <returns>List of duplicates</returns> 
        public List<Detail> GetDetails(DuplicateFinderMode mode, LibraryConnection library)
        {
            // Built before the query, so a library without matching rows yields an empty list.
            List<Detail> dups = new List<Detail>();

            using (IDbConnection cn = ConnectionFactory.GetConnection(library))
            {
                // Set Sql
                IDbCommand cmd = CommandFactory.GetCommand(library.DatabaseType, SqlDupeNou, cn);
                // Rating is part of the DISTINCT column list and no user filter applies, so a
                // track rated 3 by one user and 5 by another comes back twice with the same
                // Detail_ID. Equal ratings collapse into one row, and the inner join drops tracks
                // with no rating row.
                if (mode == DuplicateFinderMode.DupeArtistTitle)
                {
                    cmd = CommandFactory.GetCommand(library.DatabaseType,SqlDupeArtTitNou, cn);
                }

                try
                {
                    cn.Open();
                    IDataReader myReader = cmd.ExecuteReader();
                    // GetValues also closes the reader, so nothing else uses it after this call.
                    GetValues(myReader, dups, library);
                }
                catch (Exception ex)
                {
                    // Logged and rethrown with the original stack trace; a mapping failure inside
                    // GetValues lands here too and ends the whole call.
                    Console.WriteLine(ex.Message);
                    throw;
                }

                return dups;
            }
        }

        /// <summary>
        /// Return all duplicates found based on settings.
        /// </summary>
        /// <returns>List of duplicates</returns>
        public List<Detail> GetDetailsForUser(int userId,DuplicateFinderMode mode,LibraryConnection library)
        {
            List<Detail> dups = new List<Detail>();

            using (IDbConnection cn = ConnectionFactory.GetConnection(library))
            {
                // Set Sql
                IDbCommand cmd = CommandFactory.GetCommand(library.DatabaseType, SqlDupe, cn);
                // In the per-user list queries, each returned row carries the given user's rating,
                // and the join with tblRating leaves out tracks that user hasn't rated.
                if (mode == DuplicateFinderMode.DupeArtistTitle)
                {
                    cmd = CommandFactory.GetCommand(library.DatabaseType, SqlDupeArtTit, cn);
                }

                //Add parameter
                IDbDataParameter parameterUserId = cmd.CreateParameter();
                // As in the per-user count, the single @userId parameter binds by name on most
                // providers and by position on OleDb.
                parameterUserId.ParameterName = "@userId";
                parameterUserId.Value = userId;
                cmd.Parameters.Add(parameterUserId);

                try
                {
                    cn.Open();
                    IDataReader myReader = cmd.ExecuteReader();

                    GetValues(myReader, dups, library);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    throw;
                }
            }

            return dups;
        }

        #region private methods
        /// <summary>
        /// Create Detail objects from the query result.
        /// </summary>
        /// <param name="reader">data reader</param>
        /// <param name="dups">List with Detail objects</param>
        private static void GetValues(IDataReader reader, ICollection<Detail> dups, LibraryConnection library)
        {
            // Rows are read one by one until Read returns false, with no per-row catch. A value
            // that fails to unbox, such as a Bitrate that isn't a boxed Int16 in GetInt16 or a
            // Rating that isn't a byte, throws out of the loop and the caller gets no list at all.
            while (reader.Read())
            {
                // Positions 0 to 12 follow the SELECT list shared by all four list queries; DBNull
                // becomes an empty string or 0, and GetInt also turns a non-Int32 Id into 0.
                Detail dup = new Detail
                                 {
                                     Id = DalUtils.GetInt(reader[0]),
                                     Title = DalUtils.GetString(reader[1]),
                                     Artist = DalUtils.GetString(reader[2]),
                                     Songlength = DalUtils.GetInt(reader[3]),
                                     Bitrate = DalUtils.GetInt16(reader[4]),
                                     Path = DalUtils.GetString(reader[5]),
                                     Remix = DalUtils.GetString(reader[6]),
                                     Subtitle = DalUtils.GetString(reader[7]),
                                     Filename = DalUtils.GetString(reader[8]),
                                     Album = DalUtils.GetString(reader[9]),
                                     RelYear = DalUtils.GetInt16(reader[10]),
                                     Genre = DalUtils.GetString(reader[11]),
                                     Rating = DalUtils.GetByte(reader[12]),
                                     LibraryId = library.LibraryId,
                                     LibraryName = library.LibraryName
                                 };
                dups.Add(dup);
            }

            // The reader is closed here, before the caller's using block disposes the connection;
            // the LibraryId and LibraryName stamped on each Detail tell callers which library the
            // row came from.
            reader.Close();
        }
        #endregion
    }
}
