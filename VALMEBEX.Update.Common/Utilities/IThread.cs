/*
 * Declares a sleep call; ThreadWrapper forwards it to Thread.Sleep.
 */
namespace VALMEBEX.Update.Common.Utilities
{
    public interface IThread
    {
        void Sleep(int millisecondsTimeout);
    }
}
