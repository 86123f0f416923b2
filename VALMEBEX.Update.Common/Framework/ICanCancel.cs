/*
 * Exposes whether Cancel is allowed right now, with an event raised when that changes.
 */
using System;

namespace VALMEBEX.Update.Common.Framework
{
    public interface ICanCancel
    {
        bool CanCancel { get; }

        void Cancel();

        event EventHandler OnCanCancelChange;
    }
}
