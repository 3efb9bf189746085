/*
 * Forwards complaint and help requests from guests to a customer service center. Each call is
 * limited per name, request kind and CustomerServiceID to one every 180 seconds, using a static
 * map of the last accepted time. transfer serializes a JSON-RPC style request, optionally sends it
 * through a configured proxy, posts it to the center's Rest.aspx, and throws if the reply contains
 * an error.
 */
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.JsonRpc;
using Forks.Json;
using Forks.Utils.Configuration;
using Forks.Utils.IO;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using FendaVan.WebPluginFramework;

namespace Quasalia.MainSystem.Rpcs
{
	/// <summary>
	/// Payload passed as the single element of the forwarded params array.
	/// </summary>
	[Forks.EnterpriseServices.JsonRpc.RpcObjectAttribute]
	public class CustomerServiceInfo
	{
		public long CustomerServiceID { get; set; }
		public string Name { get; set; }
		public string Mobile { get; set; }
		public string Job { get; set; }
		public string Description { get; set; }

	}
	[Forks.EnterpriseServices.JsonRpc.RpcAttribute(RpcFlags.None)]
	public static class CustomerServiceProxyRpc
	{
		/// <summary>
		/// Maps a name, kind and ID key to the last accepted time. The shown code never removes
		/// entries.
		/// </summary>
		private static ConcurrentDictionary<string, DateTime> userVisitDic = new ConcurrentDictionary<string, DateTime>();
		private static void AddProxy(WebClient client, string proxy)
		{
			if (string.IsNullOrEmpty(proxy))
			{
				return;
			}

			var p = proxy.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (p.Length > 1)
			{
				var userp = p[0].Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
				client.Proxy = new WebProxy(p[1])
				{
					Credentials = new NetworkCredential(userp[0], userp.Length > 1 ? userp[1] : string.Empty),
				};

			}
			else
			{
				client.Proxy = new WebProxy(proxy);
			}
		}

		[Forks.EnterpriseServices.JsonRpc.RpcAttribute(RpcFlags.AllowGuest)]
		public static void ComplainReceive(CustomerServiceInfo info)
		{
			// Complaints and help requests use different key texts, so each has its own 180-second
			// window.
			var key = info.Name + "_Complain_" + info.CustomerServiceID;
			if (userVisitDic.ContainsKey(key))
			{
				// For example, with one accepted at t=0, a retry at t=120 s throws, and a retry at
				// t=181 s is accepted and resets the time. Rejected calls leave the stored time
				// unchanged.
				if ((BLContext.Now - userVisitDic[key]).TotalSeconds < 180)
				{
					throw new ApplicationException(string.Format("您3分钟内已投诉过!请稍后再试"));
				}
				else
				{
					userVisitDic[key] = BLContext.Now;
				}
			}
			else
			{
				userVisitDic.AddOrUpdate(key, BLContext.Now, (arg1, arg2) => BLContext.Now);
			}
			// The time is recorded before forwarding, so a forward that fails still counts toward
			// the window.
			transfer(info, "/MainSystem/C3Service/Rpcs/CustomerServicesRpc/ComplainReceive");
		}
		[Forks.EnterpriseServices.JsonRpc.RpcAttribute(RpcFlags.AllowGuest)]
		public static void RecourseReceive(CustomerServiceInfo info)
		{
			var key = info.Name + "_Recourse_" + info.CustomerServiceID;
			if (userVisitDic.ContainsKey(key))
			{
				if ((BLContext.Now - userVisitDic[key]).TotalSeconds < 180)
				{
					throw new ApplicationException(string.Format("您3分钟内已求助过!请稍后再试"));
				}
				else
				{
					userVisitDic[key] = BLContext.Now;
				}
			}
			else
			{
				userVisitDic.AddOrUpdate(key, BLContext.Now, (arg1, arg2) => BLContext.Now);
			}
			// Goes to the center's RecourseReceive method through the same transfer path.
			transfer(info, "/MainSystem/C3Service/Rpcs/CustomerServicesRpc/RecourseReceive");
		}
		/// <summary>
		/// 调用客户服务中心的远程方法
		/// </summary>
		/// <param name="info"></param>
		/// <param name="method"></param>
		private static void transfer(CustomerServiceInfo info, string method)
		{
			Dictionary<string, object> req = new Dictionary<string, object>();
			// The request id is always 1, and method holds the remote path.
			req.Add("id", 1);
			req.Add("method", method);
			req.Add("params", new object[] { info });
			
			var postData = Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(req));
			var client = new WebClient();
			var config = new MainSystemConfig();
			// An empty proxy setting leaves the client's default proxy in place.
			AddProxy(client, config.CustomerServiceProxy.Value);
			var url = (string)config.CustomerServiceUrl + "Rest.aspx";
			// WebClient.UploadData throws WebException for HTTP-level failures before the reply is
			// parsed.
			var result = Encoding.UTF8.GetString(client.UploadData(url, "POST", postData));
			var json = Forks.Json.JsonHelper.Decode(result) as IDictionary<string, object>;
			// A JSON-RPC error object ends the call with its message text.
			if (json.ContainsKey("error"))
			{
				var error = json["error"] as IDictionary<string, object>;
				throw new Exception(error["message"].ToString());
			}

		}
	}
}
