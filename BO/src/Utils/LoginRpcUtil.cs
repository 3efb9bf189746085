/*
 * Logs a station user into the plant server by posting the login form over HTTP, hands the
 * returned EasyAuth cookie to RpcFacade, then fills the shared UserConfig with the employee and
 * role the server reports. The cookie is set before UserInfoRpc is called. TestConnection only
 * tells whether one RPC call succeeds.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Forks.JsonRpc.Client;

namespace BO.Utils
{
    public static class LoginRpcUtil
    {
        /// <summary>
        /// Logs in through the plant server's login page (its login chain, as Auth/Login runs it), whose
        /// ticket (cookie EasyAuth) goes with the later calls, and reads the user's role. Returns the ticket.
        /// </summary>
        public static string Login(string name, string password)
        {
            // With ServerUrl ending in a slash, e.g. .../B3ClientService/, this resolves to
            // .../B3ClientService/Mobile/Login.aspx; without that slash, the URL's last segment
            // would be replaced.
            var request = (HttpWebRequest)WebRequest.Create(new Uri(new Uri(ButcherAppContext.Context.UrlConfig.ServerUrl), "Mobile/Login.aspx"));
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
            // Redirects are not followed, so the cookies read below are those of the login
            // response itself; the CookieContainer is needed for response.Cookies to be filled.
            request.AllowAutoRedirect = false;
            request.CookieContainer = new CookieContainer();
            // Escaping keeps an & or = in a name or password from splitting the form fields.
            var form = Encoding.UTF8.GetBytes("Name=" + Uri.EscapeDataString(name) + "&Password=" + Uri.EscapeDataString(password));
            using (var stream = request.GetRequestStream())
                stream.Write(form, 0, form.Length);
            string ticket;
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                ticket = response.Cookies["EasyAuth"]?.Value;
                // With no ticket, the page text after class='error'> becomes the exception
                // message, which is empty when that pattern is not found.
                if (string.IsNullOrEmpty(ticket))
                    throw new Exception(HttpUtility.HtmlDecode(Regex.Match(new StreamReader(response.GetResponseStream()).ReadToEnd(), "class='error'>([^<]*)").Groups[1].Value));
            }
            RpcFacade.SetCookie("EasyAuth", ticket);
            var user = ButcherAppContext.Context.UserConfig;
            user.UserName = name;
            // A null reply becomes an empty EmpInfo, so the role and employee fields are set to
            // null rather than kept from an earlier login.
            var emp = Rpc.Call<EmpInfo>("UserInfoRpc/GetUserEmpInfo", name) ?? new EmpInfo();
            user.Role = emp.Role;
            user.Employee_ID = emp.Employee_ID;
            user.Employee_Name = emp.Employee_Name;
            user.Connection = true;
            return ticket;
        }

        /// <summary>True when the plant server answers a cheap call.</summary>
        public static bool TestConnection()
        {
            try
            {
                Rpc.Call<string>("UserInfoRpc/GetUserName", string.Empty);
                return true;
            }
            catch
            {
                // Any exception from the call gives false.
                return false;
            }
        }

        private class EmpInfo
        {
            public long? Employee_ID { get; set; }
            public string Employee_Name { get; set; }
            public string Role { get; set; }
        }
    }
}
