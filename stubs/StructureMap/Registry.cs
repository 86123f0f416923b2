// Stand-in for StructureMap 2.6's StructureMap.Configuration.DSL.Registry, which moved to
// StructureMap.Registry in 4.7.1: the registries keep their 2.6 using and base class.
namespace StructureMap.Configuration.DSL
{
    public class Registry : StructureMap.Registry
    {
    }
}
