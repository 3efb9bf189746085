/*
 * Calls the enterprise WeChat HTTP API to fetch and cache access tokens, send text messages to a
 * WeChat user ID or to a system user, and turn a login code into a WeChat user ID. Tokens are kept
 * in a static dictionary keyed by a hash of corp ID and secret. GetAccessToken returns the cached
 * token until its expiry passes, then fetches a new one. AccessToken and AgentAccessToken read the
 * corp ID and one of two configured secrets, so their tokens are cached separately. All request
 * and response bodies are JSON handled by JavaScriptSerializer.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Net;
using System.Web.Script.Serialization;
using System.Web;
using Forks.Utils.Configuration;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.BusinessInterfaces;

namespace QUASALIA.B3Frameworks.Utils
{
    public class WeChatEntUtil
    {
        /// <summary>
        /// Process-wide cache. Each value pairs a token with the local time after which it is no
        /// longer used.
        /// </summary>
        private static ConcurrentDictionary<int, Tuple<string, DateTime>> mAccessTokenDic = new ConcurrentDictionary<int, Tuple<string, DateTime>>();

        /// <summary>
        /// A null errcode counts as success; any non-zero errcode throws with errmsg. A missing
        /// expires_in defaults to 7200 seconds, so a token fetched at 10:00 is used until 12:00.
        /// </summary>
        private static Tuple<string, DateTime> doGetAccessToken(string cropID, string secret)
        {
            var url = "https://qyapi.weixin.qq.com/cgi-bin/gettoken?corpid={0}&corpsecret={1}";
            url = string.Format(url, cropID, secret);
            var client = new WebClient();
            var rightContent = client.DownloadString(url);
            var serializer = new JavaScriptSerializer();
            var resp = serializer.Deserialize<GetTokenResponse>(rightContent);
            if (resp.errcode != null && resp.errcode != 0)
            {
                throw new Exception( resp.errmsg);
            }
            return new Tuple<string, DateTime>(resp.access_token, DateTime.Now.AddSeconds(resp.expires_in ?? 7200));
        }

        public static string GetAccessToken(string corpID, string secret)
        {
            #region 参数有效性检查
            if (string.IsNullOrEmpty(corpID))
            {
                throw new Exception("企业微信号不能为空");
            }
            if (string.IsNullOrEmpty(secret))
            {
                throw new Exception("企业微信密钥不能为空");
            }
            #endregion

            // The key is the hash of "corpID_secret", so each corp ID and secret pair gets its own
            // entry.
            var key = string.Format("{0}_{1}", corpID, secret).GetHashCode();
            // This one lock serializes token lookups for every key, so concurrent callers never
            // fetch the same expired token twice.
            lock (mAccessTokenDic)
            {
                // On first use GetOrAdd fetches a token whose expiry lies ahead, so the check
                // below returns it at once.
                var item = mAccessTokenDic.GetOrAdd(key, p1 => doGetAccessToken(corpID, secret));
                if (DateTime.Now < item.Item2)
                {
                    return item.Item1;
                }
                var rightItem = doGetAccessToken(corpID, secret);
                mAccessTokenDic[key] = rightItem;
                return rightItem.Item1;
            }
        }

        /// <summary>
        /// Reads the corp ID and general secret from B3FrameworksConfig on every access, and throws
        /// on either being empty before any cache lookup.
        /// </summary>
        public static string AccessToken
        {
            get
            {
                var config = new B3FrameworksConfig();
                var corpID = config.WeChatCorpID.Value as string;
                var secret = config.WeChatSecret.Value as string;
                if (string.IsNullOrEmpty(corpID) || string.IsNullOrEmpty(secret))
                {
                    throw new Exception("微信的企业号或者密钥为空");
                }
                return GetAccessToken(corpID, secret);
            }
        }

        #region WebRequest

        /// <summary>
        /// Error fields shared by the response types. Both are nullable, so a reply without them
        /// leaves them null.
        /// </summary>
        internal class MessageResponse
        {
            public int? errcode { get; set; }
            public string errmsg { get; set; }
        }

        private class GetTokenResponse : MessageResponse
        {
            public string access_token { get; set; }
            public int? expires_in { get; set; }
        }

        //发送消息
        private class WeChatTextMessage
        {
            /// <summary>
            /// Sets the message type to text and agentid and safe to "0". The public constructor
            /// chains here, so every instance carries these defaults.
            /// </summary>
            private WeChatTextMessage()
            {
                this.msgtype = "text";
                this.agentid = "0";
                this.safe = "0";
            }

            public WeChatTextMessage(string userid, string content)
                : this()
            {
                this.touser = userid;
                this.mText.content = content;
            }

            public string touser { get; set; }
            public string msgtype { get; set; }
            public string agentid { get; set; }
            private MsgText mText = new MsgText();
            public MsgText text { get { return mText; } }
            public string safe { get; set; }

            public class MsgText
            {
                public string content { get; set; }
            }
        }

        private class SendTextMessageResponse : MessageResponse
        {
            public string invaliduser { get; set; }
            public string invalidparty { get; set; }
            public string invalidtag { get; set; }
        }

        /// <summary>
        /// Posts the message as UTF-8 JSON through WebClient.UploadData and deserializes the UTF-8
        /// reply into T. Error checks are left to callers.
        /// </summary>
        private static T Post<T>(string url, object message)
        {
            var serializer = new JavaScriptSerializer();
            var requestBody = serializer.Serialize(message);
            var client = new WebClient();
            var bodyValue = client.UploadData(url, Encoding.UTF8.GetBytes(requestBody));
            var response = Encoding.UTF8.GetString(bodyValue);
            var result = serializer.Deserialize<T>(response);
            return result;
        }

        public static void SendTextMessage(string userid, string content)
        {
            var message = new WeChatTextMessage(userid, content);
            var url = "https://qyapi.weixin.qq.com/cgi-bin/message/send?access_token=" + AccessToken;
            var rstResult = WeChatEntUtil.Post<SendTextMessageResponse>(url, message);
            // Because errcode is nullable, a null or zero code counts as success here, and only a
            // positive code throws.
            if (rstResult.errcode > 0)
            {
                throw new Exception(rstResult.errmsg);
            }
        }

        /// <summary>
        /// Maps a system username to a WeChat user ID before sending. An unknown or stopped user
        /// throws, and so does a profile with no WeChatEntUserID.
        /// </summary>
        public static void SendTextMessageByUsername(string username, string content)
        {
            var userBL = BIFactory.Create<IUserBL>();
            var user = userBL.Get(username);
            if (user == null || user.Stopped)
            {
                throw new Exception(string.Format("用户{0}不在系统中或已停用", username));
            }
            var userProfileBL = BIFactory.Create<IUserProfileBL>();
            var dom = new DQueryDom(new JoinAlias(typeof(B3Frameworks.BO.UserBasicProfile)));
            dom.Where.Conditions.Add(DQCondition.EQ("ID", user.ID));
            dom.Columns.Add(DQSelectColumn.Field("WeChatEntUserID"));
            var userid = dom.EExecuteScalar<string>();

            if (string.IsNullOrEmpty(userid))
            {
                throw new Exception("未设置所在企业微信号中的帐号");
            }
            // Adds a header line naming the system user. For username u1 and content hi, the text
            // becomes that header, then CRLF, then hi.
            content = string.Format("ERP系统用户{0}收到下面消息" + "\r\n" + "{1}", username, content);
            SendTextMessage(userid, content);
        }

        /// <summary>
        /// Works like AccessToken but uses the agent secret, so its token is cached under its own
        /// key.
        /// </summary>
        private static string AgentAccessToken
        {
            get
            {
                B3FrameworksConfig config = new B3FrameworksConfig();
                string corpID = config.WeChatCorpID.Value as string;
                string secret = config.WeChatAgentSecret.Value as string;
                if (string.IsNullOrEmpty(corpID) || string.IsNullOrEmpty(secret))
                {
                    throw new Exception("微信的企业号或者应用密钥为空");
                }
                return GetAccessToken(corpID, secret);
            }
        }

        private class _GetUserIDResp
        {
            public string UserId { get; set; }
            public int? errcode { get; set; }
            public string errmsg { get; set; }
        }

        /// <summary>
        /// Uses the agent token when byAgent is true and the general token otherwise. Success means
        /// a non-empty UserId; anything else throws with errcode and errmsg joined by a colon.
        /// </summary>
        public static string GetUserID(string code, bool byAgent = false)
        {
            var url = byAgent ? string.Format("https://qyapi.weixin.qq.com/cgi-bin/user/getuserinfo?access_token={0}&code={1}", AgentAccessToken, code)
                : string.Format("https://qyapi.weixin.qq.com/cgi-bin/user/getuserinfo?access_token={0}&code={1}", AccessToken, code);
            var webClient = new WebClient();
            var rightContent = Encoding.UTF8.GetString(webClient.DownloadData(url));
            var serializer = new JavaScriptSerializer();
            var resp = serializer.Deserialize<_GetUserIDResp>(rightContent);
            if (!string.IsNullOrEmpty(resp.UserId))
            {
                return resp.UserId;
            }
            else
            {
                throw new Exception(string.Format("{0}:{1}",
                    resp.errcode, resp.errmsg));
            }
        }

        #endregion
    }
}
