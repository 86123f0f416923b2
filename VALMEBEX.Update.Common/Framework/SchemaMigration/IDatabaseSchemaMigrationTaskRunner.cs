using System.Collections.Generic;

namespace VALMEBEX.Update.Common.Framework.SchemaMigration
{
    public interface IDatabaseSchemaMigrationTaskRunner
    {
        /// <summary>
        /// The tasks above fromVersion up to toVersion, in version order.
        /// </summary>
        IList<IMigrationTask> GetTasks(int fromVersion, int toVersion);
    }
}
