using System.Collections.Generic;
using Forks.JsonRpc.Client;

namespace BO.Utils
{
    public static class LoginRpcUtil
    {
        /// <summary>
        /// Logs in through the MainSystem's Auth/Login (a space {Name, Password} in, {id = ticket} out)
        /// and reads the user's role from the plant server. Returns the ticket.
        /// </summary>
        public static string Login(string name, string password)
        {
            var space = RpcFacade.Call<Dictionary<string, object>>("/MainSystem/Main/Auth/Login",
                new Dictionary<string, object> { { "Name", name }, { "Password", password } });
            var user = ButcherAppContext.Context.UserConfig;
            user.UserName = name;
            var emp = Rpc.Call<EmpInfo>("UserInfoRpc/GetUserEmpInfo", name) ?? new EmpInfo();
            user.Role = emp.Role;
            user.Employee_ID = emp.Employee_ID;
            user.Employee_Name = emp.Employee_Name;
            user.Connection = true;
            return space["id"] as string;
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
