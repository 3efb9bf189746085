/*
 * Three integer properties with no logic; each one stays at 0 until it is set.
 */
namespace QUASALIA.B3ClientService.Rpcs.RpcBO
{
    /// <summary>
    /// 计划排序数据分配模型
    /// </summary>
    public class DataConfirmList
    {
        public int Order { get; set; }
        public int PlanNumber { get; set; }
        public int HotFadeNumber { get; set; }
    }
}
