using System.Collections.Generic;
using Helium.Model;

namespace Helium.DuplicateFinder.Dal
{
    /// <summary>
    /// Repository interface to collect Detail duplicates.
    /// </summary>
    /// <remarks>Detail comprise tracks, tracks in audio books and other sound files.</remarks>
    public interface IDetailRepository
    {
        /// <summary>
        /// Obtain list of config duplicates, not selection is apply to the list.
        /// </summary>
        /// <returns></returns><param name="mode"></param>
        /// <param name="library"> </param>
        List<Detail> GetDetails(DuplicateFinderMode mode, LibraryConnection library);

        /// <summary>
        /// Obtain list of config duplicates, not selection is apply to the list.
        /// </summary>
        /// <returns></returns>
        List<Detail> GetDetailsForUser(int userId,DuplicateFinderMode mode, LibraryConnection library);

        /// <summary>
        /// Obtain the number of existing duplicates without giving any selections.
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="library"> </param>
        /// <returns></returns>
        int GetCount(DuplicateFinderMode mode, LibraryConnection library);

        /// <summary>
        /// Obtain the number of existing duplicates without giving any selections.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="mode"></param>
        /// <param name="library"> </param>
        /// <returns></returns>
        int GetCount(int userId, DuplicateFinderMode mode, LibraryConnection library);
    }
}
