// Stand-in for the JPush push-service client (cn.jpush.api): the push's payload, posted as JSON with the app's key and
// secret (HTTP basic) to the push service at $JPUSH_API_URL (default the stand-in stubs/JPush/pushservice.py on this machine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using cn.jpush.api.common;
using cn.jpush.api.push;
using cn.jpush.api.push.mode;

namespace cn.jpush.api {

    public class JPushClient {
        public JPushClient(string appKey, string masterSecret) {
            AppKey = appKey;
            MasterSecret = masterSecret;
        }

        public string AppKey { get; private set; }
        public string MasterSecret { get; private set; }

        /// <summary>Posts the payload; an answer of the service other than 200 throws its error code and message.</summary>
        public MessageResult SendPush(PushPayload payload) {
            var request = (HttpWebRequest)WebRequest.Create(Environment.GetEnvironmentVariable("JPUSH_API_URL") ?? "http://127.0.0.1:8183/v3/push");
            request.Method = "POST";
            request.ContentType = "application/json";
            request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(AppKey + ":" + MasterSecret));
            var body = Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(payload.ToJsonObject()));
            using (var stream = request.GetRequestStream()) stream.Write(body, 0, body.Length);
            try {
                using (var response = (HttpWebResponse)request.GetResponse()) {
                    var answer = Read(response);
                    return new MessageResult { ResponseCode = (int)response.StatusCode, msg_id = Convert.ToInt64(answer["msg_id"]), sendno = Convert.ToString(answer["sendno"]) };
                }
            } catch (WebException e) when (e.Response != null) {
                var error = (Dictionary<string, object>)Read((HttpWebResponse)e.Response)["error"];
                throw new APIRequestException { ErrorCode = Convert.ToInt32(error["code"]), ErrorMessage = (string)error["message"] };
            }
        }

        private static Dictionary<string, object> Read(HttpWebResponse response) {
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) {
                return new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(reader.ReadToEnd());
            }
        }
    }
}

namespace cn.jpush.api.common {

    public class APIRequestException : Exception {
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}

namespace cn.jpush.api.push {

    public class MessageResult {
        public int ResponseCode { get; set; }
        public long msg_id { get; set; }
        public string sendno { get; set; }

        public bool isResultOK() {
            return ResponseCode == 200;
        }

        public override string ToString() {
            return ResponseCode + " msg_id=" + msg_id + " sendno=" + sendno;
        }
    }
}

namespace cn.jpush.api.push.mode {

    public class PushPayload {
        public Platform platform { get; set; }
        public Audience audience { get; set; }
        public notification.Notification notification { get; set; }

        /// <summary>The payload as the push service reads it: platform, audience and notification per platform.</summary>
        public Dictionary<string, object> ToJsonObject() {
            return new Dictionary<string, object> {
                { "platform", platform.Names.ToList() },
                { "audience", new Dictionary<string, object> { { "tag", audience.Tags.ToList() } } },
                { "notification", new Dictionary<string, object> { { "android", notification.android }, { "ios", notification.ios } } }
            };
        }
    }

    public class Platform {
        public ISet<string> Names { get; private set; }

        public static Platform android_ios() {
            return new Platform { Names = new HashSet<string> { "android", "ios" } };
        }
    }

    /// <summary>The devices a push goes to: those with one of the tags.</summary>
    public class Audience {
        public ISet<string> Tags { get; private set; }

        public static Audience s_tag(params string[] tags) {
            return new Audience { Tags = new HashSet<string>(tags) };
        }
    }
}

namespace cn.jpush.api.push.notification {

    public class Notification {
        public AndroidNotification android { get; private set; }
        public IosNotification ios { get; private set; }

        public Notification setAndroid(AndroidNotification value) {
            android = value;
            return this;
        }

        public Notification setIos(IosNotification value) {
            ios = value;
            return this;
        }
    }

    public abstract class PlatformNotification<T> where T : PlatformNotification<T> {
        public string alert { get; private set; }
        public Dictionary<string, object> extras { get; } = new Dictionary<string, object>();

        public T setAlert(string value) {
            alert = value;
            return (T)this;
        }

        public T AddExtra(string key, string value) {
            extras[key] = value;
            return (T)this;
        }
    }

    public class AndroidNotification : PlatformNotification<AndroidNotification> {
        public int alert_type { get; private set; }

        public AndroidNotification setAlert_type(int value) {
            alert_type = value;
            return this;
        }
    }

    public class IosNotification : PlatformNotification<IosNotification> {
        public string sound { get; private set; }

        public IosNotification setSound(string value) {
            sound = value;
            return this;
        }
    }
}
