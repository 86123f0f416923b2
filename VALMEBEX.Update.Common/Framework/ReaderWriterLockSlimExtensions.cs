/*
 * Offers upgradeable-read and write locking only. Each call enters the lock before it returns, so
 * it blocks until the lock can be taken.
 */
using System;
using System.Threading;

namespace VALMEBEX.Update.Common.Framework
{
    /// <summary>
    /// Takes a lock for a using block: the returned object releases it when disposed.
    /// </summary>
    public static class ReaderWriterLockSlimExtensions
    {
        public static IDisposable UpgradeableRead(this ReaderWriterLockSlim rwl)
        {
            rwl.EnterUpgradeableReadLock();
            // ReaderWriterLockSlim ties a held lock to the thread that entered it, so dispose the
            // returned object on that same thread.
            return new Releaser(rwl.ExitUpgradeableReadLock);
        }

        public static IDisposable Write(this ReaderWriterLockSlim rwl)
        {
            rwl.EnterWriteLock();
            return new Releaser(rwl.ExitWriteLock);
        }

        /// <summary>
        /// The action is cleared after its first call, so disposing twice releases the lock only
        /// once; a second Exit call on the lock would throw.
        /// </summary>
        private sealed class Releaser : IDisposable
        {
            private Action release;

            public Releaser(Action release)
            {
                this.release = release;
            }

            public void Dispose()
            {
                if (release != null)
                {
                    release();
                    release = null;
                }
            }
        }
    }
}
