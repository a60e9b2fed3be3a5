/*
 * Holds shared string constants: a settings file name, the key names for settings, and a default
 * server host name.
 */
namespace FreeDBPlugin
{
    public class Constants
    {
        public const string SettingsFilename = "freedb-plugin-1.1.dat";
        public const string AUTO_SELECT_CD = "AutoSelectCD";
        public const string ACTIVE_SERVER = "ActiveServer";
        public const string ACTIVE_SERVER_INDEX = "ActiveServerIndex";
        public const string DEFAULT_SERVER = "freedb.freedb.org";
    }
}
