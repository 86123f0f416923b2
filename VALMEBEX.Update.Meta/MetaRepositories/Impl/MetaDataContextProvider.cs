namespace VALMEBEX.Update.Meta.MetaRepositories.Impl
{
    using Common;
    using Common.Framework;
    using Common.Framework.Repositories.Impl;
    using Common.Utilities;

    /// <summary>
    /// The meta updater's database is Database.sdf in the meta updater's folder, kept there when a
    /// newer meta updater is copied in.
    /// </summary>
    public class MetaDataContextProvider : DataContextProviderBase<FmUpdateMetaDataContext>
    {
        private readonly IPath path;

        protected override string DatabaseFile
        {
            get { return path.Combine(FileLocations.FmUpdateMetaFolder, FileLocations.DatabaseFileName); }
        }

        protected override string SchemaScript
        {
            get { return "CreateSchema.sql"; }
        }

        protected override string SeedScript
        {
            get { return "SeedDatabase.sql"; }
        }

        public MetaDataContextProvider(IRunSqlScripts sqlScriptRunner, IPath path)
            : base(sqlScriptRunner)
        {
            this.path = path;
        }
    }
}
