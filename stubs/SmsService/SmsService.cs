// Stand-in for the SMS service that 005's WcfSMSender calls (ISmsService over WCF, WSHttpBinding without security):
// it checks the account, keeps each SMS instead of handing it to a carrier, and answers how many it has kept.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace Quasalia.Services {

    [ServiceContract(Namespace = "http://tempuri.org/")]
    public interface ISmsService {
        [OperationContract]
        int Send(string userName, byte[] password, string receiver, string content);
    }

    /// <summary>
    /// Usage: mono SmsService.exe [--port 8182] [--account USER:PASSWORD] [--out FILE] (account quasalia:secret; FILE
    /// received.jsonl in the working directory): the service at http://127.0.0.1:PORT/SmsService. The password comes as the MD5 of its
    /// UTF-16 text; each SMS of the account is appended to FILE as one JSON line.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public sealed class SmsService : ISmsService {

        private readonly string mUser, mOut;
        private readonly byte[] mPassword;

        private SmsService(string account, string output) {
            var parts = account.Split(new[] { ':' }, 2);
            mUser = parts[0];
            using (var md5 = MD5.Create()) mPassword = md5.ComputeHash(Encoding.Unicode.GetBytes(parts[1]));
            mOut = output;
        }

        public int Send(string userName, byte[] password, string receiver, string content) {
            if (userName != mUser || password == null || !password.SequenceEqual(mPassword)) throw new FaultException("用户名或密码错误");
            if (string.IsNullOrEmpty(receiver) || !receiver.All(char.IsDigit)) throw new FaultException("错误的手机号码:" + receiver);
            var line = new JavaScriptSerializer().Serialize(new { userName, receiver, content });
            File.AppendAllText(mOut, line + "\n");
            return File.ReadAllLines(mOut).Length;
        }

        public static void Main(string[] args) {
            Func<string, string, string> option = (name, value) => {
                var i = Array.IndexOf(args, name);
                return i >= 0 && i + 1 < args.Length ? args[i + 1] : value;
            };
            var url = "http://127.0.0.1:" + option("--port", "8182") + "/SmsService";
            var host = new ServiceHost(new SmsService(option("--account", "quasalia:secret"), Path.GetFullPath(option("--out", "received.jsonl"))), new Uri(url));
            host.AddServiceEndpoint(typeof(ISmsService), new WSHttpBinding(SecurityMode.None), "");
            host.Open();
            Console.WriteLine("SMS service at " + url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
