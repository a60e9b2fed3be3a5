/*
 * Configuration result codes shared by plug-ins: 0 is OK, 1 is cancel.
 */
namespace Lornevik.BrilaLix
{
    public static class BradevexPluginConstants
    {
        public const int PLUGIN_CONFIG_OK = 0;
        public const int PLUGIN_CONFIG_CANCEL = 1;
    }
}
