/*
 * Exposes the database connection stored for the current user in the registry as an
 * IConnectionProxy. All settings are read once, in the constructor. The registry-backed properties
 * then return those cached values, and their setters discard assignments. The library name, id and
 * source flag are ordinary settable state. Missing keys or values keep the field defaults.
 */
using System;
using Microsoft.Win32;
using Helium.Facade;

namespace HeliumDuplicateFinderComLib 
{
    public class RegistryConnector : IConnectionProxy
    {
        private const string HMMRegistryPath = @"Software\Bradevex Software\Helium 11\Preferences";
        private const string HMMRegistryPathPaths = @"Software\Bradevex Software\Helium 11\Preferences\Paths";

        /// <summary>
        /// Defaults kept when a value is absent, with -1 marking an unset type or port.
        /// </summary>
        private string _sqlCompactDB = "";
        private int _dbType = -1;
        private string _dbName = "";
        private string _dbPassword = "";
        private int _dbPort = -1;
        private string _dbServer = "";
        private string _dbUser = "";
        private bool _isSourceLibrary = true;
        private string _libraryName = "";
        private int _libraryId = 1;

        public RegistryConnector()
        {
            getRegistryData();
        }

        /// <summary>
        /// XORs each character with the key character at the same index, so applying it twice
        /// returns the original text. The key is indexed in step with pwd, so the input may not be
        /// longer than the key.
        /// </summary>
        public string EncryptDecryptPassword(string pwd)
        {
            string result = "";
            string key = "PASSWORD_KEY_PLACEHOLDER";
            for (int i = 0; i < pwd.Length; i++)
            {
                byte original = Convert.ToByte(pwd[i]);
                byte keyValue = Convert.ToByte(key[i]);
                int xorResult = original ^ keyValue;
                result += Convert.ToChar(xorResult);
            }
            return result;
        }


        private void getRegistryData()
        {
            
            string keyName = "Recent Database";

            RegistryKey rk = Registry.CurrentUser;
            rk = rk.OpenSubKey(HMMRegistryPathPaths);
            // OpenSubKey returns null for an absent key, so the null-conditional calls leave every
            // field at its default instead of throwing.
            object objValue = rk?.GetValue(keyName);
            if (objValue != null)
            {
                _sqlCompactDB = (string)objValue;
                
            }
            rk?.Close();

            //Now check for other values
            rk = Registry.CurrentUser;
            rk = rk.OpenSubKey(HMMRegistryPath);
            keyName = "DatabaseType";
            objValue = rk?.GetValue(keyName);
            if (objValue != null)
            {
                // These unboxing casts expect DWORD values for type and port and strings
                // elsewhere. A value stored with another registry type throws
                // InvalidCastException.
                _dbType = (int)objValue;
            }
            keyName = "DatabaseName";
            objValue = rk?.GetValue(keyName);
            if (objValue != null)
            {
                _dbName = (string)objValue;
            }
            keyName = "DatabasePassword";
            objValue = rk?.GetValue(keyName);
            if (objValue != null)
            {
                // The password is stored as binary. Each byte becomes one char, and the XOR
                // routine then restores the plain text.
                byte[] pwdArray = (byte[])objValue;
                string pwd = "";
                for (int i = 0; i < pwdArray.Length; i++)
                {
                    pwd += Convert.ToChar(pwdArray[i]);
                }
                _dbPassword = EncryptDecryptPassword(pwd);
            }
            keyName = "DatabasePort";
            objValue = rk?.GetValue(keyName);
            if (objValue != null)
            {
                _dbPort = (int)objValue;
            }
            keyName = "DatabaseServerName";
            objValue = rk?.GetValue(keyName);
            if (objValue != null)
            {
                _dbServer = (string)objValue;
            }
            keyName = "DatabaseUserName";
            objValue = rk?.GetValue(keyName);
            if (objValue != null)
            {
                _dbUser = (string)objValue;
            }
            rk?.Close();


        }


        #region Member variables

        /// <summary>
        /// Maps 5 to SQLCompact and 3 to MySql. Type 2 gives SQLServerExpress when no user name is
        /// stored and SQLServer otherwise. Any other value, including the -1 default, falls back to
        /// SQLCompact.
        /// </summary>
        public Helium.Model.DatabaseType DatabaseType
        {
            get
            {
                if (_dbType == 5)
                    return Helium.Model.DatabaseType.SQLCompact;
                if (_dbType == 3)
                    return Helium.Model.DatabaseType.MySql;
                if (_dbType == 2)
                {
                    if (string.IsNullOrEmpty(_dbUser))
                        return Helium.Model.DatabaseType.SQLServerExpress;
                    else
                        return Helium.Model.DatabaseType.SQLServer;
                }
                return Helium.Model.DatabaseType.SQLCompact;

            }
            set { }
        }

        /// <summary>
        /// This comes from the Paths subkey's recent-database value. Writes through the interface
        /// never replace what was read at construction.
        /// </summary>
        public string FileName
        {
            get { return _sqlCompactDB; }
            set { }
        }

        public string DatabaseName
        {
            get { return _dbName; }
            set { }

        }

        public string ServerName
        {
            get { return _dbServer; }
            set { }
        }

        public string UserName
        {
            get { return _dbUser; }
            set { }
        }

        public string Password
        {
            get { return _dbPassword; }
            set { }
        }

        public int Port
        {
            get { return _dbPort; }
            set { }
        }

        /// <summary>
        /// Unlike the registry-backed properties, these three store assigned values. Their defaults
        /// (empty name, id 1, source) match what the Multi methods assign.
        /// </summary>
        public string LibraryName
        {
            get
            {
                return _libraryName;
            }
            set
            {
                _libraryName = value;
            }
        }

        public int LibraryId
        {
            get
            {
                return _libraryId;
            }
            set
            {
                _libraryId = value;
            }
        }

        public bool IsSourceLibrary
        {
            get
            {
                return _isSourceLibrary;
            }
            set
            {
                _isSourceLibrary = value;
            }
        }


        #endregion


    }
}
