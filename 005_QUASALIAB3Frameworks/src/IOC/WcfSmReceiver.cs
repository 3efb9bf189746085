/*
 * Fetches received SMS messages from the WCF service at Url and removes them there on request.
 * Receive maps each service message to an ExternalMessage, carrying the service Key in ForeignID,
 * and Clear sends that same key back with the credentials. Each call opens and disposes its own
 * client with a one-hour operation timeout.
 */
using System;
using System.Collections.Generic;
using QUASALIA.B3Frameworks.BO;
using Quasalia.Services.Clients;

namespace QUASALIA.B3Frameworks.IOC
{
    public class WcfSmReceiver:ISMReceiver
    {
        public IList<ExternalMessage> Receive()
        {
            using (var client = SmsServiceClient.CreateClient(Url))
            {
                client.InnerChannel.OperationTimeout = new TimeSpan(1, 0, 0);
                var messages = client.Receive(Username, Password);
                List<ExternalMessage> list = new List<ExternalMessage>();
                foreach (Quasalia.Services.Clients.ReceivedSmsMessage message in messages)
                {
                    // Only Sender, Content and Key are copied; other ExternalMessage fields keep
                    // their defaults.
                    ExternalMessage smsMessage = new ExternalMessage()
                    {
                        Sender = message.Sender,
                        Content = message.Content,
                        ForeignID = message.Key
                    };
                    list.Add(smsMessage);
                }
                return list;
            }
        }

        public string Url { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }


        public void Clear(string foreignID)
        {
            using (var client = SmsServiceClient.CreateClient(Url))
            {
                client.InnerChannel.OperationTimeout = new TimeSpan(1, 0, 0);
                client.Clear(Username, Password, foreignID);
            }
        }
    }
}
