/*
 * Gives the FmUpdateDataContext provider base the location of its database file and the names of
 * its schema and seed scripts. It passes the SQL script runner on to the base constructor.
 */
using VALMEBEX.Update.Common;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Framework.Repositories;
using VALMEBEX.Update.Common.Framework.Repositories.Impl;
using VALMEBEX.Update.Common.Utilities;

namespace VALMEBEX.Update.Repositories.Impl
{
	internal class DataContextProvider : DataContextProviderBase<FmUpdateDataContext>, IDataContextProvider
	{
		private readonly IPath path;

		protected override string DatabaseFile
		{
			// Rebuilt on each read by combining FileLocations.FmUpdateFolder with the fixed name
			// Database.sdf.
			get { return path.Combine(FileLocations.FmUpdateFolder, "Database.sdf"); }
		}

		protected override string SchemaScript
		{
			get { return "CreateSchema.sql"; }
		}

		protected override string SeedScript
		{
			get { return "SeedDatabase.sql"; }
		}

		public DataContextProvider(IRunSqlScripts sqlScriptRunner, IPath path)
			: base(sqlScriptRunner)
		{
			this.path = path;
		}
	}
}
