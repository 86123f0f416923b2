/*
 * Implements IThread by blocking the calling thread for the given number of milliseconds.
 */
namespace VALMEBEX.Update.Common.Utilities
{
    using System.Threading;

    public class ThreadWrapper : IThread
    {
        public void Sleep(int millisecondsTimeout)
        {
            Thread.Sleep(millisecondsTimeout);
        }
    }
}
