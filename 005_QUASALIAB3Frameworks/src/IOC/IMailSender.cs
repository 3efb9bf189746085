/*
 * Sends one ExternalMessage by mail, with the transport left to the implementation.
 */
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.IOC
{
    public interface IMailSender
    {
        void Send(ExternalMessage message);
    }
}
