namespace VALMEBEX.Update.Common.Framework.SchemaMigration
{
    public interface IDatabaseSchemaMigrator
    {
        /// <summary>
        /// Brings the database (created first when missing) up to the required schema version.
        /// </summary>
        void Migrate();
    }
}
