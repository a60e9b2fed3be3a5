/*
 * Contract for track and album duplicate searches across libraries, with the Soundex black list on
 * by default. In HeliumDuplicateFinderFacade, false means an exception was caught and logged.
 */
using System.Collections.Generic;
using Helium.Model;

namespace Helium.Facade
{
    public interface IHeliumDuplicateFacade
    {
        bool CreateTracksDuplicatesFinder(List<IConnectionProxy> connections, DuplicateFinderMode mode, int thresholdValue, int userId, string folder, bool useSoundexBlackList = true);
        bool CreateAlbumDuplicatesFinder(List<IConnectionProxy> connections, DuplicateAlbumFinderMode mode, int thresholdValue, int userId, string folder, bool useSoundexBlackList = true);
    }
}
