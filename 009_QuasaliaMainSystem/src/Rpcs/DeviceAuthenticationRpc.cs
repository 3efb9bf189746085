/*
 * JSON-RPC endpoints for device access. An anonymous caller submits a request, then later calls
 * GetTicket with its ID to exchange an approved request for a ticket.
 */
using System;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.JsonRpc;
using Quasalia.MainSystem.BL;
using Quasalia.MainSystem.BO;
using FendaVan.WebPluginFramework;

namespace Quasalia.MainSystem.Rpcs
{
    [Rpc]
    public static class DeviceAuthenticationRpc
    {
        /// <summary>
        /// Created once, when the class is first used, and shared by every GetTicket call.
        /// </summary>
        private static IDeviceAuthenticationBL bl = BIFactory.Create<IDeviceAuthenticationBL>();

        [Rpc(RpcFlags.Anonymity)]
        public static void RequestAccess(DeviceAccessRequest request)
        {
            DeviceAuthenticationBL.Instance.AcceptRequest(request);
        }

        [Rpc(RpcFlags.Anonymity)]
        public static string GetTicket(string requestID)
        {
            // Checks run in this order, each throwing its own message: the request must still
            // exist, the caller's IP must equal the IP recorded on it, and it must be marked
            // Checked before Checkin issues the ticket.
            DeviceAccessRequest request = bl.GetRequest(requestID);
            if (request == null)
            {
                throw new Exception("用户授权已经取得或申请被删除");
            }
            if (request.ClientIP != BLContext.ClientIP)
            {
                throw new Exception("当前操作的IP地址与申请的IP地址不相同");
            }
            if (!request.Checked)
            {
                throw new Exception("你的申请还没有被批准");
            }
            return bl.Checkin(request);
        }
    }
}
