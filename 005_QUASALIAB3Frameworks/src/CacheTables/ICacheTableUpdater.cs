/*
 * Runs an update driven by the single CacheTablePlan passed in.
 */
namespace QUASALIA.B3Frameworks.CacheTables
{
    public interface ICacheTableUpdater
    {
        void Update(CacheTablePlan plan);
    }
}
