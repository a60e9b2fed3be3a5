/*
 * Keeps a plug-in's key/value settings as a list of string pairs, loaded once in the constructor
 * and written back only when Save is called. The file sits in a Lornevik Software folder under the
 * user's application data folder, which is created on demand, and holds a binary-serialized
 * List<SettingsItem>. Reading goes through SettingsBinder, which admits only the settings types,
 * so an unreadable or unexpected file yields empty settings. Typed getters and setters all store
 * values as strings and look keys up by exact match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Lornevik.BrilaLix.Settings
{
    public class PluginSettings
    {
        public PluginSettings(string fileName)
        {
            _fileName = fileName;
            _settings = Load(_fileName);
        }

        public void Save()
        {
            // FileMode.Create replaces any existing file. An IOException is swallowed, so a failed
            // write is silent, while other exception types propagate to the caller.
            string fn = GetHmmDataPath() + "\\" + _fileName;
            try
            {
                using (Stream s = File.Open(fn, FileMode.Create))
                {
                    BinaryFormatter bFormatter = new BinaryFormatter();
                    bFormatter.Serialize(s, _settings);
                }
            }
            catch (IOException)
            {
            }
        }

        private static string GetHmmDataPath()
        {
            string fn = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            fn += "\\Lornevik Software";
            if (!Directory.Exists(fn))
            {
                Directory.CreateDirectory(fn);
            }
            return fn;
        }

        /// <summary>
        /// A missing file raises FileNotFoundException, which is an IOException, so a first run
        /// starts with an empty list. A file the binder rejects raises SerializationException and
        /// also gives an empty list.
        /// </summary>
        private static List<SettingsItem> Load(string fileName)
        {
            string fn = GetHmmDataPath() + "\\" + fileName;

            List<SettingsItem> s = new List<SettingsItem>();

            try
            {
                using (FileStream fs = File.Open(fn, FileMode.Open))
                {
                    BinaryFormatter bFormatter = new BinaryFormatter();
                    bFormatter.Binder = new SettingsBinder();
                    s = (List<SettingsItem>) bFormatter.Deserialize(fs);
                }
            }
            catch (IOException)
            {
            }
            catch (SerializationException)
            {
            }
            return s;
        }

        public string GetString(string key, string defaultValue)
        {
            foreach (SettingsItem si in _settings)
            {
                // The first entry with a matching key wins. The comparison is ordinal and
                // case-sensitive, so "Key" and "key" are different settings.
                if (si.Key == key)
                {
                    return si.Value;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Updates the first entry with this key or appends a new one; the change stays in memory
        /// until Save.
        /// </summary>
        public void SetString(string key, string value)
        {
            foreach (SettingsItem si in _settings)
            {
                if (si.Key == key)
                {
                    si.Value = value;
                    return;
                }
            }
            {
                SettingsItem si = new SettingsItem();
                si.Key = key;
                si.Value = value;
                _settings.Add(si);
            }
        }

        public int GetInt(string key, int defaultValue)
        {
            foreach (SettingsItem si in _settings)
            {
                if (si.Key == key)
                {
                    // int.Parse throws if the stored text is not an integer, for example text
                    // written by SetString under the same key. The default applies only when the
                    // key is absent.
                    return int.Parse(si.Value);
                }
            }

            return defaultValue;
        }

        public void SetInt(string key, int value)
        {
            foreach (SettingsItem si in _settings)
            {
                if (si.Key == key)
                {
                    si.Value = value.ToString();
                    return;
                }
            }
            {
                SettingsItem si = new SettingsItem();
                si.Key = key;
                si.Value = value.ToString();
                _settings.Add(si);
            }
        }

        public bool GetBool(string key, bool defaultValue)
        {
            foreach (SettingsItem si in _settings)
            {
                if (si.Key == key)
                {
                    // Only the exact text "true" reads as true. "True" or "1" give false, not the
                    // default.
                    return si.Value == "true";
                }
            }

            return defaultValue;
        }

        public void SetBool(string key, bool value)
        {
            string valueString = "true";
            if (!value)
            {
                valueString = "false";
            }

            foreach (SettingsItem si in _settings)
            {
                if (si.Key == key)
                {
                    si.Value = valueString;
                    return;
                }
            }

            SettingsItem si2 = new SettingsItem();
            si2.Key = key;
            si2.Value = valueString;
            _settings.Add(si2);
        }

        private readonly List<SettingsItem> _settings;

        private readonly string _fileName;
    }

    [Serializable]
    public class SettingsItem
    {
        public string Key;
        public string Value;
    }

    internal sealed class SettingsBinder : SerializationBinder
    {
        /// <summary>
        /// assemblyName is ignored; only the type name decides. It accepts SettingsItem, its array,
        /// and List&lt;SettingsItem&gt;, the list matched by the prefix of its generic type name.
        /// Anything else throws SerializationException, which Load catches and turns into an empty
        /// settings list.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            string itemName = typeof (SettingsItem).FullName;

            if (typeName == itemName)
            {
                return typeof (SettingsItem);
            }

            if (typeName == itemName + "[]")
            {
                return typeof (SettingsItem[]);
            }

            if (typeName != null && typeName.StartsWith("System.Collections.Generic.List`1[[" + itemName + ",", StringComparison.Ordinal))
            {
                return typeof (List<SettingsItem>);
            }

            throw new SerializationException("Unexpected type in settings file: " + typeName);
        }
    }
}
