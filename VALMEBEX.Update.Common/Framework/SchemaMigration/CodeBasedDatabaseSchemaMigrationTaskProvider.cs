/*
 * Finds migration task classes by reflection and has the service locator build each one, so the
 * tasks receive their dependencies. Every call to GetTasks scans the assembly again and returns
 * newly built instances.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace VALMEBEX.Update.Common.Framework.SchemaMigration
{
    /// <summary>
    /// The tasks written as code: every concrete IMigrationTask class of the assembly, built
    /// through the service locator.
    /// </summary>
    public class CodeBasedDatabaseSchemaMigrationTaskProvider : IDatabaseSchemaMigrationTaskProvider
    {
        private readonly Assembly assembly;
        private readonly IServiceLocator serviceLocator;

        /// <summary>
        /// This value does not filter the tasks; consumers compare it to pick the providers for
        /// their own database.
        /// </summary>
        public TargetDatabases TargetDatabase { get; private set; }

        public CodeBasedDatabaseSchemaMigrationTaskProvider(Assembly assembly, IServiceLocator serviceLocator, TargetDatabases targetDatabase)
        {
            this.assembly = assembly;
            this.serviceLocator = serviceLocator;
            TargetDatabase = targetDatabase;
        }

        public IEnumerable<IMigrationTask> GetTasks()
        {
            // Create is found by name as a private instance method, so that it can be closed over
            // each found type at run time; renaming it would make this lookup return null.
            var create = GetType().GetMethod("Create", BindingFlags.NonPublic | BindingFlags.Instance);
            // Interfaces and abstract types that implement IMigrationTask are skipped; every other
            // implementing class in the assembly is resolved through the locator.
            return assembly.GetTypes()
                .Where(type => typeof(IMigrationTask).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract)
                .Select(type => (IMigrationTask)create.MakeGenericMethod(type).Invoke(this, null))
                .ToList();
        }

        private TTask Create<TTask>()
        {
            return serviceLocator.Get<TTask>();
        }
    }
}
