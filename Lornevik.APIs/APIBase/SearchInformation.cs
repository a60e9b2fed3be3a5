namespace Lornevik.APIs.APIBase
{
    /// <summary>
    /// One match of a search: ID is what the client's lookup takes
    /// </summary>
    public class SearchInformation
    {
        public string ID { get; set; }
        public string Title { get; set; }
        public string Artist { get; set; }
        public int ReleaseYear { get; set; }
    }
}
