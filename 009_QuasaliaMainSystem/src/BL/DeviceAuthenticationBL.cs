/*
 * Business class for a device-approval workflow stored through the session. AcceptRequest
 * validates and stores a DeviceAccessRequest, and CheckRequest marks a stored request as approved.
 * Checkin turns an approved request into a DeviceAuthentication row with a fresh ticket and
 * deletes the request. DeleteRequest and DeleteAuthentication remove rows by their key fields. The
 * duplicate checks look for an existing request by device and user name, and for an existing
 * authentication by device and user ID.
 */
using System;
using System.IO;
using System.ServiceModel;

using Quasalia.MainSystem.BO;

using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.Ioc;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils;
using Forks.Utils.Collections;

using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.BL;


namespace Quasalia.MainSystem.BL
{
	public class DeviceAuthenticationBL : BusinessClass, IDeviceAuthenticationBL
	{
		/// <summary>
		/// Lazy defers the factory call to the first use of Instance, and its default mode makes
		/// that creation thread-safe.
		/// </summary>
		private static Lazy<IDeviceAuthenticationBL> mInstance = new Lazy<IDeviceAuthenticationBL>(() =>
				{
					return BIFactory.Create<IDeviceAuthenticationBL>();
				});

		public static IDeviceAuthenticationBL Instance
		{
			get
			{
				return mInstance.Value;
			}
		}

		public DeviceAccessRequest GetRequest(string requestID)
		{
			// The identity is built from the single RequestID key.
			var keys = new PropertyHash(1);
			keys.Add("RequestID", requestID);
			var identity = new DmoIdentity(typeof(DeviceAccessRequest), keys);
			return (DeviceAccessRequest)Session.Load(identity);
		}

		public void CheckRequest(string requestID)
		{
			var request = GetRequest(requestID);
			// Approval is only this flag; Checkin refuses a request until it is set.
			request.Checked = true;
			Session.Update(request);
		}

		public void DeleteAuthentication(string deviceType, string deviceNumber, long userID)
		{
			var qo = new DQDeleteDom(typeof(DeviceAuthentication));
			qo.Where.Conditions.Add(DQCondition.EQ("DeviceType", deviceType));
			qo.Where.Conditions.Add(DQCondition.EQ("DeviceNumber", deviceNumber));
			qo.Where.Conditions.Add(DQCondition.EQ("User_ID", userID));

			Session.ExecuteNonQuery(qo);
		}

		public string Checkin(DeviceAccessRequest request)
		{
			if (!request.Checked)
			{
				throw new Exception("当前请求还没有被审核");
			}

			// The request is deleted as it is consumed, so Checkin cannot find it again by its ID.
			Session.Delete(request);
			var auth = new DeviceAuthentication();
			auth.Name = request.Reason;
			// A new GUID in 32-digit form becomes the ticket returned to the caller.
			auth.Ticket = Guid.NewGuid().ToString("N");
			auth.ClientIP = request.ClientIP;
			auth.CreateTime = BLContext.Now;
			auth.DeviceType = request.DeviceType;
			auth.DeviceNumber = request.DeviceNumber;
			// TouchTime starts equal to CreateTime.
			auth.TouchTime = auth.CreateTime;
			auth.User_ID = BIFactory.Create<IUserBL>().Get(request.Username).ID;

			Session.Insert(auth);

			return auth.Ticket;
		}

		public void DeleteRequest(string requestID)
		{
			var qo = new DQDeleteDom(typeof(DeviceAccessRequest));
			qo.Where.Conditions.Add(DQCondition.EQ("RequestID", requestID));

			Session.ExecuteNonQuery(qo);
		}

		public void AcceptRequest(DeviceAccessRequest request)
		{
			request.Time = BLContext.Now;
			if (string.IsNullOrEmpty(request.Username))
			{
				throw new Exception("用户名不能为空");
			}
			if (string.IsNullOrEmpty(request.DeviceType) || string.IsNullOrEmpty(request.DeviceNumber))
			{
				throw new Exception("设备类型和编号不能为空");
			}
			if (string.IsNullOrEmpty(request.Reason))
			{
				throw new Exception("客户端名称不能为空");
			}

			// Checks run in order: empty fields first, then a pending request for this device and
			// user name, then the user lookup, then an existing authentication.
			if (ExistsDeviceRequest(request.DeviceType, request.DeviceNumber, request.Username))
			{
				throw new Exception("该设备已经提交请求");
			}

			// Throws for an unknown name, so no request is stored for a missing user.
			var userID = GetUserIDByName(request.Username);

			if (ExistsDeviceAuthentication(request.DeviceType, request.DeviceNumber, userID))
			{
				throw new Exception("该设备已经得到访问允许");
			}

			// ClientIP is overwritten from the current request; any value the caller set is
			// replaced.
			request.ClientIP = BLContext.ClientIP;
			Session.Insert(request);
		}

		private long GetUserIDByName(string username)
		{
			var qo = new DQueryDom(new JoinAlias(typeof(WpfUser)));
			qo.Where.Conditions.Add(DQCondition.EQ("Name", username));
			qo.Columns.Add(DQSelectColumn.Field("ID"));
			qo.Range = SelectRange.Top(1);

			var ret = Session.ExecuteScalar(qo);

			if (ret == null)
			{
				throw new Exception(string.Format("用户{0}在远程系统里不存在", username));
			}

			// The cast assumes the ID column comes back as a long.
			return (long)ret;
		}

		private bool ExistsDeviceRequest(string deviceType, string deviceNumber, string username)
		{
			var qo = new DQueryDom(new JoinAlias(typeof(DeviceAccessRequest)));
			qo.Where.Conditions.Add(DQCondition.EQ("DeviceType", deviceType));
			qo.Where.Conditions.Add(DQCondition.EQ("DeviceNumber", deviceNumber));
			qo.Where.Conditions.Add(DQCondition.EQ("Username", username));
			qo.Columns.Add(DQSelectColumn.Field("RequestID"));
			qo.Range = SelectRange.Top(1);

			// A non-null first column means at least one matching row; Top(1) limits the query to
			// one row.
			return Session.ExecuteScalar(qo) != null;
		}

		private bool ExistsDeviceAuthentication(string deviceType, string deviceNumber, long userID)
		{
			var qo = new DQueryDom(new JoinAlias(typeof(DeviceAuthentication)));
			qo.Where.Conditions.Add(DQCondition.EQ("DeviceType", deviceType));
			qo.Where.Conditions.Add(DQCondition.EQ("DeviceNumber", deviceNumber));
			qo.Where.Conditions.Add(DQCondition.EQ("User_ID", userID));
			qo.Columns.Add(DQSelectColumn.Field("DeviceType"));
			qo.Range = SelectRange.Top(1);

			return Session.ExecuteScalar(qo) != null;
		}
	}
}
