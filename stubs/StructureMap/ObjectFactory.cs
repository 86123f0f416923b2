// Stand-in for StructureMap 2.6's static ObjectFactory, which StructureMap 4.7.1 no longer has:
// the members the code calls, over one 4.7.1 Container shared by the whole process.
using System;

namespace StructureMap
{
    public static class ObjectFactory
    {
        private static readonly object sync = new object();
        private static Container container = new Container();

        public static IContainer Container
        {
            get { return container; }
        }

        /// <summary>Replaces the whole container with one built from the given configuration.</summary>
        public static void Initialize(Action<ConfigurationExpression> action)
        {
            lock (sync)
            {
                container = new Container(action);
            }
        }

        /// <summary>Adds to the existing container; later registrations become the defaults.</summary>
        public static void Configure(Action<ConfigurationExpression> action)
        {
            lock (sync)
            {
                container.Configure(action);
            }
        }

        public static T GetInstance<T>()
        {
            return container.GetInstance<T>();
        }

        public static object GetInstance(Type pluginType)
        {
            return container.GetInstance(pluginType);
        }

        public static T TryGetInstance<T>()
        {
            return container.TryGetInstance<T>();
        }
    }
}
