/*
 * A sink that takes text one whole line at a time.
 */
namespace VALMEBEX.Update.Common.Framework.Logging
{
    public interface IConsoleLogger
    {
        void WriteLine(string message);
    }
}
