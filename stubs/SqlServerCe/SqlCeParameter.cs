// Stand-in for SQL Server Compact 4.0's SqlCeParameter (stubs/SqlServerCe): holds the value until
// SqlCeCommand hands it to SQLite.
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeParameter : DbParameter
    {
        public SqlCeParameter()
        {
            ResetDbType();
            Direction = ParameterDirection.Input;
        }

        public SqlCeParameter(string parameterName, SqlDbType dbType) : this()
        {
            ParameterName = parameterName;
            SqlDbType = dbType;
        }

        public SqlCeParameter(string parameterName, SqlDbType dbType, int size) : this(parameterName, dbType)
        {
            Size = size;
        }

        /// <summary>
        /// Unlike SQL Server Compact's, this SqlDbType can't be read back, and only Int, Bit and
        /// DateTime map to their own DbType; every other value, UniqueIdentifier included, becomes
        /// String.
        /// </summary>
        public SqlDbType SqlDbType
        {
            set
            {
                switch (value)
                {
                    case SqlDbType.Int: DbType = DbType.Int32; break;
                    case SqlDbType.Bit: DbType = DbType.Boolean; break;
                    case SqlDbType.DateTime: DbType = DbType.DateTime; break;
                    default: DbType = DbType.String; break;
                }
            }
        }

        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; }
        public override object Value { get; set; }

        public override void ResetDbType()
        {
            DbType = DbType.String;
        }

        internal SqlCeParameter Clone()
        {
            return (SqlCeParameter)MemberwiseClone();
        }
    }
}
