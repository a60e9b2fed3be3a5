/*
 * Describes one library connection as settable fields. Which fields matter depends on
 * DatabaseType: a file path for file databases, and server, database and credentials for server
 * ones.
 */
using Helium.Model;

namespace Helium.Facade
{
    public interface IConnectionProxy
    {
        DatabaseType DatabaseType { get; set; }
        string FileName { get; set; }
        string DatabaseName { get; set; }
        string ServerName { get; set; }
        string UserName { get; set; }
        string Password { get; set; }
        int Port { get; set; }
        string LibraryName { get; set; }
        int LibraryId { set; get; }
        bool IsSourceLibrary { set; get; }
    }
}
