using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Drawing;
using System.IO;

namespace GoogleImagePlugin
{
    /// <summary>
    /// Enumeration for the Mime Types available on the service.
    /// </summary>
    public enum ImageFormat
	{
		Any = 0,
		/// <summary>
		/// Member names must match the upper-cased file extension, because CreateResult parses them
		/// with Enum.Parse; any other extension falls back to Any.
		/// </summary>
		JPG,
		PNG,
		GIF
	}
	
    /// <summary>
    /// Enumeration for requested image size.
    /// </summary>
    public enum ImageSize
	{
		Any = 0,
		Large,
		Medium,
		Small
	}

    /// <summary>
    /// Enumeration for requested image color scheme.
    /// </summary>
	public enum ImageColor
	{
		Any = 0,
	    BlackWhite,
	    Greyscale,
	    Color
	}

    /// <summary>
    /// A high-level representation of one result from a Google web image search.
    /// e.g. http://www.google.com/search?q=puppies
    /// </summary>
	public class GoogleImage : Result
	{
        public ImageFormat Format { get; internal set; }
        public ImageSize Size { get; internal set; }
        public ImageColor Color { get; internal set; }
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public int FileSize { get; internal set; }
        public string ThumbnailURL { get; internal set; }
        public int ThumbnailWidth { get; internal set; }
        public int ThumbnailHeight { get; internal set; }

        [Obsolete()]
        public bool RelatesTo(string key) {
            throw new ApplicationException("This method is not intended to be called in your code.");
        }
	
		public override string ToString() {
			StringBuilder sb = new StringBuilder();
			// Rank ({9}) is printed first although it is the last argument; Description follows
			// the arrow.
			sb.AppendFormat("{9} --> {0}\n"+
				"\tUrl:            {1}\n" + 
				"\tSize:           {2} X {3}\n" +
				"\tThumbnail:      {4}\n" +
                "\tThumbnail Size: {5} X {6}\n" +
				"\tFormat:         {7}\n" +
				"\tDomain:         {8}"
				, Description, Url, Width, Height, ThumbnailURL, ThumbnailWidth, 
                ThumbnailHeight, Format, Domain, Rank);

			return sb.ToString();
		}

        /// <summary>
        /// Given a URL to an image, get and return the image
        /// </summary>
        private static Image GetImage(string url)
        {
            try
            {
	            WebRequest request = WebRequest.Create(url);
	            Image image;
	            using (WebResponse response = request.GetResponse())
	            {
			            // The stream is not disposed: GDI+ needs the source stream open for as
			            // long as the Image lives.
			            MemoryStream imageStream = new MemoryStream();
			            response.GetResponseStream().CopyTo(imageStream);
			            image = Image.FromStream(imageStream);
	            }
	            return image;
            }
            catch (WebException ioe)
            {
                // Both handlers rethrow as WebException carrying the URL, so callers catch one
                // type; ArgumentException is what Image.FromStream raises for data that is not an
                // image.
                throw new WebException(string.Format("Failed to download the image at '{0}'", url), ioe);
            }
            catch (ArgumentException ae)
            {
                throw new WebException(string.Format("Failed to retrieve the image at '{0}'", url), ae);
            }
        }

        /// <summary>
        /// Call this method to get the thumbnail image if you do not already have it.
        /// </summary>
        private Image thumbnail;
        public Image GetThumbnailImage()
        {
            // Downloaded at most once per instance; a failed download leaves the cache empty, so
            // the next call tries again.
            if (thumbnail == null)
                thumbnail = GetImage(ThumbnailURL);
            return thumbnail;
        }
	}
}
