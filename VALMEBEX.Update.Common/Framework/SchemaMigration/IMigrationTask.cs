using System.Data;

namespace VALMEBEX.Update.Common.Framework.SchemaMigration
{
    /// <summary>
    /// One schema step; Version is the schema version the database has after it.
    /// </summary>
    public interface IMigrationTask
    {
        int Version { get; }
        void Execute(IDbConnection connection, IDbTransaction transaction);
    }
}
