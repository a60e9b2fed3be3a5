/*
 * Holds the library schema once as text and translates it for each database type. Each table is
 * written as a name followed by a bracketed, comma-separated column list that uses neutral type
 * words. Definitions parses every table string, swaps each type word for the matching entry of the
 * chosen dialect's array, and returns the columns by table name. CreateStatements and TableNames
 * build on Definitions, and AddColumnStatement wraps one such translated definition for an
 * existing table. The dialect arrays are read by the position of a word in Words, so all of them
 * must keep that order and length.
 */
using System;
using System.Collections.Generic;
using Helium.Model;

namespace RenbeZo.Helium.DB.Schema
{
    /// <summary>
    /// The Helium library schema: one definition, written with the type words below and turned into
    /// each database type's own dialect. MySql: INT reads as Int32, SMALLINT as Int16,
    /// TINYINT UNSIGNED as Byte, AVG of an integer column as Decimal.
    /// </summary>
    public static class DatabaseSchema
    {
        /// <summary>
        /// The version this library creates and upgrades to (stored in tblVersion).
        /// </summary>
        public const String CurrentVersion = "11.08";

        // Type words: COUNTER (auto id, primary key), LONG, SHORT, BYTE, STR (255 characters),
        // MEMO (long text), BLOB, DATE.
        private static readonly String[] Tables =
        {
            "tblVersion (DBVersion STR NOT NULL)",
            "tblUsers (User_ID COUNTER, UserName STR NOT NULL, UserPassword STR, IsDefault BYTE NOT NULL DEFAULT 0, CreatedDate DATE)",
            "tblArtists (Artist_ID COUNTER, ArtistName STR NOT NULL, ArtistSortOrder STR, Country STR, Biography MEMO, ArtistPicturePath STR, Formed SHORT, Disbanded SHORT, Hidden BYTE NOT NULL DEFAULT 0)",
            "tblGenreCategories (Category_ID COUNTER, CategoryName STR NOT NULL)",
            "tblGenreStyles (Style_ID COUNTER, Category_ID LONG, StyleName STR NOT NULL)",
            "tblGenres (Genre_ID COUNTER, GenreName STR NOT NULL, Style_ID LONG, Category_ID LONG)",
            "tblPublishers (Publisher_ID COUNTER, PublisherName STR NOT NULL, Country STR, Website STR, Hidden BYTE NOT NULL DEFAULT 0)",
            "tblAlbums (Album_ID COUNTER, AlbumName STR, AlbumSortorder STR, AlbumSubtitle STR, AlbumArtist STR, AlbumPicture BLOB, ThumbSize LONG, " +
                "AlbumPicturePath STR, AlbumLabel STR, TotalItems LONG, TotalLength LONG, TotalSize LONG, Releasetype BYTE, ReleaseYear LONG, " +
                "PartOfSeries STR, TotalCDs LONG, Hidden BYTE NOT NULL DEFAULT 0, CDID STR, LendOutDate DATE, LendOutTo STR, Downloaded BYTE NOT NULL DEFAULT 0, " +
                "ArtistSortOrder STR, AlbumPath STR, AddedDate DATE, Genre STR, Country STR)",
            "tblDetail (Detail_ID COUNTER, Album_ID LONG, Parent_Detail_ID LONG, Artist_ID LONG, Title STR, Artist STR, ArtistSortOrder STR, Album STR, AlbumArtist STR, " +
                "Subtitle STR, Remix STR, Genre STR, Publisher STR, Composer STR, Country STR, TrackNo SHORT, CDNo SHORT, SongLength LONG, Bitrate SHORT, " +
                "RelYear SHORT, FileSize LONG, FileType STR, Path STR, FileName STR, AddedDate DATE, Hidden BYTE NOT NULL DEFAULT 0, Lyrics MEMO)",
            "tblRating (Detail_ID LONG NOT NULL, User_ID LONG NOT NULL, Rating BYTE NOT NULL DEFAULT 0, PlayCount LONG NOT NULL DEFAULT 0, LastPlayed DATE, " +
                "Favourite BYTE NOT NULL DEFAULT 0)",
            "tblArtistRating (Artist_ID LONG NOT NULL, User_ID LONG NOT NULL, Rating BYTE NOT NULL DEFAULT 0, Favourite BYTE NOT NULL DEFAULT 0)",
            "tblAlbumRating (Album_ID LONG NOT NULL, User_ID LONG NOT NULL, Rating BYTE NOT NULL DEFAULT 0, Favourite BYTE NOT NULL DEFAULT 0)",
            "tblID (IDType LONG NOT NULL, ID STR NOT NULL, ReferenceID LONG NOT NULL)",
            "tbltemplates (Template_ID COUNTER, TemplateType STR NOT NULL, TemplateName STR, TemplateData MEMO)",
            "tblPlayHistory (History_ID COUNTER, Detail_ID LONG NOT NULL, User_ID LONG NOT NULL, PlayDate DATE NOT NULL)",
            "tblPlaylistFolders (Folder_ID COUNTER, Parent_Folder_ID LONG, User_ID LONG NOT NULL, FolderName STR NOT NULL)",
            "tblPlaylists (Playlist_ID COUNTER, Folder_ID LONG, User_ID LONG NOT NULL, PlaylistName STR NOT NULL, PlaylistType BYTE NOT NULL DEFAULT 0, " +
                "SortOrder LONG, MaxItems LONG, CreatedDate DATE)",
            "tblPlaylistSource (Source_ID COUNTER, Playlist_ID LONG NOT NULL, Detail_ID LONG, Position LONG, SourceField STR, SourceOperator STR, SourceValue STR)",
            "tblPodcasts (Podcast_ID COUNTER, PodcastName STR NOT NULL, PodcastUrl STR, Description MEMO, PicturePath STR, LastUpdate DATE)",
            "tblPodcastEpisodes (Episode_ID COUNTER, Podcast_ID LONG NOT NULL, Title STR, EpisodeUrl STR, Description MEMO, PublishDate DATE, SongLength LONG, " +
                "Downloaded BYTE NOT NULL DEFAULT 0, Path STR, FileName STR)"
        };

        // Order: COUNTER, LONG, SHORT, BYTE, STR, MEMO, BLOB, DATE
        private static readonly String[] Words = { "COUNTER", "LONG", "SHORT", "BYTE", "STR", "MEMO", "BLOB", "DATE" };
        /// <summary>
        /// Entries match Words index for index. COUNTER carries its own PRIMARY KEY, so every table
        /// in the schema has at most one COUNTER column.
        /// </summary>
        private static readonly String[] MySql =
            { "INT NOT NULL AUTO_INCREMENT PRIMARY KEY", "INT", "SMALLINT", "TINYINT UNSIGNED", "VARCHAR(255)", "LONGTEXT", "LONGBLOB", "DATETIME" };
        private static readonly String[] SqlServer =
            { "INT IDENTITY(1,1) NOT NULL PRIMARY KEY", "INT", "SMALLINT", "TINYINT", "NVARCHAR(255)", "NVARCHAR(MAX)", "VARBINARY(MAX)", "DATETIME" };
        private static readonly String[] SqlCompact =
            { "INT IDENTITY(1,1) NOT NULL PRIMARY KEY", "INT", "SMALLINT", "TINYINT", "NVARCHAR(255)", "NTEXT", "IMAGE", "DATETIME" };
        /// <summary>
        /// Access keeps most type words as they are; STR becomes TEXT(255) and BLOB becomes
        /// LONGBINARY.
        /// </summary>
        private static readonly String[] Access =
            { "COUNTER PRIMARY KEY", "LONG", "SHORT", "BYTE", "TEXT(255)", "MEMO", "LONGBINARY", "DATETIME" };
        /// <summary>
        /// SQLite maps LONG, SHORT and BYTE all to INTEGER, and both STR and MEMO to TEXT.
        /// </summary>
        private static readonly String[] Sqlite =
            { "INTEGER PRIMARY KEY AUTOINCREMENT", "INTEGER", "INTEGER", "INTEGER", "TEXT", "TEXT", "BLOB", "DATETIME" };

        /// <summary>
        /// The schema's tables with their column definitions, in the dialect of the database type.
        /// </summary>
        public static Dictionary<String, List<String>> Definitions(DatabaseType databaseType)
        {
            // SQLServer, SQLServerExpress and any other type not named here fall through to the
            // SqlServer words.
            String[] types = databaseType == DatabaseType.MySql ? MySql
                : databaseType == DatabaseType.SQLCompact ? SqlCompact
                : databaseType == DatabaseType.Access ? Access
                : databaseType == DatabaseType.SQLite ? Sqlite : SqlServer;
            Dictionary<String, List<String>> result = new Dictionary<String, List<String>>();
            foreach (String table in Tables)
            {
                // The first bracket ends the table name. The table text must end with the closing
                // bracket, because the column list is cut as everything between the first bracket
                // and the last character.
                Int32 open = table.IndexOf('(');
                List<String> columns = new List<String>();
                // Columns are split on a comma followed by a space, so no single definition may
                // contain that sequence; tblVersion yields the single column "DBVersion STR NOT
                // NULL".
                foreach (String column in table.Substring(open + 1, table.Length - open - 2).Split(new[] { ", " }, StringSplitOptions.None))
                {
                    String[] words = column.Split(' ');
                    // Starting at 1 skips the column name, so a column named like a type word
                    // keeps its name. All later type words are swapped, which gives "DBVersion
                    // VARCHAR(255) NOT NULL" for MySql.
                    for (int i = 1; i < words.Length; i++)
                        if (Array.IndexOf(Words, words[i]) >= 0)
                            words[i] = types[Array.IndexOf(Words, words[i])];
                    String definition = String.Join(" ", words);
                    // For Access the default-zero clause is moved in front of NOT NULL; only that
                    // exact word sequence is rewritten.
                    columns.Add(databaseType == DatabaseType.Access ? definition.Replace("NOT NULL DEFAULT 0", "DEFAULT 0 NOT NULL") : definition);
                }
                // open - 1 drops the space before the bracket, so "tblVersion (" yields
                // "tblVersion"; a repeated table name would make Add throw.
                result.Add(table.Substring(0, open - 1), columns);
            }
            return result;
        }

        /// <summary>
        /// The CREATE TABLE statements of the schema in the dialect of the database type.
        /// </summary>
        public static List<String> CreateStatements(DatabaseType databaseType)
        {
            List<String> result = new List<String>();
            foreach (KeyValuePair<String, List<String>> table in Definitions(databaseType))
                result.Add("CREATE TABLE " + table.Key + " (" + String.Join(", ", table.Value) + ")");
            return result;
        }

        /// <summary>
        /// The statement that adds a column (its definition as Definitions gives it) to a table.
        /// </summary>
        public static String AddColumnStatement(DatabaseType databaseType, String table, String definition)
        {
            // SQL Server, SQL Server Express and SQL Compact take ADD alone, and every other type
            // gets ADD COLUMN. A MySql call for tblAlbums with "Country VARCHAR(255)" gives ALTER
            // TABLE tblAlbums ADD COLUMN Country VARCHAR(255).
            Boolean sqlServer = databaseType == DatabaseType.SQLServer || databaseType == DatabaseType.SQLServerExpress || databaseType == DatabaseType.SQLCompact;
            return "ALTER TABLE " + table + (sqlServer ? " ADD " : " ADD COLUMN ") + definition;
        }

        /// <summary>
        /// The names of the schema's tables, as created.
        /// </summary>
        public static List<String> TableNames()
        {
            // Table names do not depend on the dialect, so any type's definitions give the same
            // names; MySql is simply the one used here.
            return new List<String>(Definitions(DatabaseType.MySql).Keys);
        }
    }
}
