using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace RenbeZo.Helium.DB.Helpers
{
    public static class ManagerHelpers
    {
        private static readonly String[] RuleOperators = { "=", "<>", "<", ">", "<=", ">=" };

        /// <summary>
        /// A command on the connection whose parameters @p0, @p1, ... take the values given.
        /// </summary>
        public static IDbCommand Command(IDbConnection connection, String sql, params Object[] values)
        {
            IDbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                IDbDataParameter parameter = command.CreateParameter();
                parameter.ParameterName = "@p" + i;
                // Null becomes DBNull, because a null Value does not send SQL NULL.
                parameter.Value = values[i] ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }

        /// <summary>
        /// Runs the query, its arguments bound to @p0, @p1, ... in order, and makes one item of each row.
        /// </summary>
        public static List<T> Query<T>(IDbConnection connection, String sql, Func<IDataRecord, T> item, params Object[] args)
        {
            List<T> result = new List<T>();
            // It opens only a closed connection and closes only what it opened, so a connection
            // the caller left open stays open.
            Boolean open = connection.State == ConnectionState.Open;
            if (!open)
                connection.Open();
            try
            {
                using (IDbCommand command = ManagerHelpers.Command(connection, sql, args))
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        result.Add(item(reader));
                }
            }
            finally
            {
                if (!open)
                    connection.Close();
            }
            return result;
        }

        /// <summary>
        /// The condition of a smart playlist rule (field, operator =, <>, <, >, <=, >=, "contains" or "inlast" days, value)
        /// on the tracks (d) and the user's ratings (r); its value is added to args, the query's parameters so far.
        /// </summary>
        public static String SmartPlaylistRule(String field, String op, Object value, List<Object> args)
        {
            op = op.ToLowerInvariant();
            // The field goes into the SQL text, so only letters and underscores are allowed; the
            // value is always bound as a parameter.
            if (!Regex.IsMatch(field, "^[A-Za-z_]+$"))
                throw new ArgumentException("Smart playlist field: " + field);
            // Rating, PlayCount and Favourite count as 0 for tracks the user has no rating row
            // for; LastPlayed stays NULL there and never matches.
            String column = field == "LastPlayed" ? "r.LastPlayed" : new[] { "Rating", "PlayCount", "Favourite" }.Contains(field) ? "COALESCE(r." + field + ", 0)" : "d." + field;
            if (op == "inlast")
                value = DateTime.Now.AddDays(-Convert.ToInt32(value));
            else if (op == "contains")
                value = "%" + value + "%";
            args.Add(value);
            // An unknown operator falls back to "=". Rating, ">=", 4 with args empty gives
            // "COALESCE(r.Rating, 0) >= @p0".
            return column + " " + (op == "inlast" ? ">=" : op == "contains" ? "LIKE" : RuleOperators.Contains(op) ? op : "=") + " @p" + (args.Count - 1);
        }

        /// <summary>
        /// Creates the default smart playlists of a user (tblPlaylists, PlaylistType 1) with their rules (tblPlaylistSource).
        /// </summary>
        public static void CreateDefaultSmps(IDbConnection connection, Int32 userId)
        {
            String[][] playlists =
            {
                new[] { "Favourite tracks", "Rating", ">=", "4" },
                new[] { "Recently added", "AddedDate", "inlast", "30" },
                new[] { "Most played", "PlayCount", ">", "0" },
                new[] { "Never played", "PlayCount", "=", "0" }
            };
            // The connection passed in is disposed here, so the caller cannot reuse it.
            using (connection)
            {
                connection.Open();
                foreach (String[] playlist in playlists)
                {
                    using (IDbCommand command = Command(connection, "INSERT INTO tblPlaylists (User_ID, PlaylistName, PlaylistType, MaxItems, CreatedDate) VALUES (@p0, @p1, 1, 25, @p2)",
                            userId, playlist[0], DateTime.Now))
                        command.ExecuteNonQuery();
                    Object id;
                    // The playlist just inserted is taken to be the user's highest Playlist_ID.
                    using (IDbCommand command = Command(connection, "SELECT MAX(Playlist_ID) FROM tblPlaylists WHERE User_ID = @p0", userId))
                        id = command.ExecuteScalar();
                    using (IDbCommand command = Command(connection, "INSERT INTO tblPlaylistSource (Playlist_ID, SourceField, SourceOperator, SourceValue) VALUES (@p0, @p1, @p2, @p3)",
                            Convert.ToInt32(id), playlist[1], playlist[2], playlist[3]))
                        command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// The user's own names of the release types (index = release type), kept in tbltemplates
        /// (TemplateType 'releasetypes', TemplateName the user id, TemplateData the names separated by commas).
        /// </summary>
        public static List<String> GetCustomReleaseTypes(IDbConnection connection, Int32 userId)
        {
            // The connection passed in is disposed here, so the caller cannot reuse it.
            using (connection)
            {
                connection.Open();
                Object data = Command(connection, "SELECT TemplateData FROM tbltemplates WHERE TemplateType = 'releasetypes' AND TemplateName = @p0",
                                      userId.ToString()).ExecuteScalar();
                // NULL or no row gives an empty list. Split keeps empty entries, so indexes stay
                // aligned with release types; trimming is left to UpdateReleaseTypeTexts.
                return data is String ? new List<String>(((String)data).Split(',')) : new List<String>();
            }
        }
    }
}
