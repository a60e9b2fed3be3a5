using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Helium.DuplicateFinder.Dal.Helpers;
using Helium.Model;

namespace Helium.DuplicateFinder.Dal
{
    /// <summary>
    /// Repository to read library reference ids and word lists from the database.
    /// </summary>
    public class HelperRepository : IHelperRepository
    {
        #region queries
        /// <summary>
        /// Sql to get all ids for tracks only
        /// </summary>
        public const string SqlGetTracksIds =
            "SELECT tblID.IDType, tblID.ID, tblID.ReferenceID FROM tblID WHERE (tblID.IDType = 1 OR tblID.IDType = 3 OR tblID.IDType = 5) ORDER BY tblID.IDType";

        /// <summary>
        /// Sql to get all ids for track and tracks with albums
        /// </summary>
        public const string SqlGetIds =
            "SELECT tblID.IDType, tblID.ID, tblID.ReferenceID, tblDetail.Album_ID " +
            "FROM tblID " +
            "INNER JOIN tblDetail ON tblDetail.Detail_ID = tblID.ReferenceID " +
            "WHERE (tblID.IDType = 0 OR tblID.IDType = 1 OR tblID.IDType = 3 OR tblID.IDType = 5) ORDER BY tblID.IDType";

        /// <summary>
        /// Sql to get all ids for track and tracks that belong to a duplicate album.
        /// </summary>
        public const string SqlGetIdsForDuplicateAlbums =
            "SELECT tblID.IDType, tblID.ID, tblDetail.Album_ID " +
            "FROM tblDetail " +
            "INNER JOIN tblID ON tblDetail.Detail_ID = tblID.ReferenceID " +
            "WHERE (tblID.IDType = 5) Order by tblDetail.Album_ID";

        /// <summary>
        /// Get a list of soundex terms that will be ignored upfront
        /// </summary>
        public const string SqlGetSoundexBlackList =
            "SELECT TemplateData FROM tbltemplates Where TemplateType = 'soundexblacklist'";

        /// <summary>
        /// Get a list of special words that need to be treated different if the group an album.
        /// </summary>
        public const string SqlSpecialWordList =
            "SELECT TemplateData FROM tbltemplates Where TemplateType = 'specialwordlist'";
        #endregion

        #region ctor
        /// <summary>
        /// Default constructor that will use the configured connection.
        /// </summary>
        public HelperRepository()
        { }

        #endregion

        /// <summary>
        /// return all library/database ids for all duplicates and artwork
        /// </summary>
        /// <param name="library"></param>
        /// <param name="getAll">boolean do indicate if the special list for track only (false) or all (true)</param>
        /// <returns></returns>
        public HeliumReferenceCollection GetIdList(LibraryConnection library, bool getAll)
        {
            HeliumReferenceCollection list = new HeliumReferenceCollection(library.LibraryId);
            using (IDbConnection cn = ConnectionFactory.GetConnection(library))
            {
                // Set Sql
                IDbCommand cmd = CommandFactory.GetCommand(library.DatabaseType, getAll ? SqlGetIds : SqlGetTracksIds, cn);

                try
                {
                    cn.Open();
                    // SqlGetTracksIds returns three columns and SqlGetIds returns four, adding
                    // Album_ID. SqlGetIds inner-joins tblDetail, so in that mode ids whose
                    // ReferenceID has no tblDetail row are left out.
                    IDataReader myReader = cmd.ExecuteReader();

                    GetValues(myReader, list);
                    // GetValues leaves the reader open, so it is closed here once all rows have
                    // been read.
                    if (!myReader.IsClosed)
                    {
                        myReader.Close();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    throw;
                }

                return list;
            }
        }

        /// <summary>
        /// Gets the soundex blacklist
        /// </summary>
        /// <param name="library"></param>
        /// <returns></returns>
        public SoundexBlackList GetSoundexBlackList(LibraryConnection library)
        {
            // Stays null when there is no soundexblacklist template row or its value is not a
            // string (for example DBNull), so callers must handle null.
            SoundexBlackList heliumBlackList = null;

            using (IDbConnection cn = ConnectionFactory.GetConnection(library))
            {
                // Set Sql
                IDbCommand cmd = CommandFactory.GetCommand(library.DatabaseType, SqlGetSoundexBlackList, cn);

                try
                {
                    cn.Open();
                    // Only the first column of the first matching row is used; further template
                    // rows are ignored.
                    object result = cmd.ExecuteScalar();

                    var list = result as string;
                    if (list != null)
                    {
                        // Split always returns at least one element, so this length check always
                        // passes. An empty TemplateData yields a single empty term.
                        string[] blackList = list.Split(new char[] { ',' });
                        if (blackList.Length >0)
                        {
                            heliumBlackList = new SoundexBlackList();
                            List<string> terms = blackList.ToList();
                            // Terms are upper-cased with the invariant culture but not trimmed, so
                            // "abc, def" becomes "ABC" and " DEF".
                            heliumBlackList.LibraryBlackList = terms.ConvertAll(s => s.ToUpperInvariant());
                            heliumBlackList.LibraryId = library.LibraryId;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    throw;
                }

                return heliumBlackList;
            }
        }

        /// <summary>
        /// Gets the list of words that are specail
        /// </summary>
        /// <param name="library"></param>
        /// <returns></returns>
        public WordSpecializationList GetSpecialWordList(LibraryConnection library)
        {
            WordSpecializationList specialWordList = null;

            using (IDbConnection cn = ConnectionFactory.GetConnection(library))
            {
                // Set Sql
                IDbCommand cmd = CommandFactory.GetCommand(library.DatabaseType, SqlSpecialWordList, cn);

                try
                {
                    cn.Open();
                    // Parsed by the same rules as the soundex blacklist: null without a string
                    // value, split on commas, invariant upper case, no trimming.
                    object result = cmd.ExecuteScalar();

                    var list = result as string;
                    if (list != null)
                    {
                        string[] split = list.Split(new[] { ',' });
                        if (split.Length > 0)
                        {
                            specialWordList = new WordSpecializationList();
                            List<string> terms = split.ToList();
                            specialWordList.SpecializationList = terms.ConvertAll(s => s.ToUpperInvariant());
                            specialWordList.LibraryId = library.LibraryId;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    throw;
                }

                return specialWordList;
            }
        }

        /// <summary>
        /// return library ids for duplicate albums and its tracks.
        /// </summary>
        /// <param name="library"></param>
        /// <returns></returns>
        public HeliumReferenceCollection GetIdsForDuplicateAlbums(LibraryConnection library)
        {
            HeliumReferenceCollection list = new HeliumReferenceCollection(library.LibraryId);
            using (IDbConnection cn = ConnectionFactory.GetConnection(library))
            {
                // Set Sql
                IDbCommand cmd = CommandFactory.GetCommand(library.DatabaseType, SqlGetIdsForDuplicateAlbums, cn);

                try
                {
                    cn.Open();
                    // This query returns IDType, ID and Album_ID, only for IDType 5, ordered by
                    // Album_ID.
                    IDataReader myReader = cmd.ExecuteReader();

                    // Replaces the empty collection created above; both carry the same library id.
                    list = GetIdsForDuplicateAlbums(myReader,library.LibraryId);
                    if (!myReader.IsClosed)
                    {
                        myReader.Close();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    throw;
                }

                return list;
            }
        }

        /// <summary>
        /// map data reader result to heliumreferencecollection
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="libraryId"></param>
        /// <returns></returns>
        public HeliumReferenceCollection GetIdsForDuplicateAlbums(IDataReader reader, int libraryId)
        {
            HeliumReferenceCollection list = new HeliumReferenceCollection(libraryId);

            while (reader.Read())
            {

                try
                {
                    int type = DalUtils.GetInt(reader[0], -1);
                    string databaseId = DalUtils.GetString(reader[1]);
                    // In this query column 2 is tblDetail.Album_ID, so RefId holds the album id
                    // here, not tblID.ReferenceID as it does in GetValues.
                    int heliumId = DalUtils.GetInt(reader[2], -1);

                    ReferenceData dat = new ReferenceData
                    {
                        Id = databaseId,
                        RefId = heliumId,
                        TypeId = type
                    };

                    list.ReferenceData.Add(dat);
                }
                catch
                {
                  // A row that fails to map is skipped and reading continues, so the collection
                  // can hold fewer entries than the query returned.
                  continue;  //inelegant...  
                }
            }

            return list;
        }
        
        #region private methods

        /// <summary>
        /// Create reference data objects from the query result.
        /// </summary>
        /// <param name="reader">data reader</param>
        /// <param name="list">Collection with reference data objects</param>
        private static void GetValues(IDataReader reader, HeliumReferenceCollection list)
        {
            while (reader.Read())
            {

                try
                {
                    int type = DalUtils.GetInt(reader[0], -1);
                    string databaseId = DalUtils.GetString(reader[1]);
                    //
                    // following is a bugfix for Helium bug DB entry. &#0; in database id
                    // can be removed.
                    //
                    databaseId = databaseId.Replace("&#0;","");
                    int heliumId = DalUtils.GetInt(reader[2], -1);
                    // Only SqlGetIds has a fourth column; for the tracks-only query AlbumId is
                    // always -1.
                    int albumId = reader.FieldCount > 3 ? DalUtils.GetInt(reader[3], -1) : -1;

                    ReferenceData dat = new ReferenceData
                                            {
                                                Id = databaseId,
                                                RefId = heliumId,
                                                TypeId = type,
                                                AlbumId = albumId
                                            };
                    
                    list.ReferenceData.Add(dat);
                }
                catch
                {
                    // As above, a row that fails to map is dropped without any message.
                    continue;  //inelegant...  
                }
            }
        }
        #endregion
    }
}
