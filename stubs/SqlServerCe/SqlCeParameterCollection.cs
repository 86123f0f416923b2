// Stand-in for SQL Server Compact 4.0's SqlCeParameterCollection (stubs/SqlServerCe): a plain list.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Only these typed Add overloads are added to DbParameterCollection's own; SQL Server
    /// Compact's collection has more, AddWithValue among them.
    /// </summary>
    public sealed class SqlCeParameterCollection : DbParameterCollection
    {
        private readonly List<SqlCeParameter> items = new List<SqlCeParameter>();

        public SqlCeParameter Add(string parameterName, SqlDbType dbType)
        {
            return Add(new SqlCeParameter(parameterName, dbType));
        }

        public SqlCeParameter Add(string parameterName, SqlDbType dbType, int size)
        {
            return Add(new SqlCeParameter(parameterName, dbType, size));
        }

        public SqlCeParameter Add(SqlCeParameter parameter)
        {
            items.Add(parameter);
            return parameter;
        }

        public override int Add(object value)
        {
            items.Add((SqlCeParameter)value);
            return items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (var value in values)
            {
                Add(value);
            }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override object SyncRoot
        {
            get { return ((ICollection)items).SyncRoot; }
        }

        public override void Clear()
        {
            items.Clear();
        }

        public override bool Contains(object value)
        {
            return items.Contains(value as SqlCeParameter);
        }

        public override bool Contains(string value)
        {
            return IndexOf(value) >= 0;
        }

        public override void CopyTo(Array array, int index)
        {
            ((ICollection)items).CopyTo(array, index);
        }

        public override IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public override int IndexOf(object value)
        {
            return items.IndexOf(value as SqlCeParameter);
        }

        public override int IndexOf(string parameterName)
        {
            return items.FindIndex(x => x.ParameterName == parameterName);
        }

        public override void Insert(int index, object value)
        {
            items.Insert(index, (SqlCeParameter)value);
        }

        public override void Remove(object value)
        {
            items.Remove(value as SqlCeParameter);
        }

        public override void RemoveAt(int index)
        {
            items.RemoveAt(index);
        }

        public override void RemoveAt(string parameterName)
        {
            items.RemoveAt(IndexOf(parameterName));
        }

        protected override DbParameter GetParameter(int index)
        {
            return items[index];
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            return items.FirstOrDefault(x => x.ParameterName == parameterName);
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            items[index] = (SqlCeParameter)value;
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            items[IndexOf(parameterName)] = (SqlCeParameter)value;
        }
    }
}
