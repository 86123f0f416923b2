using System;
using System.Data.Common;
using System.Data.EntityClient;
using System.Data.Objects;
using System.Data.SqlServerCe;
using System.IO;

namespace VALMEBEX.Update.Common.Framework.Repositories.Impl
{
    /// <summary>
    /// The database is the file DatabaseFile. When the file is missing it is created and the
    /// embedded SchemaScript and SeedScript of the derived class's assembly are run on it. The model
    /// of T is embedded as T.csdl, T.ssdl and T.msl.
    /// </summary>
    public abstract class DataContextProviderBase<T> : IDataContextProvider<T> where T : ObjectContext
    {
        private static readonly object createLock = new object();
        private readonly IRunSqlScripts sqlScriptRunner;

        protected abstract string DatabaseFile { get; }

        protected abstract string SchemaScript { get; }

        protected abstract string SeedScript { get; }

        protected DataContextProviderBase(IRunSqlScripts sqlScriptRunner)
        {
            this.sqlScriptRunner = sqlScriptRunner;
        }

        private string ConnectionString
        {
            get { return "Data Source=" + DatabaseFile; }
        }

        public T GetNewDataContext()
        {
            EnsureDatabase();
            var modelName = typeof(T).Name;
            var builder = new EntityConnectionStringBuilder
            {
                Provider = "System.Data.SqlServerCe.4.0",
                ProviderConnectionString = ConnectionString,
                Metadata = string.Format("res://*/{0}.csdl|res://*/{0}.ssdl|res://*/{0}.msl", modelName)
            };
            return (T)Activator.CreateInstance(typeof(T), new EntityConnection(builder.ToString()));
        }

        public DbConnection GetDatabaseConnection()
        {
            EnsureDatabase();
            var connection = new SqlCeConnection(ConnectionString);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// A file left behind by a failed creation is deleted, so the next call tries again.
        /// </summary>
        private void EnsureDatabase()
        {
            lock (createLock)
            {
                if (File.Exists(DatabaseFile))
                {
                    return;
                }

                try
                {
                    new SqlCeEngine(ConnectionString).CreateDatabase();
                    using (var connection = new SqlCeConnection(ConnectionString))
                    {
                        connection.Open();
                        var assembly = GetType().Assembly;
                        sqlScriptRunner.Run(sqlScriptRunner.ReadScript(assembly, SchemaScript), connection, null);
                        sqlScriptRunner.Run(sqlScriptRunner.ReadScript(assembly, SeedScript), connection, null);
                    }
                }
                catch
                {
                    File.Delete(DatabaseFile);
                    throw;
                }
            }
        }
    }
}
