/*
 * Turns matching resource names into tasks that read their script only when executed, and run it
 * on the migrator's connection and transaction. A task's version is its name's first capture group
 * parsed as an integer.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace VALMEBEX.Update.Common.Framework.SchemaMigration
{
    /// <summary>
    /// The tasks written as SQL: every embedded script of the assembly whose name matches the
    /// pattern; the pattern's first group is the script's schema version.
    /// </summary>
    public class SqlScriptDatabaseSchemaMigrationTaskProvider : IDatabaseSchemaMigrationTaskProvider
    {
        private readonly Assembly assembly;
        private readonly Regex pattern;

        public TargetDatabases TargetDatabase { get; private set; }

        public SqlScriptDatabaseSchemaMigrationTaskProvider(Assembly assembly, string pattern, TargetDatabases targetDatabase)
        {
            this.assembly = assembly;
            // Matching ignores case, and an unanchored pattern may match anywhere in the resource
            // name.
            this.pattern = new Regex(pattern, RegexOptions.IgnoreCase);
            TargetDatabase = targetDatabase;
        }

        public IEnumerable<IMigrationTask> GetTasks()
        {
            // int.Parse throws a FormatException when group 1 is empty or not a number. A pattern
            // such as "Migrations\.(\d+)_.*\.sql$" turns "My.Migrations.003_AddTable.sql" into
            // version 3.
            return assembly.GetManifestResourceNames()
                .Select(name => new { name, match = pattern.Match(name) })
                .Where(x => x.match.Success)
                .Select(x => (IMigrationTask)new SqlScriptTask(assembly, x.name, int.Parse(x.match.Groups[1].Value)))
                .ToList();
        }

        private class SqlScriptTask : IMigrationTask
        {
            private readonly Assembly assembly;
            private readonly string resourceName;

            public int Version { get; private set; }

            public SqlScriptTask(Assembly assembly, string resourceName, int version)
            {
                this.assembly = assembly;
                this.resourceName = resourceName;
                Version = version;
            }

            /// <summary>
            /// ReadScript finds this exact resource name. The batches then run on the caller's
            /// transaction, so the migrator can roll them back together with the version update.
            /// </summary>
            public void Execute(IDbConnection connection, IDbTransaction transaction)
            {
                var runner = new RunSqlScripts();
                runner.Run(runner.ReadScript(assembly, resourceName), connection, transaction);
            }
        }
    }
}
