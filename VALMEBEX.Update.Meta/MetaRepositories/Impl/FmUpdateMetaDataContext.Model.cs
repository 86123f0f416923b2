using System.Data.Objects.DataClasses;

// The model of FmUpdateMetaDataContext (FmUpdateMetaDataContext.csdl/.ssdl/.msl, embedded) for
// MetaUpdaterConfigurationEntity.
[assembly: EdmSchema]
