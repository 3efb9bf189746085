/*
 * Wraps remote calls to a WeChat transfer service. The constructor reads the service address from
 * B3FrameworksConfig and builds a QUASALIAClient, and each public method forwards its arguments to
 * one fixed RPC path through that client. Send, SendFollowMessage and RequestApprove first run
 * EnsureUserRegistered, which asks the service about a username and remembers positive answers in
 * a static set shared by all instances. Approval requests are flattened into a dictionary and sent
 * to one of two insert paths depending on approval status. Scan login takes two steps:
 * RequestScanLogin returns an ID that is later passed to QueryLoginResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FendaVan.WebPluginFramework.QUASALIAClients;
using QUASALIA.B3Frameworks.BO;
using System.Web.Script.Serialization;
using NamedValueTemplate = QUASALIA.B3Frameworks.BO.NamedValueTemplate;

namespace QUASALIA.B3Frameworks.Clients
{
    /// <summary>
    /// 微信客户端，用于发送微信消息
    /// </summary>
    public class WeChatClient
    {
        /// <summary>
        /// Created once in the constructor and reused by every call; it is never null after
        /// construction because an empty address throws first.
        /// </summary>
        private QUASALIAClient quasaliaClient;

        /// <summary>
        /// 初始化类<see cref="WeChatClient"/>的新实例
        /// </summary>
        public WeChatClient()
        {
            var config = new B3FrameworksConfig();
            string weichatTransferServiceUrl = config.WeichatTransferServiceUrl;
            // Checked here so that a missing setting fails when the client is constructed rather
            // than on the first remote call.
            if (string.IsNullOrEmpty(weichatTransferServiceUrl))
            {
                throw new Exception("未配置微信中转服务地址");
            }
            quasaliaClient = new QUASALIAClient(weichatTransferServiceUrl, "wechat");
        }

        /// <summary>
        /// 判断当前用户是否在微信信息注册了
        /// </summary>
        /// <param name="username">用户名</param>
        /// <returns>如果为<c>true</c> 注册了，否则没有注册</returns>
        public bool UserRegistered(string username)
        {
            return quasaliaClient.Call<bool>("/MainSystem/B3WeChat/Rpcs/ApproveMessageRpc/UserRegistered", username);
        }

        /// <summary>
        /// 即时推送消息
        /// </summary>
        /// <param name="username">接收消息用户名</param>
        /// <param name="content">消息内容</param>
        public void Send(string username, string content)
        {
            EnsureUserRegistered(username);
            quasaliaClient.Call("/MainSystem/B3WeChat/Rpcs/ClientRpc/Send", username, content);
        }

        /// <summary>
        /// 推送一个跟踪的微信信息，消息的送达状态将通知到当前AP
        /// </summary>
        /// <param name="username">接收消息用户名</param>
        /// <param name="content">消息内容</param>
        /// <param name="businessNo">要跟踪的业务编号，AP会同样得到这个业务编号</param>
        public void SendFollowMessage(string username, string content, string businessNo)
        {
            EnsureUserRegistered(username);
            quasaliaClient.Call("/MainSystem/B3WeChat/Rpcs/ClientRpc/SendFollowMessage", username, content, businessNo);
        }

        /// <summary>
        /// Static, so the cache lasts for the process and is shared by all WeChatClient instances.
        /// It stores only usernames confirmed as registered, so an unregistered user is asked about
        /// again on each send.
        /// </summary>
        private static HashSet<string> registeredUserCache = new HashSet<string>();

        /// <summary>
        /// Throws instead of returning false, which aborts the calling send before any message call
        /// is made.
        /// </summary>
        private void EnsureUserRegistered(string username)
        {
            if (registeredUserCache.Contains(username))
            {
                return;
            }
            bool result = UserRegistered(username);
            if (result)
            {
                registeredUserCache.Add(username);
            }
            else
            {
                throw new Exception(string.Format("用户名{0}没有在微信信息中注册", username));
            }
        }

        /// <summary>
        /// 得到用户二维码的超链接
        /// </summary>
        /// <param name="username">用户名</param>
        /// <returns>
        /// 二维码的超链接
        /// </returns>
        public string GetUserQRCodeUrl(string username)
        {
            return quasaliaClient.Call<string>("/MainSystem/B3WeChat/Rpcs/ClientRpc/GetUserQRCodeUrl", username);
        }

        /// <summary>
        /// 请求微信认证
        /// </summary>
        /// <param name="message">消息内容</param>
        public void RequestApprove(ExternalMessage message)
        {
            EnsureUserRegistered(message.Receiver);

            // These keys are the field names the insert RPC receives; ID carries the message's
            // ForeignID, and Username carries its Receiver.
            Dictionary<string, object> dicMessage = new Dictionary<string, object>()
            {
                {"ID",message.ForeignID},
                {"Username",message.Receiver},
                {"Title",message.Subject},
                {"Content",message.Content},
                {"Data",message.Data},
                {"BusinessNo",message.BusinessNo},
                {"DataTemplateName",message.DataTemplateName}
            };

            var url = "/MainSystem/B3WeChat/Rpcs/ApproveMessageRpc/Insert";
            // Messages whose status is already 已审批 go to InsertApproved; every other status uses
            // the plain Insert path.
            if (message.ApproveStatus == NamedValueTemplate.审批状态.已审批)
            {
                url = "/MainSystem/B3WeChat/Rpcs/ApproveMessageRpc/InsertApproved";
            }
            quasaliaClient.Call(url, dicMessage);
        }

        /// <summary>
        /// 查询微信完成情况
        /// </summary>
        /// <param name="messageIDList">查询的消息号列表</param>
        /// <returns>传入的消息ID及对应的状态</returns>
        public Dictionary<string, short> QueryApproveResult(string[] messageIDList)
        {
            // Returns a map from each queried message ID to the short status code the service
            // reports for it.
            return quasaliaClient.Call<Dictionary<string, short>>("/MainSystem/B3WeChat/Rpcs/ApproveMessageRpc/QueryApproveResult", messageIDList);
        }

        /// <summary>
        /// Internal, so only code in this assembly reports execution outcomes back to the service.
        /// </summary>
        internal void ExecuteSuccess(string mesageID)
        {
            quasaliaClient.Call("/MainSystem/B3WeChat/Rpcs/ApproveMessageRpc/ExecuteSuccess", mesageID);
        }

        internal void ExecuteFail(string mesageID, string errMessage)
        {
            quasaliaClient.Call("/MainSystem/B3WeChat/Rpcs/ApproveMessageRpc/ExecuteFail", mesageID, errMessage);
        }

        /// <summary>
        /// 请求扫描登录
        /// </summary>
        public long RequestScanLogin()
        {
            // Returns a request ID that the caller keeps and later passes to QueryLoginResult.
            return quasaliaClient.Call<long>("/MainSystem/B3WeChat/Rpcs/ClientRpc/RequestScanLogin");
        }

        /// <summary>
        /// 查询登录结果
        /// </summary>
        public string QueryLoginResult(long requestID)
        {
            return quasaliaClient.Call<string>("/MainSystem/B3WeChat/Rpcs/ClientRpc/QueryLoginResult", requestID);
        }

    }
}
