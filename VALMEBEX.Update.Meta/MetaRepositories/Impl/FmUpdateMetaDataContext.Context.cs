/*
 * Entity Framework object context for the Meta updater database, exposing one entity set,
 * MetaUpdaterConfiguration. Every constructor names the same default container and turns lazy
 * loading on. They differ only in where the connection comes from: a named connection string from
 * the application config, a given connection string, or an EntityConnection. Entities added
 * through the set or through AddToMetaUpdaterConfiguration are written only when SaveChanges is
 * called.
 */
namespace VALMEBEX.Update.Meta.MetaRepositories.Impl
{
    using System.Data.Objects;
    using System.Data.EntityClient;
    
    public class FmUpdateMetaDataContext : ObjectContext
    {
        #region Constructors
    
        public FmUpdateMetaDataContext()
            : base("name=FmUpdateMetaDataContext", "FmUpdateMetaDataContext")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
    
        public FmUpdateMetaDataContext(string connectionString)
            : base(connectionString, "FmUpdateMetaDataContext")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
    
        public FmUpdateMetaDataContext(EntityConnection connection)
            : base(connection, "FmUpdateMetaDataContext")
        {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
        #endregion
        #region ObjectSet Properties
    
        public ObjectSet<MetaUpdaterConfigurationEntity> MetaUpdaterConfiguration
        {
            get {
                // The set is created on first access and cached, so later reads return the same
                // set tracked by this context.
                if ((_MetaUpdaterConfiguration == null))
                {
                    _MetaUpdaterConfiguration = base.CreateObjectSet<MetaUpdaterConfigurationEntity>("MetaUpdaterConfiguration");
                }
                return _MetaUpdaterConfiguration;
            }
        }
        private ObjectSet<MetaUpdaterConfigurationEntity> _MetaUpdaterConfiguration;

        #endregion
        #region AddTo Methods
    
        /// <summary>
        /// Deprecated Method for adding a new object to the MetaUpdaterConfiguration EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToMetaUpdaterConfiguration(MetaUpdaterConfigurationEntity metaUpdaterConfigurationEntity)
        {
            base.AddObject("MetaUpdaterConfiguration", metaUpdaterConfigurationEntity);
        }

        #endregion
    }
}
