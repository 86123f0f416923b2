/*
 * A settable form of IExtensionInfo, whose interface exposes only getters. It checks nothing it is
 * given.
 */
using System;

namespace VALMEBEX.Update.Common.DataObjects
{
    public class ExtensionInfo : IExtensionInfo
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public DateTime AddedTime { get; set; }
    }
}
