namespace Helium.Model
{
    /// <summary>
    /// A library (database) the duplicate finder reads
    /// </summary>
    public class LibraryConnection
    {
        public string ConnectionString { get; set; }
        public DatabaseType DatabaseType { get; set; }
        public bool IsSource { get; set; }
        public int LibraryId { get; set; }
        public string LibraryName { get; set; }
    }
}
