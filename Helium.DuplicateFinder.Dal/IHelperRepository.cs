using Helium.Model;

namespace Helium.DuplicateFinder.Dal
{
    /// <summary>
    /// Interface to be implemented by helper repository.
    /// </summary>
    public interface IHelperRepository
    {
        /// <summary>
        /// return library/database ids for all library entities that are duplicates or replicates.
        /// </summary>
        /// <param name="library"></param>
        /// <param name="getAll"></param>
        /// <returns></returns>
        HeliumReferenceCollection GetIdList(LibraryConnection library, bool getAll);

        /// <summary>
        /// return library/database ids for all library entities that belong to duplicate albums.
        /// </summary>
        /// <param name="library"></param>
        /// <returns></returns>
        /// <remarks>This is required when we set albums as replicates. 
        /// Tracks or the albums still look like replicates or duplicates in the library.
        /// albums that are replicate ar reasigned ot audio books.</remarks>
        HeliumReferenceCollection GetIdsForDuplicateAlbums(LibraryConnection library);

        /// <summary>
        /// Gets the soundex blacklist of the library.
        /// </summary>
        /// <param name="library"></param>
        /// <returns></returns>
        SoundexBlackList GetSoundexBlackList(LibraryConnection library);
    }
}
