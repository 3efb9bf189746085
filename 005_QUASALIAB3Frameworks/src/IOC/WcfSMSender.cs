/*
 * Sends an SMS through the WCF SMS service at Url, signing in with Username and Password; the
 * ExternalMessage overload forwards only Receiver and Content.
 */
using System;
using QUASALIA.B3Frameworks.BO;
using Quasalia.Services.Clients;

namespace QUASALIA.B3Frameworks.IOC
{
    public class WcfSMSender : ISMSender
    {
        public WcfSMSender()
        {
        }

        public WcfSMSender(string url)
        {
            this.Url = url;
        }

        public void Send(string receiver, string content)
        {
            using (var client = SmsServiceClient.CreateClient(Url))
            {
                // Each send opens its own client and allows the call up to one hour before timing
                // out.
                client.InnerChannel.OperationTimeout = new TimeSpan(1, 0, 0);
                client.Send(Username, Password, receiver, content);
            }
        }

        public string Url { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }


        public void Send(ExternalMessage message)
        {
            Send(message.Receiver, message.Content);
        }
    }
}
