namespace Helium.DuplicateFinder.Common
{
    /// <summary>
    /// Title helpers shared by the finder
    /// </summary>
    public static class TIMDClassHelper
    {
        /// <summary>
        /// The album's title with its subtitle, as the library shows it: "Title (Subtitle)".
        /// </summary>
        public static string GetAlbumTitleString(string title, string subTitle)
        {
            return string.IsNullOrEmpty(subTitle) ? title : string.Format("{0} ({1})", title, subTitle);
        }
    }
}
