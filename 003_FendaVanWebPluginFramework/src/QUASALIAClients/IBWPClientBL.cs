/*
 * Business interface, backed by QUASALIAClientBL, for stored service tickets. It creates tickets,
 * deletes or loads one by url and username, loads one by name, and records a successful result
 * against a ticket.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;
using Forks.Json;
using System.Dynamic;
using FendaVan.WebPluginFramework.Security;

namespace FendaVan.WebPluginFramework.QUASALIAClients
{
    [BusinessInterface(typeof(QUASALIAClientBL))]
    public interface IBWPClientBL
    {
        void CreateTicket(QUASALIAServiceTicket ticket);
        void DeleteTicket(string url, string username);

        QUASALIAServiceTicket LoadTicket(string url, string username);

        void Success(QUASALIAServiceTicket ticket, string result);

        QUASALIAServiceTicket LoadTicketByName(string name);
    }
}
