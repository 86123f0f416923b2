/*
 * Three outcome levels, with underlying values Ok 0, Warning 1 and Error 2.
 */
namespace VALMEBEX.Update.Prerequisites
{
    public enum CheckResult
    {
        Ok,
        Warning,
        Error
    }
}
