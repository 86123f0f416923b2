namespace VALMEBEX.Update.Common.Framework.SchemaMigration
{
    /// <summary>
    /// Providers of all databases share one container; TargetDatabase tells whose tasks they are.
    /// </summary>
    public interface IDatabaseSchemaMigrationTaskProvider : IMigrationTaskProvider
    {
        TargetDatabases TargetDatabase { get; }
    }
}
