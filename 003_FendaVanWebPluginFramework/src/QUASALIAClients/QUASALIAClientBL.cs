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

        public void CreateTicket(QUASALIAServiceTicket ticket)
        {
            Session.Insert(ticket);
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
