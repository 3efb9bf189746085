/*
 * Delivers a message to its Receiver through a new WeChatClient.
 */
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.IOC
{
    internal class WechatSender
    {
        public void Send(ExternalMessage message)
        {
            var client = new Clients.WeChatClient();
            // A non-empty BusinessNo sends a follow message tied to that number; otherwise a plain
            // message is sent.
            if (string.IsNullOrEmpty(message.BusinessNo))
            {
                client.Send(message.Receiver, message.Content);
            }
            else
            {
                client.SendFollowMessage(message.Receiver, message.Content,message.BusinessNo);
            }
        }
    }
}
