// Stand-in for SQL Server Compact 4.0's SqlCeCommand (stubs/SqlServerCe): each execution runs as a
// System.Data.SQLite command on the connection's SQLite connection.
using System.Data.Common;
using System.Data.SQLite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeCommand : DbCommand, ICloneable
    {
        private readonly SqlCeParameterCollection parameters = new SqlCeParameterCollection();

        public SqlCeCommand()
        {
            CommandType = CommandType.Text;
        }

        public SqlCeCommand(string commandText) : this()
        {
            CommandText = commandText;
        }

        public SqlCeCommand(string commandText, SqlCeConnection connection) : this(commandText)
        {
            Connection = connection;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new SqlCeConnection Connection { get; set; }
        public new SqlCeTransaction Transaction { get; set; }

        public new SqlCeParameterCollection Parameters
        {
            get { return parameters; }
        }

        protected override DbConnection DbConnection
        {
            get { return Connection; }
            set { Connection = (SqlCeConnection)value; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return Transaction; }
            set { Transaction = (SqlCeTransaction)value; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return parameters; }
        }

        protected override DbParameter CreateDbParameter()
        {
            return new SqlCeParameter();
        }

        private SQLiteCommand CreateSQLiteCommand()
        {
            // A command with no connection fails here with a NullReferenceException, where SQL
            // Server Compact throws InvalidOperationException.
            var command = new SQLiteCommand(CommandText, Connection.Inner, Transaction == null ? null : Transaction.Inner);
            foreach (SqlCeParameter parameter in parameters)
            {
                // SQLite's EF4 provider passes Guid query values as text; stored Guids are blobs.
                command.Parameters.Add(new SQLiteParameter(parameter.ParameterName, parameter.Value is Guid ? DbType.Guid : parameter.DbType)
                {
                    Direction = parameter.Direction,
                    Size = parameter.Size,
                    Value = parameter.Value ?? DBNull.Value
                });
            }
            return command;
        }

        public override int ExecuteNonQuery()
        {
            using (var command = CreateSQLiteCommand())
            {
                return command.ExecuteNonQuery();
            }
        }

        public override object ExecuteScalar()
        {
            using (var command = CreateSQLiteCommand())
            {
                return command.ExecuteScalar();
            }
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // The SQLite command is disposed with its reader.
            using (var command = CreateSQLiteCommand())
            {
                return Connection.Track(command.ExecuteReader(behavior));
            }
        }

        /// <summary>
        /// Prepare does nothing in this stub, whereas SQL Server Compact prepares the command on
        /// the data source.
        /// </summary>
        public override void Prepare()
        {
        }

        public override void Cancel()
        {
        }

        public object Clone()
        {
            var clone = new SqlCeCommand(CommandText, Connection)
            {
                CommandTimeout = CommandTimeout,
                CommandType = CommandType,
                Transaction = Transaction
            };
            foreach (SqlCeParameter parameter in parameters)
            {
                clone.Parameters.Add(parameter.Clone());
            }
            return clone;
        }
    }
}
