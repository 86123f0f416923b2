using System;

namespace VALMEBEX.Update.Common.DataObjects
{
    /// <summary>
    /// An extension as registered in the database after a successful run.
    /// </summary>
    public interface IExtensionInfo
    {
        Guid Id { get; }
        string Name { get; }
        string Path { get; }
        DateTime AddedTime { get; }
    }
}
