namespace Lornevik.BrilaLix.BaseTypes
{
    /// <summary>
    /// Achtung: Darf nie verändert oder umsortiert werden
    /// </summary>
    public enum BradevexPluginType
    {
        ExternalPlugin,
        InternalPlugin
    }
}
