/*
 * Holds one track row of a library; TracksBusiness keys tracks by Title, or by Artist and Title,
 * and filters source tracks by Path.
 */
namespace Helium.Model
{
    /// <summary>
    /// A track (detail) of a library
    /// </summary>
    public class Detail
    {
        /// <summary>
        /// When read without a user, a track can come back once per rating, so TracksBusiness keeps
        /// only the first row of each Id.
        /// </summary>
        public int Id { get; set; }
        public string Title { get; set; }
        public string Artist { get; set; }
        public int Songlength { get; set; }
        public short Bitrate { get; set; }
        public string Path { get; set; }
        public string Remix { get; set; }
        public string Subtitle { get; set; }
        public string Filename { get; set; }
        public string Album { get; set; }
        public short RelYear { get; set; }
        public string Genre { get; set; }
        public byte Rating { get; set; }
        public int LibraryId { get; set; }
        public string LibraryName { get; set; }
    }
}
