/*
 * Passes the message to a new WeChatClient as an approval request.
 */
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.IOC
{
    internal class WechatApproveSender
    {
        public void Send(ExternalMessage message)
        {
            var client = new Clients.WeChatClient();
            client.RequestApprove(message);
        }
    }
}
