using System.Collections.Generic;
using StructureMap;

namespace VALMEBEX.Update.Common.Framework
{
    /// <summary>
    /// Resolves from the one static container, so registrations added later are seen too.
    /// </summary>
    public class StructureMapServiceLocator : IServiceLocator
    {
        public T Get<T>()
        {
            return ObjectFactory.GetInstance<T>();
        }

        public IEnumerable<T> GetAll<T>()
        {
            return ObjectFactory.Container.GetAllInstances<T>();
        }
    }
}
