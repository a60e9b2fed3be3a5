/*
 * Reads text and dates from XML elements; two of the three methods accept a missing element.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

namespace Lornevik.APIs.APIBase.Helpers
{
    public static class XElementExtensions
    {
        public static string GetStringValue(this XElement element)
        {
            return element == null ? string.Empty : element.Value;
        }

        public static DateTime GetDateTimeValue(this XElement element)
        {
            // Parses with the invariant culture; a null element or unparseable text throws.
            return DateTime.Parse(element.Value, CultureInfo.InvariantCulture);
        }

        public static DateTime? GetDateTimeOrNull(this XElement element)
        {
            DateTime value;
            // A missing element, or text DateTime cannot parse, gives null instead of throwing.
            if (element != null && DateTime.TryParse(element.Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
                return value;
            return null;
        }
    }
}
