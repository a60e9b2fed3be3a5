using System;
using System.Collections.Generic;
using System.IO;
using Helium.Model;

namespace Helium.DuplicateFinder.Common
{
    /// <summary>
    /// Writes the finder's result file: one tab separated line per item, groups numbered from 1.
    /// </summary>
    public static class DuplicateUtils
    {
        /// <summary>
        /// Track lines: group, library id, library name, track id, artist, title, length, bitrate, rating, path and file name.
        /// </summary>
        public static void GenerateFile(List<List<Detail>> groups, string path)
        {
            // Path.Combine throws when Path or Filename is null.
            Write(groups, path, d => new object[] { d.LibraryId, d.LibraryName, d.Id, d.Artist, d.Title, d.Songlength, d.Bitrate, d.Rating, Path.Combine(d.Path, d.Filename) });
        }

        /// <summary>
        /// Album lines: group, library id, library name, album id, album artist, title with subtitle, items, bitrate, path.
        /// </summary>
        public static void GenerateFile(List<List<Album>> groups, string path)
        {
            Write(groups, path, a => new object[] { a.LibraryId, a.LibraryName, a.AlbumId, a.AlbumArtist, a.CombinedTitle, a.AlbumItems, a.Bitrate, a.AlbumPath });
        }

        private static void Write<T>(List<List<T>> groups, string path, Func<T, object[]> fields)
        {
            // The result file's folder is created first; StreamWriter does not create missing
            // directories.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            // An existing file is overwritten, not appended to.
            using (var file = new StreamWriter(path, false))
            {
                for (int i = 0; i < groups.Count; i++)
                {
                    foreach (T item in groups[i])
                    {
                        // Group numbers start at 1; each field is written with its ToString value.
                        file.WriteLine((i + 1) + "\t" + string.Join("\t", fields(item)));
                    }
                }
            }
        }
    }
}
