using System.Collections.Generic;
using Helium.Model;

namespace Helium.DuplicateFinder.Common
{
    /// <summary>
    /// What the album finder searches: libraries, mode, folder, threshold and black list use
    /// </summary>
    public class DuplicateAlbumFinderSettings
    {
        public List<LibraryConnection> Libraries { get; set; }
        public DuplicateAlbumFinderMode Mode { get; set; }
        public string Folder { get; set; }
        public int ThresholdValue { get; set; }
        public bool UseSoundexBlackList { get; set; }
    }
}
