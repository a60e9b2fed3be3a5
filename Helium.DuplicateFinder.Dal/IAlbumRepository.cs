using System.Collections.Generic;
using Helium.Model;

namespace Helium.DuplicateFinder.Dal
{
    /// <summary>
    /// Interface for album repository.
    /// </summary>
    public interface IAlbumRepository
    {
        /// <summary>
        /// Obtain the of count album duplicates.
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="library"> </param>
        /// <returns></returns>
        int GetCount(DuplicateAlbumFinderMode mode, LibraryConnection library);
        
        /// <summary>
        /// Collect a list of album duplicates.
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="library"> </param>
        /// <returns></returns>
        List<Album> GetAlbums(DuplicateAlbumFinderMode mode, LibraryConnection library);
    }
}
