/*
 * Manages downloadable external clients by name: it returns a string-and-long pair for a client,
 * uploads a posted file under a version, or clears the client.
 */
using System;
using System.Data.Common;
using System.Security.Principal;
using Forks.EnterpriseServices;
using System.Web;

namespace FendaVan.WebPluginFramework.Rpcs
{
    public interface IExternalClientDownloadService
    {
        Tuple<string, long> GetExternalDownload(string clientName);
        void UploadExternalClient(string name, long version, HttpPostedFile file);
        void ClearExternalClient(string name);
    }
}
