using System.Collections.Generic;
using System.Linq;
using Helium.DuplicateFinder.Dal;
using Helium.Model;

namespace Helium.DuplicateFinder.Business
{
    /// <summary>
    /// Finds duplicate tracks in one library, or between source and destination libraries.
    /// </summary>
    public class TracksBusiness
    {
        private readonly DetailRepository _details = new DetailRepository();
        private readonly HelperRepository _helpers = new HelperRepository();

        /// <summary>
        /// Groups of duplicate tracks: tracks whose titles (and artists, by artist and title) sound alike and are alike by
        /// at least the threshold in percent, with the same special words, or that share a database id.
        /// A user id above 0 reads that user's ratings. Tracks of a source library must lie in the folder;
        /// with the black list, tracks whose title sounds like a black listed term are left out.
        /// </summary>
        public List<List<Detail>> FindDuplicatesInLibraries(DuplicateFinderMode mode, List<LibraryConnection> libraries, int userId, int thresholdValue, string folder, bool useSoundexBlackList)
        {
            HashSet<string> specialWords = FinderRules.SpecialWords(_helpers, libraries);
            var candidates = new List<Candidate<Detail>>();

            foreach (LibraryConnection library in libraries)
            {
                List<Detail> tracks = userId > 0 ? _details.GetDetailsForUser(userId, mode, library) : _details.GetDetails(mode, library);
                ILookup<int, string> references = _helpers.GetIdList(library, false).ReferenceData.Where(r => r.Id != "")
                    .ToLookup(r => r.RefId, r => r.TypeId + ":" + r.Id);
                HashSet<string> blackList = FinderRules.BlackList(_helpers, library, useSoundexBlackList);

                // without a user a track is read once for each rating
                foreach (Detail track in tracks.GroupBy(t => t.Id).Select(g => g.First()))
                {
                    string titleKey = FinderRules.Soundex(track.Title);
                    if (blackList.Contains(titleKey) || (library.IsSource && !FinderRules.InFolder(track.Path, folder)))
                    {
                        continue;
                    }
                    bool byArtist = mode == DuplicateFinderMode.DupeArtistTitle;
                    candidates.Add(new Candidate<Detail>
                    {
                        Item = track,
                        Source = library.IsSource,
                        Key = byArtist ? FinderRules.Soundex(track.Artist) + titleKey : titleKey,
                        Texts = byArtist ? new[] { FinderRules.Normalize(track.Title), FinderRules.Normalize(track.Artist) } : new[] { FinderRules.Normalize(track.Title) },
                        Specials = FinderRules.Specials(track.Title, specialWords),
                        References = references[track.Id]
                    });
                }
            }

            return FinderRules.Group(candidates, thresholdValue, libraries.Count > 1);
        }
    }
}
