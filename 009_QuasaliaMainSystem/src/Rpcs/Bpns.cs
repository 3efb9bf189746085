/*
 * Sends push messages to a user's registered devices. AttachDeviceKey records a device key for the
 * signed-in user in a per-user file under the config folder's devicekeys directory, keeping at
 * most ten keys. SendMessage loads the keys stored for a user ID, builds a JSON body with a
 * running Id, and posts it to the configured server with an API key header. A non-zero Code in the
 * reply is raised as an exception.
 */
using Forks.EnterpriseServices.JsonRpc;
using Forks.Utils.Collections;
using Forks.Utils.Configuration;
using Forks.Utils.IO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Quasalia.MainSystem.Rpcs
{
	[Forks.EnterpriseServices.JsonRpc.RpcAttribute(RpcFlags.None)]
	public static class Bpns
	{
		[Forks.EnterpriseServices.JsonRpc.RpcAttribute(RpcFlags.None)]
		public static void AttachDeviceKey(string dk)
		{
			// Keys come from the current user's file. They are rewritten only when a new key is
			// added.
			List<string> dks = Bpns.LoadDeviceKeys(FendaVan.WebPluginFramework.BLContext.User.Name);
			if (!dks.Contains(dk))
			{
				dks.Add(dk);
				// When an eleventh key is appended, index 0, the oldest one, is dropped, so the
				// file keeps the ten most recent keys.
				while (dks.Count > 10)
				{
					dks.RemoveAt(0);
				}
				Bpns.SaveDeviceKeys(FendaVan.WebPluginFramework.BLContext.User.Name, dks);
			}
		}

		[Forks.EnterpriseServices.JsonRpc.RpcAttribute(RpcFlags.None)]
		public static void SendMessage(string uid, string message)
		{
			// Any uid passes through GetDkFile's path check.
			List<string> dks = Bpns.LoadDeviceKeys(uid);
			string request = Bpns.GetSendMessageRequest(dks, message);

			MainSystemConfig config = new MainSystemConfig();
			Bpns.SendToBpnsServer((string)config.BpnsServerUrl + "partner/send", config.BpnsApiKey, request);
		}

		/// <summary>
		/// The body is sent as UTF-8. A reply whose Code is not 0 throws an exception whose message
		/// is "Code:Error".
		/// </summary>
		private static void SendToBpnsServer(string url, StringConfigRef apiKey, string req)
		{
			HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(url);
			httpReq.Method = "POST";
			httpReq.Headers.Add("X-ApiKey", (string)apiKey);
			using (Stream stream = httpReq.GetRequestStream())
			{
				var data = Encoding.UTF8.GetBytes(req);
				stream.Write(data, 0, data.Length);
			}

			using (WebResponse response = httpReq.GetResponse())
			using (Stream stream = response.GetResponseStream())
			{
				var sr = new StreamReader(stream, Encoding.UTF8);
				var textResp = sr.ReadToEnd();
				var resp = (IDictionary<string, object>)Forks.Json.JsonHelper.Decode(textResp);
				// Code is cast through double before int, matching the number type the JSON
				// decoder yields.
				int code = (int)((double)resp["Code"]);
				string msg = (string)resp["Error"];
				if (code != 0)
				{
					throw new Exception(string.Format("{0}:{1}", code, msg));
				}
			}
		}

		private static int mId = 0;

		/// <summary>
		/// Increments a static counter shared by every request since the process started, so the
		/// first Id is 1.
		/// </summary>
		private static int NewId()
		{
			return mId += 1;
		}

		/// <summary>
		/// Produces {"Id":n,"Devices":[keys...],"Data":message}. With no stored keys the Devices
		/// array is empty.
		/// </summary>
		private static string GetSendMessageRequest(List<string> dks, string message)
		{
			var sw = new StringWriter();
			using (var writer = new Forks.Json.JsonWriter(sw))
			{
				writer.BeginObject();
				writer.WriteName("Id");
				writer.Write(NewId());
				writer.WriteName("Devices");
				writer.BeginArray();
				foreach (var dk in dks)
				{
					writer.Write(dk);
				}
				writer.EndArray();
				writer.WriteName("Data");
				writer.Write(message);
				writer.EndObject();
			}
			return sw.ToString();
		}

		private static void SaveDeviceKeys(string id, List<string> dks)
		{
			// Keys are joined with ':' into one file per user.
			FS.WriteAllText(GetDkFile(id), string.Join(":", dks), null, false);
		}

		private static List<string> LoadDeviceKeys(string id)
		{
			var data = FS.ReadAllText(GetDkFile(id), null, true);
			// Empty entries are dropped, so an empty file gives an empty list. A key that contains
			// ':' comes back as separate keys.
			var values = data.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
			return values.ToList();
		}

		private static string GetDkFile(string uid)
		{
			// The devicekeys folder is created on first use.
			string folder = global::System.IO.Path.Combine(FendaVan.WebPluginFramework.Wpf.Settings.ConfigFolder, "devicekeys");
			if (!FS.DirectoryExists(folder))
			{
				FS.CreateDirectory(folder);
			}
			string baseFolder = global::System.IO.Path.GetFullPath(folder);
			if (!baseFolder.EndsWith(global::System.IO.Path.DirectorySeparatorChar.ToString()))
			{
				baseFolder += global::System.IO.Path.DirectorySeparatorChar;
			}
			// The resolved path must begin with the base folder plus a separator. For example,
			// "alice" resolves inside the folder, while "..\x" resolves outside it and throws
			// ArgumentException.
			string file = global::System.IO.Path.GetFullPath(global::System.IO.Path.Combine(folder, uid));
			if (!file.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
			{
				throw new ArgumentException("Invalid user id.", "uid");
			}
			return global::System.IO.Path.Combine(folder, uid);
		}
	}
}
