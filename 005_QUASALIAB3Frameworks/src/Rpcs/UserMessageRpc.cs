/*
 * Remote calls returning message counters for the current user, both marked with RpcMeta
 * NotUserOperation.
 */
using QUASALIA.B3Frameworks.BL;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.Ert;
using Forks.EnterpriseServices.JsonRpc;
namespace QUASALIA.B3Frameworks.Rpcs
{
    /// <summary>
    /// 用户消息远程调用
    /// </summary>
    [Rpc]
    public static class UserMessageRpc
    {
        /// <summary>
        /// 获取未读消息数
        /// </summary>
        [Rpc]
        [RpcMeta("NotUserOperation", true)]
        public static int GetUnReadMessageCount()
        {
            // Delegates to the shared UserMessageBL instance.
            return UserMessageBL.Instance.GetUnReadMessageCount();
        }

        /// <summary>
        /// 获取预警消息个数
        /// </summary>
        [Rpc]
        [RpcMeta("NotUserOperation", true)]
        public static int GetWarningMessageCount()
        {
            // The warning count is looked up by the name of the user in the current BLContext.
            return Quasalia.MainSystem.Messages.WarningMessage.GetMessageCount(BLContext.User.Name);
        }
    }
}
