/*
 * Exposes a single Run call whose manual flag defaults to false when omitted.
 */
namespace VALMEBEX.Update.Extensions
{
    public interface IRunFmExtensions
    {
        void Run(bool manual = false);
    }
}
