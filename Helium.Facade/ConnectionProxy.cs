/*
 * Settable holder implementing IConnectionProxy with auto-properties and no validation, so any mix
 * of fields can be set. ConnectionHelper.GenerateConnection reads only the fields that the
 * template for the chosen DatabaseType needs.
 */
using Helium.Model;

namespace Helium.Facade
{
    public class ConnectionProxy : IConnectionProxy
    {
        public DatabaseType DatabaseType
        {
            get;
            set;
        }

        public string FileName
        {
            get;
            set;
        }

        public string DatabaseName
        {
            get;
            set;
        }

        public string ServerName
        {
            get;
            set;
        }

        public string UserName
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }

        /// <summary>
        /// Read only when building MySQL connection strings; stays 0 if never set.
        /// </summary>
        public int Port
        {
            get;
            set;
        }

        public string LibraryName
        {
            get;
            set;
        }

        public int LibraryId
        {
            get;
            set;
        }

        public bool IsSourceLibrary
        {
            get;
            set;
        }
    }
}
