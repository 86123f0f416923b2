/*
 * Supplies migration tasks; MigrationTaskRunner filters and orders them by version.
 */
using System.Collections.Generic;

namespace VALMEBEX.Update.Common.Framework.SchemaMigration
{
    public interface IMigrationTaskProvider
    {
        IEnumerable<IMigrationTask> GetTasks();
    }
}
