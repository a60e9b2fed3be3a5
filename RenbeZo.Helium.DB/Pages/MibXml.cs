using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace RenbeZo.Helium.DB.Data
{
    /// <summary>
    /// Turns query rows into the elements of the MiB documents: one element a row, one child a column
    /// </summary>
    public static class MibXml
    {
        /// <summary>
        /// Null and DBNull give an empty element. Dates take one invariant, year-first form that
        /// also sorts right as text, e.g. 2021-03-04 09:05:00. Numbers use invariant digits.
        /// </summary>
        public static String Text(Object value)
        {
            if (value == null || value is DBNull)
                return String.Empty;
            if (value is DateTime)
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static XElement Row(String name, MibRow row)
        {
            // Each column name becomes an element name, so it must be a valid XML name; XElement
            // throws otherwise.
            return new XElement(name, row.Select(c => new XElement(c.Key, Text(c.Value))));
        }

        public static XElement Rows(String name, String itemName, IEnumerable<MibRow> rows)
        {
            return new XElement(name, rows.Select(r => Row(itemName, r)));
        }

        /// <summary>
        /// The translations that InitGeneralHelper loaded, one element "text" with its id each
        /// </summary>
        public static XElement Texts(Dictionary<String, String> texts)
        {
            return new XElement("texts", texts.Select(t => new XElement("text", new XAttribute("id", t.Key), t.Value)));
        }

        public static String Document(XElement root)
        {
            // XElement's ToString writes no declaration, so one is put in front.
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + root;
        }
    }
}
