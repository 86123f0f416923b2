// Stand-in for SQL Server Compact 4.0's SqlCeProviderFactory (stubs/SqlServerCe), registered for
// System.Data.SqlServerCe.4.0 in the programs' and tests' app.config. Its EF4 provider services are
// System.Data.SQLite.Linq's (SqlCeProviderServices).
using System.Data.Common;
using System.IO;
using System.Reflection;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeProviderFactory : DbProviderFactory, IServiceProvider
    {
        public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();

        /// <summary>
        /// Mono's System.Data.Entity lacks its embedded CSDL/SSDL/MSL schema files; the
        /// EntityFramework package's EntityFramework.dll beside this assembly holds them under the
        /// same names, so a resource System.Data.Entity misses is taken from there.
        /// </summary>
        static SqlCeProviderFactory()
        {
            var folder = Path.GetDirectoryName(typeof(SqlCeProviderFactory).Assembly.Location);
            var entityFramework = Path.Combine(folder, "EntityFramework.dll");
            if (File.Exists(entityFramework))
            {
                var schemas = Assembly.LoadFrom(entityFramework);
                AppDomain.CurrentDomain.ResourceResolve += (sender, args) =>
                    schemas.GetManifestResourceInfo(args.Name) != null ? schemas : null;
            }
        }

        private SqlCeProviderFactory()
        {
        }

        public override DbConnection CreateConnection()
        {
            return new SqlCeConnection();
        }

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(DbProviderServices) ? SqlCeProviderServices.Instance : null;
        }
    }
}
