/*
 * Lets callers check whether shrinking the database is allowed, then shrink it.
 */
namespace VALMEBEX.Update.UI
{
    public interface IDatabaseDiskSpaceHandler
    {
        bool MayTryToReduceDatabaseSize();
        void ReduceDatabaseSize();
    }
}
