/*
 * Describes one candidate image match in two forms: a value-type struct and a reference-type class
 * that adds a URI150 field. The struct's two Populate methods copy the same seven fields from an
 * image-information object or from the class. They always take the thumbnail file from the
 * separately passed path rather than from the source.
 */
using System.Drawing;

namespace Lornevik.BrilaLix
{
    public struct BradevexImageMatchInfo
    {
        public string ThumbnailFile { get; set; }

        public string FullSizeURL { get; set; }

        public string SourceURL { get; set; }

        public string Description { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }


        public byte ImageType { get; set; }


        public string Source { get; set; }

        /// <summary>
        /// Because this is a struct, calling it on a copy, such as one returned by a list indexer,
        /// leaves the stored value unchanged.
        /// </summary>
        public void PopulateFromImageInformation(Lornevik.APIs.APIBase.Image.ImageInformation source, string pictureFile)
        {
            ThumbnailFile = pictureFile;
            FullSizeURL = source.FullSizeURL;
            SourceURL = source.SourceURL;
            Description = source.Description;
            Width = source.Width;
            Height = source.Height;
            ImageType = source.ImageType;
            Source = source.Source;
        }

        public void Populate(BradevexImageMatchInfoClass source, string pictureFile)
        {
            ThumbnailFile = pictureFile;
            FullSizeURL = source.FullSizeURL;
            SourceURL = source.SourceURL;
            Description = source.Description;
            Width = source.Width;
            Height = source.Height;
            ImageType = source.ImageType;
            Source = source.Source;
        }
    }

    /// <summary>
    /// Mutable counterpart of the struct; Populate reads every field here except ThumbnailFile and
    /// URI150.
    /// </summary>
    public class BradevexImageMatchInfoClass
    {
        public string ThumbnailFile { get; set; }
        
        public string FullSizeURL { get; set; }
        public string SourceURL { get; set; }
        public string Description { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public byte ImageType { get; set; }
        public string Source { get; set; }

        public string URI150 { get; set; }
    }
}
