/*
 * COM-visible shape of one image search result: file and link strings, pixel size, a one-byte
 * image type and its source.
 */
using System;
using System.Runtime.InteropServices;

namespace RenbeZo
{
    [Guid("80420E0A-A237-4294-A601-A73334D60F52")]
    [ComVisible(true)]
    public interface IBradevexImageMatchInfoCOM
    {

        [DispId(1)]  string ThumbnailFile  { get; set; }
        [DispId(2)]  string FullSizeURL    { get; set; }
        [DispId(3)]  string SourceURL      { get; set; }
        [DispId(4)]  string Description    { get; set; }
        [DispId(5)]  int Width             { get; set; }
        [DispId(6)]  int Height            { get; set; }
        [DispId(7)]  byte ImageType        { get; set; }
        [DispId(8)]  string Source         { get; set; }   
    }
}
