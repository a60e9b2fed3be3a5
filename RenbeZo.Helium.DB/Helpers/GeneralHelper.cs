using System;
using System.Collections.Generic;
using System.IO;
using RenbeZo.Helium.DB.Helpers.Translation;

namespace RenbeZo.Helium.DB.Helpers
{
    /// <summary>
    /// What the pages share: the template folder and the texts of the release types.
    /// </summary>
    public static class GeneralHelper
    {
        private static readonly String[] DefaultReleaseTypes = { "Album", "Single", "EP", "Compilation", "Live", "Soundtrack", "Remix", "Other" };

        public static String TemplatePath { get; private set; }

        /// <summary>
        /// Kept apart from ReleaseTypeTexts so that each update starts from the translations, not
        /// from earlier custom names.
        /// </summary>
        private static List<String> TranslatedReleaseTypes = new List<String>(DefaultReleaseTypes);

        public static List<String> ReleaseTypeTexts { get; private set; } = new List<String>(DefaultReleaseTypes);

        /// <summary>
        /// Takes the template folder and the release type texts of its translations ("ReleaseType0", ...);
        /// returns an empty string, or the error.
        /// </summary>
        public static String InitGeneralHelper(String templatePath)
        {
            TemplatePath = TranslationHelper.LocalPath(templatePath);
            TranslatedReleaseTypes = new List<String>();
            for (int i = 0; i < DefaultReleaseTypes.Length; i++)
                TranslatedReleaseTypes.Add(TranslationHelper.Translate(TranslationHelper.MiBTexts, "ReleaseType" + i, DefaultReleaseTypes[i]));
            ReleaseTypeTexts = new List<String>(TranslatedReleaseTypes);
            // The texts are set even when the folder is missing; only the returned message reports
            // it.
            return Directory.Exists(TemplatePath) ? String.Empty : "Template folder not found: " + TemplatePath;
        }

        /// <summary>
        /// The user's own release type names replace the translated texts they name.
        /// </summary>
        public static void UpdateReleaseTypeTexts(List<String> customReleaseTypes)
        {
            ReleaseTypeTexts = new List<String>(TranslatedReleaseTypes);
            for (int i = 0; i < customReleaseTypes.Count; i++)
            {
                // A blank entry keeps the translated text.
                if (String.IsNullOrWhiteSpace(customReleaseTypes[i]))
                    continue;
                // Entries past the defaults pad the gaps with empty strings: a custom name at
                // index 9 adds "" at index 8.
                while (ReleaseTypeTexts.Count <= i)
                    ReleaseTypeTexts.Add(String.Empty);
                ReleaseTypeTexts[i] = customReleaseTypes[i].Trim();
            }
        }
    }
}
