using System.Data.Metadata.Edm;
using System.Data.Objects.DataClasses;
using VALMEBEX.Update.Repositories.Impl;

// The model of FmUpdateDataContext (FmUpdateDataContext.csdl/.ssdl/.msl, embedded) for the entity
// classes of FmUpdateDataContext.Designer.cs.
[assembly: EdmSchema]
[assembly: EdmRelationship("DatabaseModel", "FK_ProgressLogItems_ProgressLogId", "ProgressLog", RelationshipMultiplicity.One, typeof(ProgressLogEntity), "ProgressLogItems", RelationshipMultiplicity.Many, typeof(ProgressLogItemEntity), true)]
