/*
 * Loads SQL scripts that are embedded as assembly resources, and runs each script batch by batch
 * on a given connection, optionally inside a transaction.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace VALMEBEX.Update.Common.Framework
{
    public class RunSqlScripts : IRunSqlScripts
    {
        public string ReadScript(Assembly assembly, string scriptName)
        {
            // Takes the exact resource name, or one ending in a dot plus the name (the suffix
            // check ignores case). For example, "Schema.sql" finds "My.Db.Schema.sql"; if several
            // names end alike, the first one listed wins.
            var resourceName = assembly.GetManifestResourceNames()
                .FirstOrDefault(x => x == scriptName || x.EndsWith("." + scriptName, StringComparison.OrdinalIgnoreCase));
            if (resourceName == null)
            {
                throw new FileNotFoundException(string.Format("SQL script [{0}] is not embedded in [{1}]", scriptName, assembly.FullName));
            }

            using (var reader = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
            {
                return reader.ReadToEnd();
            }
        }

        public void Run(string script, IDbConnection connection, IDbTransaction transaction)
        {
            // Splits the script at lines holding only GO, in any case, because each command runs
            // one batch. Empty pieces, such as the one after a trailing GO, are skipped.
            foreach (var batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase)
                         .Where(x => !string.IsNullOrWhiteSpace(x)))
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = batch;
                    // The caller's transaction, possibly null, is attached to every batch, so all
                    // batches commit or roll back together with it.
                    command.Transaction = transaction;
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
