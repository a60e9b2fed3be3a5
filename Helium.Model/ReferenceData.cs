using System.Collections.Generic;

namespace Helium.Model
{
    /// <summary>
    /// A database id (tblID) of a library entity: its type, the id and the entity's Helium id
    /// </summary>
    public class ReferenceData
    {
        public string Id { get; set; }
        public int RefId { get; set; }
        public int TypeId { get; set; }
        public int AlbumId { get; set; }
    }

    /// <summary>
    /// The database ids of one library
    /// </summary>
    public class HeliumReferenceCollection
    {
        public HeliumReferenceCollection(int libraryId)
        {
            LibraryId = libraryId;
            ReferenceData = new List<ReferenceData>();
        }

        public int LibraryId { get; set; }
        public List<ReferenceData> ReferenceData { get; set; }
    }

    /// <summary>
    /// Terms (upper case) whose soundex is ignored upfront, of one library
    /// </summary>
    public class SoundexBlackList
    {
        public int LibraryId { get; set; }
        public List<string> LibraryBlackList { get; set; }
    }

    /// <summary>
    /// Special words (upper case) that make a title another version, of one library
    /// </summary>
    public class WordSpecializationList
    {
        public int LibraryId { get; set; }
        public List<string> SpecializationList { get; set; }
    }
}
