using System.Data;

namespace VALMEBEX.Update.Common.Framework.Repositories
{
    public interface IDatabaseSchemaVersionRepository
    {
        int GetSchemaVersion();
        /// <summary>
        /// Stores the version on the caller's connection and transaction.
        /// </summary>
        void SetSchemaVersion(int version, IDbConnection connection, IDbTransaction tx);
        void LogSchemaUpdate(int version, bool successful);
    }
}
