using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Helium.DuplicateFinder.Dal;
using Helium.Model;

namespace Helium.DuplicateFinder.Business
{
    /// <summary>
    /// An item the finder compares: items of one soundex key whose texts are alike by the threshold are duplicates,
    /// and so are items that share a database id.
    /// </summary>
    internal class Candidate<T>
    {
        public T Item;
        public bool Source;
        public string Key;
        /// <summary>
        /// Compared position by position with the other candidate's texts; extra entries in the
        /// longer array are ignored.
        /// </summary>
        public string[] Texts;
        /// <summary>
        /// Must be built with Specials so that equal sets give equal strings.
        /// </summary>
        public string Specials;
        /// <summary>
        /// Items sharing any reference join one group whatever their keys.
        /// </summary>
        public IEnumerable<string> References;
    }

    /// <summary>
    /// The rules the track and album finders share.
    /// </summary>
    internal static class FinderRules
    {
        /// <summary>
        /// Indexed by letter minus 'A'; a '0' code is never appended.
        /// </summary>
        private const string SoundexCodes = "01230120022455012623010202";

        /// <summary>
        /// Upper case letters and digits, words separated by one space.
        /// </summary>
        public static string Normalize(string text)
        {
            // e.g. "  ac/dc - live! " gives "AC DC LIVE"; null gives "".
            var chars = (text ?? "").ToUpperInvariant().Select(c => char.IsLetterOrDigit(c) ? c : ' ').ToArray();
            return string.Join(" ", new string(chars).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// American soundex of the letters of a text; a text without letters is its own key.
        /// </summary>
        public static string Soundex(string text)
        {
            // Only A to Z survive, so accented and other non-ASCII letters are left out of the
            // key.
            string letters = new string(Normalize(text).Where(c => c >= 'A' && c <= 'Z').ToArray());
            if (letters.Length == 0)
            {
                // Texts without such letters key on their normalized form, so "1999" keys as
                // "1999" and matches only an equal text.
                return Normalize(text);
            }
            var sb = new StringBuilder().Append(letters[0]);
            // The first letter's code counts as the previous code, so a following letter with the
            // same code is not added.
            char last = SoundexCodes[letters[0] - 'A'];
            for (int i = 1; i < letters.Length && sb.Length < 4; i++)
            {
                char code = SoundexCodes[letters[i] - 'A'];
                if (code != '0' && code != last)
                {
                    sb.Append(code);
                }
                // H and W keep the previous code, so equal codes on either side of them collapse
                // into one.
                if (letters[i] != 'H' && letters[i] != 'W')
                {
                    last = code;
                }
            }
            // Short keys are padded to four characters with '0'.
            return sb.ToString().PadRight(4, '0');
        }

        /// <summary>
        /// Likeness of two texts in percent (100 less the edit distance in percent of the longer text).
        /// </summary>
        public static int Similarity(string a, string b)
        {
            int max = Math.Max(a.Length, b.Length);
            if (max == 0)
            {
                return 100;
            }
            // One rolling row of the edit-distance table, memory in the length of b.
            int[] row = Enumerable.Range(0, b.Length + 1).ToArray();
            for (int i = 1; i <= a.Length; i++)
            {
                int diagonal = row[0];
                row[0] = i;
                for (int j = 1; j <= b.Length; j++)
                {
                    int above = row[j];
                    row[j] = Math.Min(Math.Min(row[j] + 1, row[j - 1] + 1), diagonal + (a[i - 1] == b[j - 1] ? 0 : 1));
                    diagonal = above;
                }
            }
            // Integer division: "ABC" and "ABD" are one edit apart, 100 * (3 - 1) / 3 = 66.
            return 100 * (max - row[b.Length]) / max;
        }

        /// <summary>
        /// True when no folder is given or the path lies in the folder or below it, with or without a trailing separator.
        /// </summary>
        public static bool InFolder(string path, string folder)
        {
            // Both sides get exactly one trailing backslash, so "C:\Music" does not match
            // "C:\Musical\x.mp3", and / and \ compare alike.
            string Dir(string p) => (p ?? "").Replace('/', '\\').TrimEnd('\\') + "\\";
            return string.IsNullOrEmpty(folder) || Dir(path).StartsWith(Dir(folder), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The soundex keys of the library's black list, empty when the list is not used or the library has none.
        /// </summary>
        public static HashSet<string> BlackList(HelperRepository helpers, LibraryConnection library, bool useSoundexBlackList)
        {
            SoundexBlackList list = useSoundexBlackList ? helpers.GetSoundexBlackList(library) : null;
            // Blank entries are dropped so no empty key enters the set.
            return new HashSet<string>(list == null ? new string[0] : list.LibraryBlackList.Where(t => t.Trim() != "").Select(Soundex));
        }

        /// <summary>
        /// The special words of all libraries.
        /// </summary>
        public static HashSet<string> SpecialWords(HelperRepository helpers, IEnumerable<LibraryConnection> libraries)
        {
            var words = new HashSet<string>();
            foreach (LibraryConnection library in libraries)
            {
                WordSpecializationList list = helpers.GetSpecialWordList(library);
                if (list != null)
                {
                    // Normalized the same way Specials splits text; empty words are dropped.
                    words.UnionWith(list.SpecializationList.Select(Normalize).Where(w => w != ""));
                }
            }
            return words;
        }

        /// <summary>
        /// The special words a text holds, in order: texts are alike only when they hold the same ones.
        /// </summary>
        public static string Specials(string text, HashSet<string> words)
        {
            // Distinct and sorted, so the order and repetition of special words in the text do not
            // matter.
            return string.Join(" ", Normalize(text).Split(' ').Where(words.Contains).Distinct().OrderBy(w => w));
        }

        /// <summary>
        /// The groups of duplicates, each in the order read; with several libraries only groups that hold
        /// items of a source and of a destination library.
        /// </summary>
        public static List<List<T>> Group<T>(List<Candidate<T>> candidates, int threshold, bool acrossLibraries)
        {
            int[] parent = Enumerable.Range(0, candidates.Count).ToArray();
            Func<int, int> root = null;
            // Union-find with path compression: root rewrites parent links as it walks.
            root = i => parent[i] == i ? i : (parent[i] = root(parent[i]));

            // Only candidates with the same Key are compared pairwise, keeping the quadratic work
            // within each bucket.
            foreach (var bucket in Enumerable.Range(0, candidates.Count).GroupBy(i => candidates[i].Key))
            {
                int[] members = bucket.ToArray();
                for (int a = 0; a < members.Length; a++)
                {
                    for (int b = a + 1; b < members.Length; b++)
                    {
                        if (Alike(candidates[members[a]], candidates[members[b]], threshold))
                        {
                            // Joining roots, not members, merges whole groups transitively.
                            parent[root(members[b])] = root(members[a]);
                        }
                    }
                }
            }

            var firstWithReference = new Dictionary<string, int>();
            for (int i = 0; i < candidates.Count; i++)
            {
                // Each reference links a candidate to the first candidate that had it.
                foreach (string reference in candidates[i].References)
                {
                    int first;
                    if (firstWithReference.TryGetValue(reference, out first))
                    {
                        parent[root(i)] = root(first);
                    }
                    else
                    {
                        firstWithReference[reference] = i;
                    }
                }
            }

            // GroupBy keeps first-seen order, so groups keep the order read; singletons are
            // dropped, and across libraries a group needs both a source and a non-source item.
            return Enumerable.Range(0, candidates.Count).GroupBy(root).Select(g => g.Select(i => candidates[i]).ToList())
                .Where(g => g.Count > 1 && (!acrossLibraries || (g.Any(c => c.Source) && g.Any(c => !c.Source))))
                .Select(g => g.Select(c => c.Item).ToList()).ToList();
        }

        private static bool Alike<T>(Candidate<T> a, Candidate<T> b, int threshold)
        {
            // Every text pair must reach the threshold on its own, not on average.
            return a.Specials == b.Specials && a.Texts.Zip(b.Texts, Similarity).All(s => s >= threshold);
        }
    }
}
