/*
 * Entity Framework entity for one row of Meta updater configuration: a string key Id paired with a
 * nullable string Value. Each setter reports the change to the context's change tracker before and
 * after storing the value, and calls partial hooks around it. The factory sets only Id and leaves
 * Value null.
 */
namespace VALMEBEX.Update.Meta.MetaRepositories.Impl
{
    using System;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    
    [EdmEntityTypeAttribute(NamespaceName="MetaDatabaseModel", Name="MetaUpdaterConfigurationEntity")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class MetaUpdaterConfigurationEntity : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new MetaUpdaterConfigurationEntity object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        public static MetaUpdaterConfigurationEntity CreateMetaUpdaterConfigurationEntity(string id)
        {
            MetaUpdaterConfigurationEntity metaUpdaterConfigurationEntity = new MetaUpdaterConfigurationEntity();
            metaUpdaterConfigurationEntity.Id = id;
            return metaUpdaterConfigurationEntity;
        }

        #endregion
        #region Primitive Properties
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public string Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // Assigning the current Id again does nothing, so no change is reported; Value has
                // no such check and reports every assignment.
                if (_Id != value)
                {
                    OnIdChanging(value);
                    ReportPropertyChanging("Id");
                    // The false flag marks Id as non-nullable, so a null Id is rejected here with
                    // an exception rather than stored.
                    _Id = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Id");
                    OnIdChanged();
                }
            }
        }
        private string _Id;
        partial void OnIdChanging(string value);
        partial void OnIdChanged();
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                OnValueChanging(value);
                ReportPropertyChanging("Value");
                // True allows null, matching IsNullable=true on the attribute, so a setting can be
                // stored with no value.
                _Value = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Value");
                OnValueChanged();
            }
        }
        private string _Value;
        partial void OnValueChanging(string value);
        partial void OnValueChanged();

        #endregion
    }
}
