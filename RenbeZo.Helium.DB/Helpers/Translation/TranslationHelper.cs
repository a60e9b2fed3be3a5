/*
 * Reads the text tables of three template folders from their translation.xml files and keeps them
 * in static dictionaries, which Translate looks up with a fallback. LoadTranslations replaces all
 * three tables at once. Until it runs they are empty, so every lookup returns its default text,
 * including the release type lookups in GeneralHelper.InitGeneralHelper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace RenbeZo.Helium.DB.Helpers.Translation
{
    /// <summary>
    /// The translated texts of the MiB, Now Playing and Summary templates: each template folder may hold
    /// translation.xml, &lt;translation&gt;&lt;text id="..."&gt;text&lt;/text&gt;...&lt;/translation&gt;.
    /// </summary>
    public static class TranslationHelper
    {
        public const String TranslationFile = "translation.xml";

        public static Dictionary<String, String> MiBTexts { get; private set; } = new Dictionary<String, String>();
        public static Dictionary<String, String> NowPlayingTexts { get; private set; } = new Dictionary<String, String>();
        public static Dictionary<String, String> SummaryTexts { get; private set; } = new Dictionary<String, String>();

        /// <summary>
        /// Call this before GeneralHelper.InitGeneralHelper, which reads MiBTexts. A folder without
        /// the file gets an empty table rather than an error.
        /// </summary>
        public static void LoadTranslations(String mibPath, String nowPlayingPath, String summaryPath)
        {
            MiBTexts = Load(mibPath);
            NowPlayingTexts = Load(nowPlayingPath);
            SummaryTexts = Load(summaryPath);
        }

        public static String Translate(Dictionary<String, String> texts, String id, String defaultText)
        {
            String text;
            return texts.TryGetValue(id, out text) ? text : defaultText;
        }

        /// <summary>
        /// The host's Windows path ("...\\MiB Skins\\Default\\") with this system's separators.
        /// </summary>
        public static String LocalPath(String path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        private static Dictionary<String, String> Load(String folder)
        {
            Dictionary<String, String> texts = new Dictionary<String, String>();
            String file = Path.Combine(LocalPath(folder), TranslationFile);
            if (!File.Exists(file))
                return texts;
            XmlDocument doc = new XmlDocument();
            // With no resolver, references to outside DTDs or entities are not fetched while the
            // file loads.
            doc.XmlResolver = null;
            doc.Load(file);
            foreach (XmlElement text in doc.SelectNodes("/translation/text"))
                texts[text.GetAttribute("id")] = text.InnerText;
            return texts;
        }
    }
}
