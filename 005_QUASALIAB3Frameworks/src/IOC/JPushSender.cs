/*
 * Sends an ExternalMessage as a JPush notification to Android and iOS devices tagged with the
 * message's Receiver. Send builds the payload and fills both platform notifications from the text
 * that _Message.Parse extracts from Content. It copies any extras onto both and posts the payload
 * with a client made from AppKey and Secret, so both must be set first. Failures surface as plain
 * Exception.
 */
using System;
using System.Collections.Generic;
using QUASALIA.B3Frameworks.BO;
using cn.jpush.api;
using cn.jpush.api.common;
using cn.jpush.api.push;
using cn.jpush.api.push.mode;
using cn.jpush.api.push.notification;
using System.Web.Script.Serialization;
using NamedValueTemplate = QUASALIA.B3Frameworks.BO.NamedValueTemplate;

namespace QUASALIA.B3Frameworks.IOC
{
    public class JPushSender :IPushMessageSender
    {
        public string AppKey { get; set; }
        public string Secret { get; set; }

        public void Send(ExternalMessage message)
        {
            if (message.Type != NamedValueTemplate.ExternalMessageType.推送消息)
            {
                throw new Exception("消息类型不是推送消息");
            }
            JPushClient client = new JPushClient(AppKey,Secret);
            var payload = new PushPayload();
            payload.platform = Platform.android_ios();
            // Receiver is used as a single tag, so every device registered under that tag gets the
            // notification.
            var audience = Audience.s_tag(new [] { message.Receiver });
            payload.audience = audience;

            var notification = new Notification();
            payload.notification = notification;
            var androidNotification = new AndroidNotification().setAlert_type(1);
            notification.setAndroid(androidNotification);
            var iosNotification = new IosNotification().setSound("default");
            notification.setIos(iosNotification);

            // For Content {"Content":"Hi","Extras":{"id":"7"}} both alerts read Hi and both
            // notifications carry extra id=7; for plain text Hi there are no extras.
            _Message msg = _Message.Parse(message.Content);
            androidNotification.setAlert(msg.Content);
            iosNotification.setAlert(msg.Content);
            if (msg.Extras != null)
            {
                foreach (var pair in msg.Extras)
                {
                    androidNotification.AddExtra(pair.Key, pair.Value);
                    iosNotification.AddExtra(pair.Key, pair.Value);
                }
            }
            MessageResult result;
            try
            {
                result = client.SendPush(payload);
                // The exception thrown for a non-OK result is not an APIRequestException, so it
                // passes the catch below unchanged.
                if (!result.isResultOK())
                {
                    throw new Exception(result.ToString());
                }
            }
            catch (APIRequestException ex)
            {
                throw new Exception(string.Format("推送消息时出现问题，错误号:{0},错误消息{1}", ex.ErrorCode, ex.ErrorMessage));
            }
        }

        private class _Message
        {
            public string Content { get; set; }
            public Dictionary<string, string> Extras { get; set; }
            public static _Message Parse(string text)
            {
                // Content must be non-null; only text whose first character is { is treated as
                // JSON with Content and Extras fields.
                if (!text.StartsWith("{"))
                {
                    return new _Message { Content = text };
                }
                else
                {
                    return new JavaScriptSerializer().Deserialize<_Message>(text);
                }
            }
        }
    }
}
