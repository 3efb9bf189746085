/*
 * Names the "子系统" data source, matching the key the subsystem choice box registers under.
 */
namespace QUASALIA.B3System
{
    public class B3SystemConsts
    {
        public class DataSources
        {
            public const string 子系统 = "子系统";
        }
    }
}
