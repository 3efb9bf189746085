/*
 * Sends one ExternalMessage as a push message through the implementing class.
 */
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.IOC
{
    public interface IPushMessageSender
    {
        void Send(ExternalMessage message);
    }
}
