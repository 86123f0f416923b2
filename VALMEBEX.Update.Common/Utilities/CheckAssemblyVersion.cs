/*
 * Reads an assembly file's version from its metadata through AssemblyName.GetAssemblyName, without
 * loading the assembly for execution.
 */
namespace VALMEBEX.Update.Common.Utilities
{
    using System;
    using System.Reflection;

    public class CheckAssemblyVersion : ICheckAssemblyVersion
    {
        public Version GetAssemblyVersion(string assemblyPath)
        {
            return AssemblyName.GetAssemblyName(assemblyPath).Version;
        }
    }
}
