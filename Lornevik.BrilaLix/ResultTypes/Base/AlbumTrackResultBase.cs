using System.Collections.Generic;
using Lornevik.APIs.APIBase.Audio.Relations;

namespace Lornevik.BrilaLix.ResultTypes.Base
{
    public class AlbumTrackResultBase
    {
        protected List<InvolvedPersonItem> _involvedPersonList = new List<InvolvedPersonItem>();

        /// <summary>
        /// Keeps original unless it is null or empty. For example ("", "X") gives "X" and ("A",
        /// "X") gives "A".
        /// </summary>
        protected static string OriginalOrUpdated(string original, string updated)
        {
            return string.IsNullOrEmpty(original) ? updated : original;
        }

        protected bool InvolvedPersonExists(InvolvedPersonItem src)
        {
            foreach (InvolvedPersonItem ipc in _involvedPersonList)
            {
                // Case-insensitive match on both Name and Role. Both items need non-null Name and
                // Role.
                if (ipc.Name.ToLower() == src.Name.ToLower() && ipc.Role.ToLower() == src.Role.ToLower())
                {
                    return true;
                }
            }

            return false;
        }
    }
}
