// Stand-in part of SQL Server Compact 4.0 (stubs/SqlServerCe): the EF4 provider services, handed on
// to System.Data.SQLite.Linq (patched by LinqPatch, loaded from beside this assembly); its commands
// are turned into SqlCeCommands so that they run on SqlCeConnections.
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Data.Metadata.Edm;
using System.IO;
using System.Reflection;

namespace System.Data.SqlServerCe
{
    internal sealed class SqlCeProviderServices : DbProviderServices
    {
        internal static readonly SqlCeProviderServices Instance = new SqlCeProviderServices();

        private readonly DbProviderServices inner;

        private SqlCeProviderServices()
        {
            var folder = Path.GetDirectoryName(typeof(SqlCeProviderServices).Assembly.Location);
            var linq = Assembly.LoadFrom(Path.Combine(folder, "System.Data.SQLite.Linq.dll"));
            var factory = (IServiceProvider)linq.GetType("System.Data.SQLite.Linq.SQLiteProviderFactory")
                .GetField("Instance").GetValue(null);
            inner = (DbProviderServices)factory.GetService(typeof(DbProviderServices));
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            // The SQL comes from SQLite's provider, so it is in SQLite's dialect, not SQL Server
            // Compact's, and only its text, command type and parameters are carried over.
            var prototype = inner.CreateCommandDefinition(providerManifest, commandTree).CreateCommand();
            var command = new SqlCeCommand(prototype.CommandText) { CommandType = prototype.CommandType };
            foreach (DbParameter parameter in prototype.Parameters)
            {
                command.Parameters.Add(new SqlCeParameter
                {
                    ParameterName = parameter.ParameterName,
                    DbType = parameter.DbType,
                    Direction = parameter.Direction,
                    IsNullable = parameter.IsNullable,
                    Size = parameter.Size,
                    Value = parameter.Value
                });
            }
            return CreateCommandDefinition(command);
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return inner.GetProviderManifestToken(((SqlCeConnection)connection).Inner);
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return inner.GetProviderManifest(manifestToken);
        }
    }
}
