/*
 * Sends one ExternalMessage as a UTF-8 email through the configured SMTP host and port. It uses
 * the configured credentials and SSL setting, and the configured Sender replaces whatever sender
 * the message carried.
 */
using System.Linq;
using System.Text;
using System.Net.Mail;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.IOC
{
    public class MailSender : IMailSender
    {
        public string Sender { get; set; }

        public string Host { get; set; }

        public int Port { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool EnableSsl { get; set; }

        public void Send(ExternalMessage message)
        {
            // This writes to the caller's message object, so after the call its Sender is always
            // the configured address.
            message.Sender = Sender;
            // MailAddress throws if the receiver or sender address is malformed, and in that case
            // nothing is sent.
            MailAddress to = new MailAddress(message.Receiver, message.ReceiverName);
            MailAddress from = new MailAddress(message.Sender, message.SenderName);
            MailMessage email = new MailMessage(from, to);        
            email.Subject = message.Subject;
            email.SubjectEncoding = Encoding.UTF8;      
            email.Body = message.Content;
            email.BodyEncoding = Encoding.UTF8;        
            SmtpClient emailClient = new SmtpClient(Host, Port);
            emailClient.Credentials = new System.Net.NetworkCredential(UserName, Password);
            emailClient.EnableSsl = EnableSsl;
            // Sending is synchronous; SMTP failures surface to the caller as exceptions from this
            // call.
            emailClient.Send(email);
        }
    }
}
