using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Script.Serialization;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.QUASALIAClients;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils;
using Forks.Utils.Configuration;
using QUASALIA.B3Frameworks;
using QUASALIA.B3Frameworks.BL;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.BO.NamedValueTemplate;
using Xunit;

namespace Quasalia.Tests.B3Frameworks {

    /// <summary>A stand-in of stubs/ (a Python script or a Mono program) on a free port of 127.0.0.1, keeping what it receives in a file of its own.</summary>
    public sealed class StandIn : IDisposable {
        public readonly int Port;
        private readonly string mFile = Path.GetTempFileName();
        private readonly Process mProcess;

        public StandIn(string program, params string[] arguments) {
            Port = Quasalia.TestHost.WebApp.FreePort();
            var root = Path.GetDirectoryName(typeof(StandIn).Assembly.Location);
            while (!File.Exists(Path.Combine(root, "Quasalia.slnx"))) root = Path.GetDirectoryName(root);
            mProcess = Process.Start(new ProcessStartInfo(program.EndsWith(".py") ? "python3" : "mono",
                string.Join(" ", new[] { Path.Combine(root, program), "--port", Port.ToString(), "--out", mFile }.Concat(arguments))) { UseShellExecute = false });
            for (var i = 0; ; i++) {
                try {
                    using (new TcpClient("127.0.0.1", Port)) return;
                } catch (SocketException) when (i < 100 && !mProcess.HasExited) {
                    Thread.Sleep(100);
                }
            }
        }

        public string Url {
            get { return "http://127.0.0.1:" + Port + "/"; }
        }

        /// <summary>What it has received, once that is count things (it waits up to 30 s for them).</summary>
        public Dictionary<string, object>[] Received(int count) {
            for (var i = 0; i < 300 && File.ReadAllLines(mFile).Length < count; i++) Thread.Sleep(100);
            return File.ReadAllLines(mFile).Select(line => (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(line)).ToArray();
        }

        public void Dispose() {
            if (!mProcess.HasExited) mProcess.Kill();
            mProcess.WaitForExit();
        }
    }

    /// <summary>A bill BL of another system whose notices its department's approvers also approve on WeChat.</summary>
    [BusinessInterface(typeof(WeChatApprovedNoticeBL))]
    public interface IWeChatApprovedNoticeBL : INoticeBL {
    }

    public class WeChatApprovedNoticeBL : NoticeBL, IWeChatApprovedNoticeBL {
        protected override bool HasWorkFlowWeChatApproveFeature {
            get { return true; }
        }
    }

    /// <summary>
    /// External messages as the code makes them, sent by the queue task to the stand-ins of their services (the rows say how
    /// it went); 009's pushes to the devices of a user and its complaints forwarded to customer service.
    /// </summary>
    public sealed partial class B3FrameworksBLTests {

        private object InSite(string test, params string[] args) {
            return mSite.App.BehindLicence((Func<string, string, string[], object>)RunWith, mSite.Ticket, test, args);
        }

        private static object RunWith(string ticket, string test, string[] args) {
            using (var inSite = new B3FrameworksBLTests(ticket)) {
                return typeof(B3FrameworksBLTests).GetMethod(test, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(inSite, args);
            }
        }

        /// <summary>In the site: sets the configuration item (Type.Property) to the value, returns the value it had.</summary>
        private object Configure(string name, string value) {
            new B3FrameworksConfig();
            new Quasalia.MainSystem.MainSystemConfig();
            var item = ConfigurationCenter.Default[name];
            var old = item.Value;
            item.Value = value;
            return old;
        }

        /// <summary>Points the site's IOC object at the stand-in: the first match of the pattern in its file becomes the replacement.</summary>
        private void PointAt(string ioc, string pattern, string replacement) {
            var file = Path.Combine(mSite.App.Root, "config", "ioc", ioc + ".xml");
            File.WriteAllText(file, new Regex(pattern).Replace(File.ReadAllText(file), replacement, 1));
        }

        /// <summary>In the site: each message whose field has the value, as the queue task left it (it waits for the task): type, receiver, status and what the sender said.</summary>
        private static string Sent(string field, object value) {
            var query = new DmoQuery(typeof(ExternalMessage));
            query.Where.Conditions.Add(DQCondition.EQ(field, value));
            query.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID"));
            for (var i = 0; ; i++) {
                using (var session = Dmo.NewSession()) {
                    var messages = session.ExecuteList(query).Cast<ExternalMessage>().ToList();
                    if (i == 300 || messages.All(m => m.Status != ExternalMessageStatus.待发送))
                        return string.Join("\n", messages.Select(m => string.Join(" ", m.Type, m.Receiver, m.Status, m.SendInfo)));
                }
                Thread.Sleep(100);
            }
        }

        /// <summary>In the site: an alarm to the user tester sent the ways that the types (comma-separated) say; the error, or its messages.</summary>
        private string Alarm(string types, string content) {
            SetConfig("AlarmMessageSendTypes", types.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray());
            try {
                BIFactory.Create<IExternalMessageBL>().InsertAlarmMessage(new AlarmMessage { Username = "tester", Phone = "13900001111", Content = content });
            } catch (Exception e) {
                return (e is FriendlyBLErrorException ? e.InnerException : e).Message;
            } finally {
                SetConfig("AlarmMessageSendTypes", null);
            }
            return Sent("Content", content);
        }

        [Fact]
        public void AnAlarmGoesBySmsAndPushAndFailsWithTheReasonWhileTheirServicesAreDown() {
            Assert.Equal("未设置报警消息发送方式", InSite(nameof(Alarm), "", "冷库温度过高"));
            Assert.Equal("不认识的报警消息发送方式:4", InSite(nameof(Alarm), "4", "冷库温度过高"));
            using (var push = new StandIn("stubs/JPush/pushservice.py"))
            using (var sms = new StandIn("stubs/SmsService/bin/Release/SmsService.exe")) {
                Environment.SetEnvironmentVariable("JPUSH_API_URL", push.Url + "v3/push");
                PointAt("SMSender", @"127\.0\.0\.1:\d+", "127.0.0.1:" + sms.Port);
                Assert.Equal("短信 13900001111 发送成功 \n推送消息 tester 发送成功 ", InSite(nameof(Alarm), "1,3", "1号冷库温度过高"));
                var text = Assert.Single(sms.Received(1));
                Assert.Equal(new object[] { "quasalia", "13900001111", "1号冷库温度过高" }, new[] { text["userName"], text["receiver"], text["content"] });
                var payload = Assert.Single(push.Received(1));
                var android = (Dictionary<string, object>)((Dictionary<string, object>)payload["notification"])["android"];
                Assert.Equal(new object[] { "tester", "1号冷库温度过高", 1 }, new[] { ((object[])((Dictionary<string, object>)payload["audience"])["tag"]).Single(), android["alert"], android["alert_type"] });
            }
            // Mono's WCF client says no more than this of a refused connection.
            Assert.Equal("短信 13900001111 发送失败 System error.\n推送消息 tester 发送失败 Error: ConnectFailure (Connection refused)",
                InSite(nameof(Alarm), "1,3", "2号冷库温度过高"));
        }

        /// <summary>In the site: a message of the type (a name of ExternalMessageType) to the receiver, inserted as a caller does; its messages to that receiver.</summary>
        private string Send(string type, string receiver, string subject, string template, string content) {
            BIFactory.Create<IExternalMessageBL>().Insert(new ExternalMessage {
                Type = (NamedValue<ExternalMessageType>)typeof(ExternalMessageType).GetField(type).GetValue(null),
                Receiver = receiver, ReceiverName = "张三", Subject = subject, ContentTemplate = template, Content = content
            });
            return Sent("Receiver", receiver);
        }

        [Fact]
        public void AMailGoesToTheMailServer() {
            using (var mail = new StandIn("stubs/MailSink/mailsink.py")) {
                PointAt("MailSender", @"Port=""\d+""", "Port=\"" + mail.Port + "\"");
                Assert.Equal("邮件 zhang@localhost 发送成功 ", InSite(nameof(Send), "邮件", "zhang@localhost", "月报", null, "本月产量见附表"));
                var kept = Assert.Single(mail.Received(1));
                Assert.Equal(new object[] { "erp@localhost", "张三 <zhang@localhost>", "月报", "本月产量见附表" }, new[] { kept["From"], kept["To"], kept["Subject"], ((string)kept["Text"]).Trim() });
            }
        }

        [Fact]
        public void AnAliyunSmsIsSignedWithTheKeysOfTheConfiguration() {
            using (var aliyun = new StandIn("stubs/AliyunSms/aliyunsms.py")) {
                InSite(nameof(Configure), "QUASALIA.B3Frameworks.B3FrameworksConfig.AliyunSMSServiceUrl", aliyun.Url);
                Assert.Equal("阿里云短信 13900002222 发送成功 ", InSite(nameof(Send), "阿里云短信", "13900002222", null, "SMS_1001", "{\"code\":\"4321\"}"));
                var kept = Assert.Single(aliyun.Received(1));
                Assert.Equal(new object[] { "13900002222", "肉联厂", "SMS_1001", "4321" },
                    new[] { kept["PhoneNumbers"], kept["SignName"], kept["TemplateCode"], ((Dictionary<string, object>)kept["TemplateParam"])["code"] });
                var secret = (string)InSite(nameof(Configure), "QUASALIA.B3Frameworks.B3FrameworksConfig.AliyunSMSAccessSecret", "wrong");
                try {
                    Assert.Equal("阿里云短信 13900003333 发送失败 SignatureDoesNotMatch:Specified signature is not matched with our calculation.",
                        InSite(nameof(Send), "阿里云短信", "13900003333", null, "SMS_1001", "{}"));
                } finally {
                    InSite(nameof(Configure), "QUASALIA.B3Frameworks.B3FrameworksConfig.AliyunSMSAccessSecret", secret);
                }
            }
        }

        /// <summary>
        /// In the site: the site's ticket for the WeChat service at the url (got as Tools/QUASALIAServiceTicketManage gets it); a
        /// notice entering its work flow, whose approver gets an approval request on WeChat; a WeChat message to him and one
        /// to a user of no WeChat. Their messages.
        /// </summary>
        private string ApproveOnWeChat(string url, string approver) {
            SetConfig("WeichatTransferServiceUrl", url);
            SetConfig("WorkFlowWeChatApproveEnabled", true);
            try {
                var tickets = BIFactory.Create<IBWPClientBL>();
                var ticket = new QUASALIAServiceTicket { Name = "微信", Url = url, Username = "wechat", RequestID = Guid.NewGuid().ToString("N") };
                tickets.CreateTicket(ticket);
                tickets.Success(ticket, new QUASALIAClient(url, "").Call<string>("/MainSystem/MainSystem/Rpcs/DeviceAuthenticationRpc/GetTicket", ticket.RequestID));

                var department = Insert<IDepartmentBL, Department>(new Department { Name = "质检部", Code = "Q" + mDivisions });
                var writer = NewStaff(department);
                NewStaff(department, approver);
                var group = Insert<IDomainUserGroupBL, DomainUserGroup>(new DomainUserGroup { Name = "质检", RoleSchema = "employee" });
                NoticeWorkFlow(department, writer, approver);
                var notices = BIFactory.Create<IWeChatApprovedNoticeBL>();
                var notice = NewNotice(notices, writer, department, group);
                using (new SpecialDomainUserBLScope(writer)) {
                    notices.EnterWorkFlow(notice);
                }
                Send("微信", approver, null, null, "请到仓库验货");
                return Sent("Receiver", approver) + "\n" + Send("微信", "nobody", null, null, "请到仓库验货");
            } finally {
                SetConfig("WeichatTransferServiceUrl", "");
                SetConfig("WorkFlowWeChatApproveEnabled", false);
            }
        }

        [Fact]
        public void AWorkFlowStepAsksItsApproverOnWeChat() {
            var approver = "wx" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var wechat = new StandIn("stubs/WeChatTransfer/wechat.py", "--user", approver)) {
                Assert.Equal(new[] { "微信审批 " + approver + " 发送成功 ", "微信 " + approver + " 发送成功 ", "微信 nobody 发送失败 用户名nobody没有在微信信息中注册" },
                    ((string)InSite(nameof(ApproveOnWeChat), wechat.Url + "Rest.aspx", approver)).Split('\n'));
                var received = wechat.Received(2);
                Assert.Equal(new[] { "ApproveMessageRpc/Insert", "ClientRpc/Send" }, received.Select(r => r["method"]));
                var request = (Dictionary<string, object>)((object[])received[0]["params"]).Single();
                Assert.Equal(new object[] { approver, "通知审批", "通知NO." }, new[] { request["Username"], request["Title"], ((string)request["Content"]).Substring(0, 5) });
                Assert.Equal(new object[] { approver, "请到仓库验货" }, (object[])received[1]["params"]);
            }
        }

        /// <summary>In the site: a message of the system to the user tester, cleaned at once (its push is on its way).</summary>
        private object MessageToTester(string text) {
            var messages = BIFactory.Create<IUserMessageBL>();
            messages.Insert(mUsers.Get("system").ID, new[] { BLContext.User.ID }, new CommonUserMessage { Text = text, DependOn = text });
            messages.CleanByDependOn(text);
            return null;
        }

        /// <summary>009's Bpns over Rest.aspx as the logged-in user: his device keys, each once, kept in the site's config/devicekeys; pushes to them.</summary>
        [Fact]
        public void AUsersMessagesArePushedToHisDevices() {
            using (var bpns = new StandIn("stubs/Bpns/bpns.py")) {
                InSite(nameof(Configure), "Quasalia.MainSystem.MainSystemConfig.BpnsServerUrl", bpns.Url);
                foreach (var key in new[] { "dk1", "dk2", "dk1" }) {
                    Assert.Equal("{\"id\":1,\"result\":null}", Rest("MainSystem/Rpcs/Bpns/AttachDeviceKey", "\"" + key + "\""));
                }
                Assert.Equal("dk1:dk2", File.ReadAllText(Path.Combine(mSite.App.Root, "config", "devicekeys", "tester")));
                Assert.Equal("{\"id\":1,\"result\":null}", Rest("MainSystem/Rpcs/Bpns/SendMessage", "\"tester\",\"下午停电\""));
                InSite(nameof(MessageToTester), "请盘点");
                var pushes = bpns.Received(2);
                Assert.Equal(new object[] { new object[] { "dk1", "dk2" }, "下午停电", "请盘点" }, new[] { pushes[0]["Devices"], pushes[0]["Data"], pushes[1]["Data"] });
                var apiKey = (string)InSite(nameof(Configure), "Quasalia.MainSystem.MainSystemConfig.BpnsApiKey", "other");
                try {
                    Assert.Contains("401:ApiKey不正确", Rest("MainSystem/Rpcs/Bpns/SendMessage", "\"tester\",\"下午停电\""));
                } finally {
                    InSite(nameof(Configure), "Quasalia.MainSystem.MainSystemConfig.BpnsApiKey", apiKey);
                }
            }
        }

        [Fact]
        public void AComplaintIsForwardedToCustomerService() {
            using (var service = new StandIn("stubs/CustomerService/customerservice.py")) {
                InSite(nameof(Configure), "Quasalia.MainSystem.MainSystemConfig.CustomerServiceUrl", service.Url);
                var info = "{\"CustomerServiceID\":8,\"Name\":\"王经理\",\"Mobile\":\"13900004444\",\"Job\":\"厂长\",\"Description\":\"磅秤不准\"}";
                Assert.Equal("{\"id\":1,\"result\":null}", Rest("MainSystem/Rpcs/CustomerServiceProxyRpc/ComplainReceive", info));
                Assert.Contains("您3分钟内已投诉过!请稍后再试", Rest("MainSystem/Rpcs/CustomerServiceProxyRpc/ComplainReceive", info));
                var kept = Assert.Single(service.Received(1));
                var forwarded = (Dictionary<string, object>)kept["info"];
                Assert.Equal(new object[] { "/MainSystem/C3Service/Rpcs/CustomerServicesRpc/ComplainReceive", 8, "王经理", "磅秤不准" },
                    new[] { kept["method"], forwarded["CustomerServiceID"], forwarded["Name"], forwarded["Description"] });
            }
        }
    }
}
