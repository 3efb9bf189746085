/*
 * Sends one ExternalMessage, leaving the sending channel to the implementing class.
 */
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.IOC
{
    public interface ISMSender
    {
        void Send(ExternalMessage message);
    }
}
