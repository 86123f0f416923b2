namespace VALMEBEX.Update.Common.Framework.SchemaMigration
{
    /// <summary>
    /// The updaters' own databases: the FM updater's and the meta updater's Database.sdf.
    /// </summary>
    public enum TargetDatabases
    {
        FM,
        Meta
    }
}
