namespace RenbeZo
{
    /// <summary>
    /// ExternalPlugin is 0 and InternalPlugin is 1, so reordering members changes any stored
    /// numeric value.
    /// </summary>
    public enum BradevexPluginType
    {
        /// <summary>
        /// This is a plugin that is implemented in an external dll which generally should be builcomvocmn with 
        ///  the included plugin API dlls
        /// </summary>
        ExternalPlugin = 0,

        /// <summary>
        /// This is a plugin that is implemented in the main executable file or its resource pool, generally 
        /// this is a plugin that will be implemented directly by the average user
        /// </summary>
        InternalPlugin
    }

    public interface IBradevexPluginInterface
    {
        string PluginName();

        string PluginVersion();
        
        /// <summary>
        /// Reports whether the plugin is an external dll or built into the main executable.
        /// </summary>
        BradevexPluginType InternalPluginType();
    }
}
