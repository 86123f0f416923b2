namespace VALMEBEX.Update.Repositories.Impl {
    using System.Data.EntityClient;
    using System.Data.Objects;
    using System.Data.Objects.DataClasses;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using System;
    
    
    public partial class FmUpdateDataContext : ObjectContext {
        private ObjectSet<ProgressLogEntity> _ProgressLog;
        
        private ObjectSet<ProgressLogItemEntity> _ProgressLogItems;
        
        private ObjectSet<SystemConfigurationEntity> _SystemConfiguration;
        
        private ObjectSet<FmClientFolderEntity> _FmClientFolders;
        
        private ObjectSet<UpdaterStatisticsEntity> _UpdaterStatistics;
        
        private ObjectSet<Extensions> _Extensions;
        
        public FmUpdateDataContext() : 
                base("name=FmUpdateDataContext", "FmUpdateDataContext") {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
        
        public FmUpdateDataContext(string connectionString) : 
                base(connectionString, "FmUpdateDataContext") {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
        
        public FmUpdateDataContext(EntityConnection connection) : 
                base(connection, "FmUpdateDataContext") {
            this.ContextOptions.LazyLoadingEnabled = true;
        }
        
        public ObjectSet<ProgressLogEntity> ProgressLog {
            get {
                if ((this._ProgressLog == null)) {
                    this._ProgressLog = base.CreateObjectSet<ProgressLogEntity>("ProgressLog");
                }
                return this._ProgressLog;
            }
        }
        
        public ObjectSet<ProgressLogItemEntity> ProgressLogItems {
            get {
                if ((this._ProgressLogItems == null)) {
                    this._ProgressLogItems = base.CreateObjectSet<ProgressLogItemEntity>("ProgressLogItems");
                }
                return this._ProgressLogItems;
            }
        }
        
        public ObjectSet<SystemConfigurationEntity> SystemConfiguration {
            get {
                if ((this._SystemConfiguration == null)) {
                    this._SystemConfiguration = base.CreateObjectSet<SystemConfigurationEntity>("SystemConfiguration");
                }
                return this._SystemConfiguration;
            }
        }
        
        public ObjectSet<FmClientFolderEntity> FmClientFolders {
            get {
                if ((this._FmClientFolders == null)) {
                    this._FmClientFolders = base.CreateObjectSet<FmClientFolderEntity>("FmClientFolders");
                }
                return this._FmClientFolders;
            }
        }
        
        public ObjectSet<UpdaterStatisticsEntity> UpdaterStatistics {
            get {
                if ((this._UpdaterStatistics == null)) {
                    this._UpdaterStatistics = base.CreateObjectSet<UpdaterStatisticsEntity>("UpdaterStatistics");
                }
                return this._UpdaterStatistics;
            }
        }
        
        public ObjectSet<Extensions> Extensions {
            get {
                if ((this._Extensions == null)) {
                    this._Extensions = base.CreateObjectSet<Extensions>("Extensions");
                }
                return this._Extensions;
            }
        }
        
        public void AddToProgressLog(ProgressLogEntity progressLogEntity) {
            base.AddObject("ProgressLog", progressLogEntity);
        }
        
        public void AddToProgressLogItems(ProgressLogItemEntity progressLogItemEntity) {
            base.AddObject("ProgressLogItems", progressLogItemEntity);
        }
        
        public void AddToSystemConfiguration(SystemConfigurationEntity systemConfigurationEntity) {
            base.AddObject("SystemConfiguration", systemConfigurationEntity);
        }
        
        public void AddToFmClientFolders(FmClientFolderEntity fmClientFolderEntity) {
            base.AddObject("FmClientFolders", fmClientFolderEntity);
        }
        
        public void AddToUpdaterStatistics(UpdaterStatisticsEntity updaterStatisticsEntity) {
            base.AddObject("UpdaterStatistics", updaterStatisticsEntity);
        }
        
        public void AddToExtensions(Extensions extensions) {
            base.AddObject("Extensions", extensions);
        }
    }
    
    [EdmEntityTypeAttribute(NamespaceName="DatabaseModel", Name="Extensions")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Extensions : EntityObject {
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public System.Guid Id {
            get {
                return this._Id;
            }
            set {
                if ((this._Id != value)) {
                    this.OnIdChanging(value);
                    this.ReportPropertyChanging("Id");
                    this._Id = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Id");
                    this.OnIdChanged();
                }
            }
        }
        private System.Guid _Id;
        partial void OnIdChanging(System.Guid value);
        partial void OnIdChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string Name {
            get {
                return this._Name;
            }
            set {
                this.OnNameChanging(value);
                this.ReportPropertyChanging("Name");
                this._Name = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Name");
                this.OnNameChanged();
            }
        }
        private string _Name;
        partial void OnNameChanging(string value);
        partial void OnNameChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<System.DateTime> LastSuccessfulRunTime {
            get {
                return this._LastSuccessfulRunTime;
            }
            set {
                this.OnLastSuccessfulRunTimeChanging(value);
                this.ReportPropertyChanging("LastSuccessfulRunTime");
                this._LastSuccessfulRunTime = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("LastSuccessfulRunTime");
                this.OnLastSuccessfulRunTimeChanged();
            }
        }
        private Nullable<System.DateTime> _LastSuccessfulRunTime;
        partial void OnLastSuccessfulRunTimeChanging(Nullable<System.DateTime> value);
        partial void OnLastSuccessfulRunTimeChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string Path {
            get {
                return this._Path;
            }
            set {
                this.OnPathChanging(value);
                this.ReportPropertyChanging("Path");
                this._Path = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Path");
                this.OnPathChanged();
            }
        }
        private string _Path;
        partial void OnPathChanging(string value);
        partial void OnPathChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public System.DateTime AddedTime {
            get {
                return this._AddedTime;
            }
            set {
                this.OnAddedTimeChanging(value);
                this.ReportPropertyChanging("AddedTime");
                this._AddedTime = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("AddedTime");
                this.OnAddedTimeChanged();
            }
        }
        private System.DateTime _AddedTime;
        partial void OnAddedTimeChanging(System.DateTime value);
        partial void OnAddedTimeChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Version {
            get {
                return this._Version;
            }
            set {
                this.OnVersionChanging(value);
                this.ReportPropertyChanging("Version");
                this._Version = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Version");
                this.OnVersionChanged();
            }
        }
        private string _Version;
        partial void OnVersionChanging(string value);
        partial void OnVersionChanged();
        #region Factory Method
        
        /// <summary>
        /// Create a new Extensions object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="path">Initial value of the Path property.</param>
        /// <param name="addedTime">Initial value of the AddedTime property.</param>
        public static Extensions CreateExtensions(System.Guid id, string name, string path, System.DateTime addedTime) {
            Extensions extensions = new Extensions();
            extensions.Id = id;
            extensions.Name = name;
            extensions.Path = path;
            extensions.AddedTime = addedTime;
            return extensions;
        }
        #endregion
    }
    
    [EdmEntityTypeAttribute(NamespaceName="DatabaseModel", Name="FmClientFolderEntity")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class FmClientFolderEntity : EntityObject {
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public System.Guid Id {
            get {
                return this._Id;
            }
            set {
                if ((this._Id != value)) {
                    this.OnIdChanging(value);
                    this.ReportPropertyChanging("Id");
                    this._Id = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Id");
                    this.OnIdChanged();
                }
            }
        }
        private System.Guid _Id;
        partial void OnIdChanging(System.Guid value);
        partial void OnIdChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string FolderPath {
            get {
                return this._FolderPath;
            }
            set {
                this.OnFolderPathChanging(value);
                this.ReportPropertyChanging("FolderPath");
                this._FolderPath = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("FolderPath");
                this.OnFolderPathChanged();
            }
        }
        private string _FolderPath;
        partial void OnFolderPathChanging(string value);
        partial void OnFolderPathChanged();
        #region Factory Method
        
        /// <summary>
        /// Create a new FmClientFolderEntity object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        /// <param name="folderPath">Initial value of the FolderPath property.</param>
        public static FmClientFolderEntity CreateFmClientFolderEntity(System.Guid id, string folderPath) {
            FmClientFolderEntity fmClientFolderEntity = new FmClientFolderEntity();
            fmClientFolderEntity.Id = id;
            fmClientFolderEntity.FolderPath = folderPath;
            return fmClientFolderEntity;
        }
        #endregion
    }
    
    [EdmEntityTypeAttribute(NamespaceName="DatabaseModel", Name="ProgressLogEntity")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class ProgressLogEntity : EntityObject {
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public System.Guid Id {
            get {
                return this._Id;
            }
            set {
                if ((this._Id != value)) {
                    this.OnIdChanging(value);
                    this.ReportPropertyChanging("Id");
                    this._Id = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Id");
                    this.OnIdChanged();
                }
            }
        }
        private System.Guid _Id;
        partial void OnIdChanging(System.Guid value);
        partial void OnIdChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Version {
            get {
                return this._Version;
            }
            set {
                this.OnVersionChanging(value);
                this.ReportPropertyChanging("Version");
                this._Version = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Version");
                this.OnVersionChanged();
            }
        }
        private string _Version;
        partial void OnVersionChanging(string value);
        partial void OnVersionChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public System.DateTime Started {
            get {
                return this._Started;
            }
            set {
                this.OnStartedChanging(value);
                this.ReportPropertyChanging("Started");
                this._Started = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Started");
                this.OnStartedChanged();
            }
        }
        private System.DateTime _Started;
        partial void OnStartedChanging(System.DateTime value);
        partial void OnStartedChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public bool IsManualUpdate {
            get {
                return this._IsManualUpdate;
            }
            set {
                this.OnIsManualUpdateChanging(value);
                this.ReportPropertyChanging("IsManualUpdate");
                this._IsManualUpdate = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsManualUpdate");
                this.OnIsManualUpdateChanged();
            }
        }
        private bool _IsManualUpdate;
        partial void OnIsManualUpdateChanging(bool value);
        partial void OnIsManualUpdateChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> Success {
            get {
                return this._Success;
            }
            set {
                this.OnSuccessChanging(value);
                this.ReportPropertyChanging("Success");
                this._Success = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Success");
                this.OnSuccessChanged();
            }
        }
        private Nullable<bool> _Success;
        partial void OnSuccessChanging(Nullable<bool> value);
        partial void OnSuccessChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public int Action {
            get {
                return this._Action;
            }
            set {
                this.OnActionChanging(value);
                this.ReportPropertyChanging("Action");
                this._Action = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Action");
                this.OnActionChanged();
            }
        }
        private int _Action;
        partial void OnActionChanging(int value);
        partial void OnActionChanged();
        #region Navigation Properties
        
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("DatabaseModel", "FK_ProgressLogItems_ProgressLogId", "ProgressLogItems")]
        public EntityCollection<ProgressLogItemEntity> ProgressLogItems {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<ProgressLogItemEntity>("DatabaseModel.FK_ProgressLogItems_ProgressLogId", "ProgressLogItems");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<ProgressLogItemEntity>("DatabaseModel.FK_ProgressLogItems_ProgressLogId", "ProgressLogItems", value);
                }
            }
        }
        #endregion
        #region Factory Method
        
        /// <summary>
        /// Create a new ProgressLogEntity object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        /// <param name="started">Initial value of the Started property.</param>
        /// <param name="isManualUpdate">Initial value of the IsManualUpdate property.</param>
        /// <param name="action">Initial value of the Action property.</param>
        public static ProgressLogEntity CreateProgressLogEntity(System.Guid id, System.DateTime started, bool isManualUpdate, int action) {
            ProgressLogEntity progressLogEntity = new ProgressLogEntity();
            progressLogEntity.Id = id;
            progressLogEntity.Started = started;
            progressLogEntity.IsManualUpdate = isManualUpdate;
            progressLogEntity.Action = action;
            return progressLogEntity;
        }
        #endregion
    }
    
    [EdmEntityTypeAttribute(NamespaceName="DatabaseModel", Name="ProgressLogItemEntity")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class ProgressLogItemEntity : EntityObject {
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public System.Guid Id {
            get {
                return this._Id;
            }
            set {
                if ((this._Id != value)) {
                    this.OnIdChanging(value);
                    this.ReportPropertyChanging("Id");
                    this._Id = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Id");
                    this.OnIdChanged();
                }
            }
        }
        private System.Guid _Id;
        partial void OnIdChanging(System.Guid value);
        partial void OnIdChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public System.Guid ProgressLogId {
            get {
                return this._ProgressLogId;
            }
            set {
                this.OnProgressLogIdChanging(value);
                this.ReportPropertyChanging("ProgressLogId");
                this._ProgressLogId = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ProgressLogId");
                this.OnProgressLogIdChanged();
            }
        }
        private System.Guid _ProgressLogId;
        partial void OnProgressLogIdChanging(System.Guid value);
        partial void OnProgressLogIdChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string Text {
            get {
                return this._Text;
            }
            set {
                this.OnTextChanging(value);
                this.ReportPropertyChanging("Text");
                this._Text = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Text");
                this.OnTextChanged();
            }
        }
        private string _Text;
        partial void OnTextChanging(string value);
        partial void OnTextChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public System.DateTime Time {
            get {
                return this._Time;
            }
            set {
                this.OnTimeChanging(value);
                this.ReportPropertyChanging("Time");
                this._Time = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Time");
                this.OnTimeChanged();
            }
        }
        private System.DateTime _Time;
        partial void OnTimeChanging(System.DateTime value);
        partial void OnTimeChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public string Status {
            get {
                return this._Status;
            }
            set {
                this.OnStatusChanging(value);
                this.ReportPropertyChanging("Status");
                this._Status = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Status");
                this.OnStatusChanged();
            }
        }
        private string _Status;
        partial void OnStatusChanging(string value);
        partial void OnStatusChanged();
        #region Navigation Properties
        
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("DatabaseModel", "FK_ProgressLogItems_ProgressLogId", "ProgressLog")]
        public ProgressLogEntity ProgressLog {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<ProgressLogEntity>("DatabaseModel.FK_ProgressLogItems_ProgressLogId", "ProgressLog").Value;
            }
            set {
                ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<ProgressLogEntity>("DatabaseModel.FK_ProgressLogItems_ProgressLogId", "ProgressLog").Value = value;
            }
        }
        
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<ProgressLogEntity> ProgressLogReference {
            get {
                return ((IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<ProgressLogEntity>("DatabaseModel.FK_ProgressLogItems_ProgressLogId", "ProgressLog");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<ProgressLogEntity>("DatabaseModel.FK_ProgressLogItems_ProgressLogId", "ProgressLog", value);
                }
            }
        }
        #endregion
        #region Factory Method
        
        /// <summary>
        /// Create a new ProgressLogItemEntity object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        /// <param name="progressLogId">Initial value of the ProgressLogId property.</param>
        /// <param name="text">Initial value of the Text property.</param>
        /// <param name="time">Initial value of the Time property.</param>
        /// <param name="status">Initial value of the Status property.</param>
        public static ProgressLogItemEntity CreateProgressLogItemEntity(System.Guid id, System.Guid progressLogId, string text, System.DateTime time, string status) {
            ProgressLogItemEntity progressLogItemEntity = new ProgressLogItemEntity();
            progressLogItemEntity.Id = id;
            progressLogItemEntity.ProgressLogId = progressLogId;
            progressLogItemEntity.Text = text;
            progressLogItemEntity.Time = time;
            progressLogItemEntity.Status = status;
            return progressLogItemEntity;
        }
        #endregion
    }
    
    [EdmEntityTypeAttribute(NamespaceName="DatabaseModel", Name="SystemConfigurationEntity")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class SystemConfigurationEntity : EntityObject {
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public string Id {
            get {
                return this._Id;
            }
            set {
                if ((this._Id != value)) {
                    this.OnIdChanging(value);
                    this.ReportPropertyChanging("Id");
                    this._Id = StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("Id");
                    this.OnIdChanged();
                }
            }
        }
        private string _Id;
        partial void OnIdChanging(string value);
        partial void OnIdChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Value {
            get {
                return this._Value;
            }
            set {
                this.OnValueChanging(value);
                this.ReportPropertyChanging("Value");
                this._Value = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Value");
                this.OnValueChanged();
            }
        }
        private string _Value;
        partial void OnValueChanging(string value);
        partial void OnValueChanged();
        #region Factory Method
        
        /// <summary>
        /// Create a new SystemConfigurationEntity object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        public static SystemConfigurationEntity CreateSystemConfigurationEntity(string id) {
            SystemConfigurationEntity systemConfigurationEntity = new SystemConfigurationEntity();
            systemConfigurationEntity.Id = id;
            return systemConfigurationEntity;
        }
        #endregion
    }
    
    [EdmEntityTypeAttribute(NamespaceName="DatabaseModel", Name="UpdaterStatisticsEntity")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class UpdaterStatisticsEntity : EntityObject {
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public string Id {
            get {
                return this._Id;
            }
            set {
                if ((this._Id != value)) {
                    this.OnIdChanging(value);
                    this.ReportPropertyChanging("Id");
                    this._Id = StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("Id");
                    this.OnIdChanged();
                }
            }
        }
        private string _Id;
        partial void OnIdChanging(string value);
        partial void OnIdChanged();
        
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Value {
            get {
                return this._Value;
            }
            set {
                this.OnValueChanging(value);
                this.ReportPropertyChanging("Value");
                this._Value = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Value");
                this.OnValueChanged();
            }
        }
        private string _Value;
        partial void OnValueChanging(string value);
        partial void OnValueChanged();
        #region Factory Method
        
        /// <summary>
        /// Create a new UpdaterStatisticsEntity object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        public static UpdaterStatisticsEntity CreateUpdaterStatisticsEntity(string id) {
            UpdaterStatisticsEntity updaterStatisticsEntity = new UpdaterStatisticsEntity();
            updaterStatisticsEntity.Id = id;
            return updaterStatisticsEntity;
        }
        #endregion
    }
}
