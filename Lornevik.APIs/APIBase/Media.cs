/*
 * Data types for biographies, news, reviews, videos, links and images; they hold values only and
 * do no parsing.
 */
using System;

namespace Lornevik.APIs.APIBase.Editorial
{
    /// <summary>
    /// NotSupported is the first member and so the default, which a new Biography reports until
    /// Source is set.
    /// </summary>
    public enum BiographySource
    {
        NotSupported,
        Wikipedia
    }

    public class Biography
    {
        /// <summary>
        /// Not initialized here, unlike ArtistInformation.Biography, so it is null until set.
        /// </summary>
        public CDATA Text { get; set; }
        public BiographySource Source { get; set; }
    }

    public class News
    {
        public string Title { get; set; }
        public string Url { get; set; }
        public string Summary { get; set; }
        public DateTime DateFound { get; set; }
        /// <summary>
        /// Nullable, unlike DateFound, so a post without a readable date can stay null, as
        /// GetDateTimeOrNull returns.
        /// </summary>
        public DateTime? DatePosted { get; set; }
    }

    public class Review
    {
        public string Title { get; set; }
        public string Url { get; set; }
        public string Summary { get; set; }
        public string Release { get; set; }
        public string ImageUrl { get; set; }
        public DateTime DateFound { get; set; }
        public DateTime? DateReviewed { get; set; }
    }
}

namespace Lornevik.APIs.APIBase.Video
{
    /// <summary>
    /// As with BiographySource, NotSupported is the default value.
    /// </summary>
    public enum VideoSource
    {
        NotSupported,
        YouTube
    }

    public class VideoInformation
    {
        public string Title { get; set; }
        public string Url { get; set; }
        public VideoSource VideoSource { get; set; }
        public string ImageUrl { get; set; }
    }
}

namespace Lornevik.APIs.APIBase.URL
{
    public enum URLType
    {
        Official,
        LastFM,
        AOLMusic,
        Amazon,
        Wikipedia,
        iTunes,
        MySpace
    }

    public class URLItem
    {
        /// <summary>
        /// The only constructor, so every URLItem is built with both a URL and a type.
        /// </summary>
        public URLItem(string url, URLType type)
        {
            URL = url;
            Type = type;
        }

        public string URL { get; set; }
        public URLType Type { get; set; }
    }
}

namespace Lornevik.APIs.APIBase.Image
{
    public class ImageInformation
    {
        public string FullSizeURL { get; set; }
        public string SourceURL { get; set; }
        public string Description { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public byte ImageType { get; set; }
        public string Source { get; set; }
    }
}
