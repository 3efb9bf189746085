using System;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices;

namespace FendaVan.WebPluginFramework.QUASALIAClients
{
    public class QUASALIAClientBL : BusinessClass, QUASALIAClients.IBWPClientBL
    {
        private static Lazy<IBWPClientBL> mInstance = new Lazy<IBWPClientBL>(() => BIFactory.Create<IBWPClientBL>());
        public static IBWPClientBL Instance
        {
            get { return mInstance.Value; }
        }

        /// <summary>
        /// Records the request and sends it to the service under its request ID (one of this side's making when it has
        /// none); once the service's admin has approved it there, GetTicket gives the ticket for that ID. This system is
        /// the requesting device: type BWP, numbered by the ticket's name.
        /// </summary>
        public void CreateTicket(QUASALIAServiceTicket ticket)
        {
            if (string.IsNullOrEmpty(ticket.RequestID)) ticket.RequestID = Guid.NewGuid().ToString("N");
            Session.Insert(ticket);
            new QUASALIAClient(ticket.Url, "").Call("/MainSystem/MainSystem/Rpcs/DeviceAuthenticationRpc/RequestAccess", new System.Collections.Generic.Dictionary<string, object> {
                { "RequestID", ticket.RequestID }, { "Username", ticket.Username }, { "Reason", ticket.Reason }, { "DeviceType", "BWP" }, { "DeviceNumber", ticket.Name } });
        }

        public void DeleteTicket(string url, string username)
        {
            var ticket = new QUASALIAServiceTicket();
            ticket.Url = url;
            ticket.Username = username;

            Session.Delete(ticket);
        }

        public QUASALIAServiceTicket LoadTicket(string url, string username)
        {
            var ph = new PropertyHash(2);
            ph.Add("Url", url);
            ph.Add("Username", username);

            var id = new DmoIdentity(typeof(QUASALIAServiceTicket), ph);
            return (QUASALIAServiceTicket)Session.Load(id);
        }

        public void Success(QUASALIAServiceTicket ticket, string result)
        {
            ticket.Ticket = result;
            ticket.Success = true;

            Session.Update(ticket);
        }

        public QUASALIAServiceTicket LoadTicketByName(string name)
        {
            var daq = new DmoQuery(typeof(QUASALIAServiceTicket));
            daq.Range = Forks.EnterpriseServices.SqlDoms.SelectRange.Top(1);
            daq.Where.Conditions.Add(DQCondition.EQ("Name", name));
            return (QUASALIAServiceTicket)Session.ExecuteScalar(daq);
        }
    }
}
