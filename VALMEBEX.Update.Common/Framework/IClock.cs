/*
 * Supplies Now and Today through an interface instead of DateTime's static members.
 */
using System;

namespace VALMEBEX.Update.Common.Framework
{
    public interface IClock
    {
        DateTime Now { get; }

        DateTime Today { get; }
    }
}
