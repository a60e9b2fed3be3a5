namespace Helium.Model
{
    /// <summary>
    /// The database types of a Helium library (the facade's names and order)
    /// </summary>
    public enum DatabaseType
    {
        SQLite,
        Access,
        SQLCompact,
        SQLServer,
        SQLServerExpress,
        MySql
    }
}
