using System.Collections.Generic;
using System.Linq;
using Helium.DuplicateFinder.Common;
using Helium.DuplicateFinder.Dal;
using Helium.Model;

namespace Helium.DuplicateFinder.Business
{
    /// <summary>
    /// Finds duplicate albums in one library, or between source and destination libraries.
    /// </summary>
    public class AlbumBusiness
    {
        private readonly AlbumRepository _albums = new AlbumRepository();
        private readonly HelperRepository _helpers = new HelperRepository();

        /// <summary>
        /// Groups of duplicate albums: albums whose album artists and titles (with subtitle) sound alike and are alike by
        /// at least the threshold in percent, with the same special words, or whose tracks hold the same database ids;
        /// with bitrates, their average bitrates must also be equal. Albums of a source library must lie in the folder;
        /// with the black list, albums whose title sounds like a black listed term are left out.
        /// </summary>
        public List<List<Album>> FindDuplicates(DuplicateAlbumFinderSettings settings)
        {
            HashSet<string> specialWords = FinderRules.SpecialWords(_helpers, settings.Libraries);
            bool byBitrate = settings.Mode == DuplicateAlbumFinderMode.DupeAlbumsBitrates;
            var candidates = new List<Candidate<Album>>();

            foreach (LibraryConnection library in settings.Libraries)
            {
                Dictionary<int, string> trackIds = _helpers.GetIdsForDuplicateAlbums(library).ReferenceData.Where(r => r.Id != "")
                    .GroupBy(r => r.RefId).ToDictionary(g => g.Key, g => string.Join(",", g.Select(r => r.TypeId + ":" + r.Id).Distinct().OrderBy(s => s)));
                HashSet<string> blackList = FinderRules.BlackList(_helpers, library, settings.UseSoundexBlackList);

                foreach (Album album in _albums.GetAlbums(settings.Mode, library))
                {
                    string titleKey = FinderRules.Soundex(album.CombinedTitle);
                    if (blackList.Contains(FinderRules.Soundex(album.Title)) || (library.IsSource && !FinderRules.InFolder(album.AlbumPath, settings.Folder)))
                    {
                        continue;
                    }
                    string bitrate = byBitrate ? ":" + album.Bitrate : "";
                    string ids;
                    candidates.Add(new Candidate<Album>
                    {
                        Item = album,
                        Source = library.IsSource,
                        Key = FinderRules.Soundex(album.AlbumArtist) + titleKey + bitrate,
                        Texts = new[] { FinderRules.Normalize(album.CombinedTitle), FinderRules.Normalize(album.AlbumArtist) },
                        Specials = FinderRules.Specials(album.CombinedTitle, specialWords),
                        References = trackIds.TryGetValue(album.AlbumId, out ids) ? new[] { ids + bitrate } : new string[0]
                    });
                }
            }

            return FinderRules.Group(candidates, settings.ThresholdValue, settings.Libraries.Count > 1);
        }
    }
}
