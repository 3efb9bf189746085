// Stand-in for the JPush push-service client (cn.jpush.api): the push's payload; sending it comes with the stand-in of the push service.
using System;
using System.Collections.Generic;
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

        public MessageResult SendPush(PushPayload payload) {
            throw new NotImplementedException("sending a push comes with the stand-in of the push service");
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
        public bool isResultOK() {
            throw new NotImplementedException("sending a push comes with the stand-in of the push service");
        }
    }
}

namespace cn.jpush.api.push.mode {

    public class PushPayload {
        public Platform platform { get; set; }
        public Audience audience { get; set; }
        public notification.Notification notification { get; set; }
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
