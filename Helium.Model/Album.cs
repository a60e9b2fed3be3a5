/*
 * Holds one album row of a library; AlbumBusiness keys albums by AlbumArtist and CombinedTitle,
 * tests only Title against the black list and filters source albums by AlbumPath.
 */
namespace Helium.Model
{
    /// <summary>
    /// An album of a library
    /// </summary>
    public class Album
    {
        public int AlbumId { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string CombinedTitle { get; set; }
        public string AlbumArtist { get; set; }
        public int AlbumItems { get; set; }
        public int AlbumLength { get; set; }
        public int AlbumSize { get; set; }
        public byte ReleaseType { get; set; }
        public int ReleaseYear { get; set; }
        public string PartOfSeries { get; set; }
        public int AlbumNumberOfDiscs { get; set; }
        public string CDId { get; set; }
        public string AlbumPath { get; set; }
        /// <summary>
        /// In bitrate mode AlbumBusiness appends this to both the key and the references, so only
        /// albums with equal values here can group.
        /// </summary>
        public int Bitrate { get; set; }
        public int LibraryId { get; set; }
        public string LibraryName { get; set; }
    }
}
