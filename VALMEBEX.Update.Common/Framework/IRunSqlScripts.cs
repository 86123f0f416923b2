using System.Data;
using System.Reflection;

namespace VALMEBEX.Update.Common.Framework
{
    /// <summary>
    /// Runs SQL scripts embedded in an assembly, batch by batch.
    /// </summary>
    public interface IRunSqlScripts
    {
        /// <summary>
        /// The text of the embedded resource whose name is scriptName or ends with "." + scriptName.
        /// </summary>
        string ReadScript(Assembly assembly, string scriptName);

        /// <summary>
        /// Runs each batch of the script (batches are separated by lines holding only GO) on the
        /// connection, within the transaction when one is given.
        /// </summary>
        void Run(string script, IDbConnection connection, IDbTransaction transaction);
    }
}
