using System;
using System.Xml.Linq;
using RenbeZo.Helium.DB.Data;
using RenbeZo.Helium.DB.Helpers.Translation;

namespace RenbeZo.Helium.DB.Helpers
{
    public static class ComHelpers
    {
        /// <summary>
        /// The MiB page shown in place of a page whose making failed: the error's type and message, and the MiB texts.
        /// </summary>
        public static String GetMibErrorPage(Exception ex)
        {
            // Only the exception's type name and message go into the page, with the MiB texts as
            // last loaded.
            return MibXml.Document(new XElement("error", MibXml.Texts(TranslationHelper.MiBTexts), new XElement("type", ex.GetType().Name),
                new XElement("message", ex.Message)));
        }
    }
}
