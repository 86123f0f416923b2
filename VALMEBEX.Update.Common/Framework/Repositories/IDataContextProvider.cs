using System.Data.Common;
using System.Data.Objects;

namespace VALMEBEX.Update.Common.Framework.Repositories
{
    /// <summary>
    /// Gives access to one local database: an Entity Framework context, or a plain open connection
    /// for raw SQL. Either creates the database first when its file is missing.
    /// </summary>
    public interface IDataContextProvider<T> where T : ObjectContext
    {
        /// <summary>
        /// A new context each call; the caller disposes it.
        /// </summary>
        T GetNewDataContext();

        /// <summary>
        /// An open connection (a SqlCeConnection); the caller disposes it.
        /// </summary>
        DbConnection GetDatabaseConnection();
    }
}
