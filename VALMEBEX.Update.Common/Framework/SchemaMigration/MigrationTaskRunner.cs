/*
 * Pools the tasks of the selected providers, keeps those in a version range and sorts them for the
 * migrator.
 */
using System.Collections.Generic;
using System.Linq;

namespace VALMEBEX.Update.Common.Framework.SchemaMigration
{
    /// <summary>
    /// Collects the tasks of the providers a derived runner selects.
    /// </summary>
    public abstract class MigrationTaskRunner
    {
        protected abstract IEnumerable<IMigrationTaskProvider> GetAllProviders();

        public IList<IMigrationTask> GetTasks(int fromVersion, int toVersion)
        {
            // Keeps versions above fromVersion and up to toVersion, so 2 to 5 gives 3, 4, 5. Tasks
            // that share a version are all kept.
            return GetAllProviders()
                .SelectMany(provider => provider.GetTasks())
                .Where(task => task.Version > fromVersion && task.Version <= toVersion)
                .OrderBy(task => task.Version)
                .ToList();
        }
    }
}
