/*
 * Builds the MiB chart and top list pages of a user as XML documents. Every chart goes through
 * Chart, which counts plays in tblPlayHistory joined to tblDetail within a half-open time window
 * and numbers the first 25 rows. The rolling pages count the window back from now. The day, week,
 * month and year pages start from a yyyymmdd, yyyymm or yyyy number that Day turns into a day.
 * TopList and the two track lists rank the user's tblRating rows instead of the history.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace RenbeZo.Helium.DB.Data
{
    /// <summary>
    /// The MiB charts, counted from the user's play history, and the top and most played lists, from the
    /// user's ratings and play counts
    /// </summary>
    public partial class Manager
    {
        private const Int32 ChartSize = 25;

        /// <summary>
        /// For each chart kind, entry 0 is the select list and entry 1 the grouping columns, which
        /// also break ties in the order. A new kind needs both entries, and an unknown kind makes
        /// the lookup throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<String, String[]> ChartGroups = new Dictionary<String, String[]>
        {
            { "artist", new[] { "d.Artist AS name", "d.Artist" } },
            { "album", new[] { "d.Album_ID AS id, d.Album AS name, d.AlbumArtist AS artist", "d.Album_ID, d.Album, d.AlbumArtist" } },
            { "track", new[] { "d.Detail_ID AS id, d.Title AS name, d.Artist AS artist", "d.Detail_ID, d.Title, d.Artist" } }
        };

        /// <summary>
        /// The chart of the plays of the user in [from, to), by artist, album or track, most played first
        /// </summary>
        private String Chart(String page, String by, Int32 userId, DateTime from, DateTime to)
        {
            String[] group = ChartGroups[by];
            // @p0 is the user, @p1 the inclusive start and @p2 the exclusive end. All rows are
            // read, and only the first ChartSize are kept.
            List<MibRow> rows = Rows("SELECT " + group[0] + ", COUNT(*) AS plays FROM tblPlayHistory h INNER JOIN tblDetail d ON d.Detail_ID = h.Detail_ID " +
                "WHERE h.User_ID = @p0 AND h.PlayDate >= @p1 AND h.PlayDate < @p2 GROUP BY " + group[1] + " ORDER BY COUNT(*) DESC, " + group[1],
                userId, from, to).Take(ChartSize).ToList();
            // Positions start at 1 and go first in each row. Tied counts still get distinct
            // positions, in the order of the grouping columns.
            for (Int32 i = 0; i < rows.Count; i++)
                rows[i].Insert(0, new KeyValuePair<String, Object>("position", i + 1));
            return Doc(page, new XElement("from", MibXml.Text(from)), new XElement("to", MibXml.Text(to)), List("chart", by, rows));
        }

        private String Rolling(String by, Int32 userId, Int32 months, String period)
        {
            // A month count of zero takes a fixed early start, so the whole history counts. The
            // end is this time tomorrow, so plays of today are included. The page name is built as
            // rolling plus the period plus chart, as in rolling3monthchart.
            return Chart("rolling" + period + "chart", by, userId, months == 0 ? new DateTime(1900, 1, 1) : DateTime.Now.AddMonths(-months), DateTime.Now.AddDays(1));
        }

        /// <summary>
        /// The day a chart argument names: yyyymmdd, or yyyymm and yyyy for the first day of the month or year
        /// </summary>
        private static DateTime Day(Int32 date)
        {
            // A number below 10000 is a bare year: it is multiplied by 10000 and gets 0101 as
            // month and day. A six-digit yyyymm is multiplied by 100 and gets day 01. Eight digits
            // are read as yyyymmdd, and an impossible month or day makes the DateTime constructor
            // throw ArgumentOutOfRangeException.
            if (date < 10000)
                date = date * 10000 + 101;
            else if (date < 1000000)
                date = date * 100 + 1;
            return new DateTime(date / 10000, date / 100 % 100, date % 100);
        }

        private String ByDate(String by, Int32 userId, Int32 date)
        {
            return Chart("daychart", by, userId, Day(date), Day(date).AddDays(1));
        }

        private String ByWeek(String by, Int32 userId, Int32 date)
        {
            // DayOfWeek counts Sunday as 0, so (d + 6) % 7 is the number of days since Monday:
            // Monday gives 0, Saturday 5 and Sunday 6. The window runs from that Monday up to the
            // next Monday.
            DateTime monday = Day(date).AddDays(-(((Int32)Day(date).DayOfWeek + 6) % 7));
            return Chart("weekchart", by, userId, monday, monday.AddDays(7));
        }

        private String ByMonth(String by, Int32 userId, Int32 date)
        {
            // Any day of the month selects the whole month, whatever the day part of date.
            DateTime first = new DateTime(Day(date).Year, Day(date).Month, 1);
            return Chart("monthchart", by, userId, first, first.AddMonths(1));
        }

        private String ByYear(String by, Int32 userId, Int32 date)
        {
            DateTime first = new DateTime(Day(date).Year, 1, 1);
            return Chart("yearchart", by, userId, first, first.AddYears(1));
        }

        /// <summary>
        /// Each rolling page fixes the chart kind, the month count and the period word of the page
        /// name.
        /// </summary>
        public String GetMIBRolling3MonthChartByArtist(Int32 userId) { return Rolling("artist", userId, 3, "3month"); }
        public String GetMIBRolling6MonthChartByArtist(Int32 userId) { return Rolling("artist", userId, 6, "6month"); }
        public String GetMIBRollingYearlyChartByArtist(Int32 userId) { return Rolling("artist", userId, 12, "yearly"); }
        public String GetMIBRollingOverallChartByArtist(Int32 userId) { return Rolling("artist", userId, 0, "overall"); }
        public String GetMIBRolling3MonthChartByAlbum(Int32 userId) { return Rolling("album", userId, 3, "3month"); }
        public String GetMIBRolling6MonthChartByAlbum(Int32 userId) { return Rolling("album", userId, 6, "6month"); }
        public String GetMIBRollingYearlyChartByAlbum(Int32 userId) { return Rolling("album", userId, 12, "yearly"); }
        public String GetMIBRollingOverallChartByAlbum(Int32 userId) { return Rolling("album", userId, 0, "overall"); }
        public String GetMIBRolling3MonthChartByTrack(Int32 userId) { return Rolling("track", userId, 3, "3month"); }
        public String GetMIBRolling6MonthChartByTrack(Int32 userId) { return Rolling("track", userId, 6, "6month"); }
        public String GetMIBRollingYearlyChartByTrack(Int32 userId) { return Rolling("track", userId, 12, "yearly"); }
        public String GetMIBRollingOverallChartByTrack(Int32 userId) { return Rolling("track", userId, 0, "overall"); }

        /// <summary>
        /// The date argument goes through Day, so a week, month or year page accepts any day inside
        /// the period, or a shorter yyyymm or yyyy number.
        /// </summary>
        public String GetMIBAlbumChartsByDateDocument(Int32 userId, Int32 date) { return ByDate("album", userId, date); }
        public String GetMIBAlbumChartsForWeekDocument(Int32 userId, Int32 date) { return ByWeek("album", userId, date); }
        public String GetMIBAlbumChartsForMonthDocument(Int32 userId, Int32 date) { return ByMonth("album", userId, date); }
        public String GetMIBAlbumChartsForYearDocument(Int32 userId, Int32 date) { return ByYear("album", userId, date); }
        public String GetMIBArtistChartsByDateDocument(Int32 userId, Int32 date) { return ByDate("artist", userId, date); }
        public String GetMIBArtistChartsForWeekDocument(Int32 userId, Int32 date) { return ByWeek("artist", userId, date); }
        public String GetMIBArtistChartsForMonthDocument(Int32 userId, Int32 date) { return ByMonth("artist", userId, date); }
        public String GetMIBArtistChartsForYearDocument(Int32 userId, Int32 date) { return ByYear("artist", userId, date); }
        public String GetMIBTrackChartsByDateDocument(Int32 userId, Int32 date) { return ByDate("track", userId, date); }
        public String GetMIBTrackChartsForWeekDocument(Int32 userId, Int32 date) { return ByWeek("track", userId, date); }
        public String GetMIBTrackChartsForMonthDocument(Int32 userId, Int32 date) { return ByMonth("track", userId, date); }
        public String GetMIBTrackChartsForYearDocument(Int32 userId, Int32 date) { return ByYear("track", userId, date); }

        /// <summary>
        /// The charts overview: the years and months of the user's play history with their plays
        /// </summary>
        public String GetMIBChartsDocument(Int32 userId)
        {
            // Every play date is read and grouped in memory rather than in SQL. Years come newest
            // first and the months of each year in calendar order, each with its count of plays.
            List<DateTime> plays = Rows("SELECT h.PlayDate AS played FROM tblPlayHistory h WHERE h.User_ID = @p0", userId).Select(r => Convert.ToDateTime(r["played"])).ToList();
            return Doc("charts", new XElement("years", plays.GroupBy(p => p.Year).OrderByDescending(y => y.Key).Select(y => new XElement("year",
                new XAttribute("value", y.Key), new XAttribute("plays", y.Count()), y.GroupBy(p => p.Month).OrderBy(m => m.Key).Select(m =>
                    new XElement("month", new XAttribute("value", m.Key), new XAttribute("plays", m.Count())))))));
        }

        /// <summary>
        /// The user's tracks grouped by a column: best rated (average rating) or most played (sum of play counts) first
        /// </summary>
        private String TopList(String page, String column, Int32 userId, Boolean byRating)
        {
            String order = byRating ? "AVG(r.Rating)" : "SUM(r.PlayCount)";
            // The inner join to tblRating keeps only tracks for which the user has a rating row.
            // Hidden tracks are left out. A rating list also drops unrated tracks, and a play list
            // drops unplayed ones. Ties are ordered by the grouped column itself.
            return Doc(page, List("items", "item", Rows("SELECT " + column + " AS name, AVG(r.Rating) AS rating, SUM(r.PlayCount) AS played, COUNT(*) AS tracks " +
                "FROM tblDetail d INNER JOIN tblRating r ON r.Detail_ID = d.Detail_ID AND r.User_ID = @p0 WHERE d.Hidden = 0 AND " + (byRating ? "r.Rating > 0" : "r.PlayCount > 0") +
                " GROUP BY " + column + " ORDER BY " + order + " DESC, " + column, userId).Take(ChartSize)));
        }

        public String GetMIBTopArtistsDocument(Int32 userId) { return TopList("topartists", "d.Artist", userId, true); }
        public String GetMIBMostPlayedArtistsDocument(Int32 userId) { return TopList("mostplayedartists", "d.Artist", userId, false); }
        public String GetMIBTopGenresDocument(Int32 userId) { return TopList("topgenres", "d.Genre", userId, true); }
        public String GetMIBMostPlayedGenresDocument(Int32 userId) { return TopList("mostplayedgenres", "d.Genre", userId, false); }
        public String GetMIBTopYearsDocument(Int32 userId) { return TopList("topyears", "d.RelYear", userId, true); }
        public String GetMIBTopPublishersDocument(Int32 userId) { return TopList("toppublishers", "d.Publisher", userId, true); }
        public String GetMIBTopCountriesDocument(Int32 userId) { return TopList("topcountries", "d.Country", userId, true); }

        public String GetMIBMostPlayedTracksDocument(Int32 userId)
        {
            // Lists only tracks with at least one play, most played first and by title on ties,
            // cut to ChartSize.
            return Doc("mostplayedtracks", List("tracks", "track", Rows(Tracks + " AND r.PlayCount > 0 ORDER BY r.PlayCount DESC, d.Title", userId).Take(ChartSize)));
        }

        public String GetMIBLastPlayedTracksDocument(Int32 userId)
        {
            // Tracks without a LastPlayed value are left out, and the most recent play comes
            // first.
            return Doc("lastplayedtracks", List("tracks", "track", Rows(Tracks + " AND r.LastPlayed IS NOT NULL ORDER BY r.LastPlayed DESC", userId).Take(ChartSize)));
        }
    }
}
