namespace VALMEBEX.Update.Common.Framework.SchemaMigration
{
    public interface IDatabaseSchemaRequirementsProvider
    {
        /// <summary>
        /// The schema version this code needs: that of its newest migration task, 0 when it has none.
        /// </summary>
        int GetRequiredSchemaVersion();
    }
}
