namespace Lornevik.BrilaLix.BaseTypes
{
    /// <summary>
    /// Achtung: Darf nie verändert oder umsortiert werden
    /// </summary>
    public enum BradevexPluginType
    {
        ExternalPlugin,
        InternalPlugin,

        // The plug-ins' own names: all are external DLL plug-ins
        eMusicInformation = ExternalPlugin,
        TrackInformation = ExternalPlugin,
        WebImage = ExternalPlugin,
        plugintypeCoreMetadata = ExternalPlugin,
        MetaDataSource = ExternalPlugin,
        Source = ExternalPlugin
    }
}
