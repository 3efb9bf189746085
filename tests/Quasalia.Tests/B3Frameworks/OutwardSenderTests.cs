using System;
using System.IO;
using System.Linq;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using QUASALIA.B3Frameworks.BL;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.BO.NamedValueTemplate;
using Xunit;

namespace Quasalia.Tests.B3Frameworks {

    /// <summary>External messages as the code makes them, sent by the queue task to the stand-ins of their services; 009's push and customer-service calls.</summary>
    public sealed partial class B3FrameworksBLTests {

        private static ExternalMessage[] MessagesTo(string receiver) {
            var query = new DmoQuery(typeof(ExternalMessage));
            query.Where.Conditions.Add(DQCondition.EQ("Receiver", receiver));
            query.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID"));
            using (var session = Dmo.NewSession()) {
                return session.ExecuteList(query).Cast<ExternalMessage>().ToArray();
            }
        }

        [Fact]
        public void AnAlarmBecomesAMessageOfEachSendType() {
            if (RanInSite()) return;
            var messages = BIFactory.Create<IExternalMessageBL>();
            var phone = "139" + DateTime.Now.Ticks.ToString().Substring(10, 8);
            var alarm = new AlarmMessage { Username = "tester", Phone = phone, Content = "冷库温度过高" };
            Assert.Equal("未设置报警消息发送方式", Error(() => messages.InsertAlarmMessage(alarm)));
            try {
                SetConfig("AlarmMessageSendTypes", new[] { 4 });
                Assert.Equal("不认识的报警消息发送方式:4", Error(() => messages.InsertAlarmMessage(alarm)));
                SetConfig("AlarmMessageSendTypes", new[] { 1 });
                messages.InsertAlarmMessage(alarm);
            } finally {
                SetConfig("AlarmMessageSendTypes", null);
            }
            var sms = Assert.Single(MessagesTo(phone));
            Assert.Equal(new object[] { ExternalMessageType.短信, "tester", "冷库温度过高" }, new object[] { sms.Type, sms.ReceiverName, sms.Content });
        }

        /// <summary>009's Bpns over Rest.aspx as the logged-in user: his device keys, each once, kept in the site's config/devicekeys.</summary>
        [Fact]
        public void DeviceKeysAreAttachedToTheUser() {
            foreach (var key in new[] { "dk1", "dk2", "dk1" }) {
                Assert.Equal("{\"id\":1,\"result\":null}", Rest("MainSystem/Rpcs/Bpns/AttachDeviceKey", "\"" + key + "\""));
            }
            Assert.Equal("dk1:dk2", File.ReadAllText(Path.Combine(mSite.App.Root, "config", "devicekeys", "tester")));
        }
    }
}
