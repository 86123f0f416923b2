/*
 * Get returns a single T, and GetAll returns an enumerable of T.
 */
using System.Collections.Generic;

namespace VALMEBEX.Update.Common.Framework
{
    public interface IServiceLocator
    {
        T Get<T>();

        IEnumerable<T> GetAll<T>();
    }
}
