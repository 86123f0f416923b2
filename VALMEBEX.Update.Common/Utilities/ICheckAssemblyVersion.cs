/*
 * Declares one call that returns the version of the assembly at a given path.
 */
namespace VALMEBEX.Update.Common.Utilities
{
    using System;

    public interface ICheckAssemblyVersion
    {
        Version GetAssemblyVersion(string assemblyPath);
    }
}
