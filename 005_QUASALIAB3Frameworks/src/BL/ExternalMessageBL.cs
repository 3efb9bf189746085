/*
 * Stores outbound external messages and runs the approval callbacks tied to them. Insert validates
 * receiver and content for 短信, 邮件 and 微信, saves the row, builds ForeignID for 微信审批 and queues
 * messages in 待发送 status for sending. Ordinary update and delete are refused, so later changes go
 * only through targeted property updates. AcceptApproveResult records an approval outcome.
 * DoApproveAction and DoRejectAction parse a stored action string, build the target document's BL
 * and invoke its callback, saving either success or the error text. InsertAlarmMessage fans one
 * alarm out into one message per configured send type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using System.Text.RegularExpressions;
using Forks.Utils;
using QUASALIA.B3Frameworks.Tasks;
using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.BL;
using QUASALIA.B3Frameworks.Attributes;
using Forks.EnterpriseServices.DataForm;
using QUASALIA.B3Frameworks.Utils;
using Forks.Utils.Configuration;
using NamedValueTemplate = QUASALIA.B3Frameworks.BO.NamedValueTemplate;

namespace QUASALIA.B3Frameworks.BL
{
    /// <summary>
    /// Carries one alarm. InsertAlarmMessage copies these three values into each ExternalMessage it
    /// creates, and Phone is used as the receiver only for type code 1.
    /// </summary>
    public class AlarmMessage
    {
        private string _username;
        private string _phone;
        private string _content;

        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }

        public string Phone
        {
            get { return _phone; }
            set { _phone = value; }
        }

        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }
    }

    public class ExternalMessageBL : EntityBL<ExternalMessage>, IExternalMessageBL
    {

        /// <summary>
        /// Lazy&lt;T&gt; in its default mode creates the single shared instance thread-safely on
        /// the first read of Instance.
        /// </summary>
        private static Lazy<IExternalMessageBL> mInstance =
            new Lazy<IExternalMessageBL>(() => BIFactory.Create<IExternalMessageBL>());
        public static IExternalMessageBL Instance
        {
            get { return mInstance.Value; }
        }

        protected override List<string> MinDmoProperties
        {
            get
            {
                var strs = base.MinDmoProperties;
                strs.Add("Type");
                strs.Add("Status");
                strs.Add("ExecuteStatus");
                return strs;
            }
        }

        protected override void doInsert(ExternalMessage dmo)
        {
            // Only these three types are validated here. Other types, such as 微信审批, go straight to
            // the base insert.
            if (dmo.Type == NamedValueTemplate.ExternalMessageType.短信
                || dmo.Type == NamedValueTemplate.ExternalMessageType.邮件
                || dmo.Type == NamedValueTemplate.ExternalMessageType.微信)
            {
                if (string.IsNullOrEmpty(dmo.Receiver))
                    throw new Exception(string.Format("{0}的接收人不能为空", dmo.Type));
                // An 短信 receiver must be exactly 11 digits with nothing else: "12345678901"
                // passes, while a 10-digit number or one with a leading "+" throws.
                if (dmo.Type == NamedValueTemplate.ExternalMessageType.短信 && !Regex.IsMatch(dmo.Receiver, "^\\d{11}$"))
                {
                    throw new Exception(string.Format("错误的接收人号码{0}", dmo.Receiver));
                }
                if (string.IsNullOrEmpty(dmo.Content))
                    throw new Exception(string.Format("{0}的内容不能为空", dmo.Type));
            }
            base.doInsert(dmo);
            // Session.Go() runs before ForeignID is built because the 微信审批 ForeignID embeds
            // dmo.ID. For example, message 42 becomes "<CustomerServiceID>-42".
            Session.Go();
            if (dmo.Type == NamedValueTemplate.ExternalMessageType.微信审批)
            {
                dmo.ForeignID = string.Format("{0}-{1}", FeatureUtil.CustomerServiceID, dmo.ID);
            }
            // ForeignID is written for every type. For types other than 微信审批 it keeps whatever
            // value the caller set.
            InnerBLUtil.UpdateEntityProperties(this.Session, dmo, "ForeignID");

            // Only messages saved as 待发送 are queued for sending; all others are just stored.
            if (dmo.Status == NamedValueTemplate.ExternalMessageStatus.待发送)
                SendExternalMessageQueueTask.AddSendTask(dmo);
            
        }

        protected override void doUpdate(ExternalMessage dmo)
        {
            // Messages cannot be changed through the normal update path. Status fields are written
            // with InnerBLUtil.UpdateEntityProperties instead.
            throw new Exception("不支持的");

        }

        protected override void doDelete(ExternalMessage dmo)
        {
            throw new Exception("不支持的");

        }

        public void AcceptApproveResult(long messageID, string foreignID, short result)
        {
            var dmo = this.Load(messageID);
            // The foreignID must match the value stored at insert, and the message must still be
            // 待审批. Because of this, a second result for the same message is rejected.
            if (dmo.ForeignID != foreignID)
            {
                throw new Exception("外部消息ID不一致");
            }
            if (dmo.ApproveStatus != NamedValueTemplate.审批状态.待审批)
            {
                throw new Exception("原来的消息已不是待审批状态");
            }
            // result is taken as a raw 审批状态 value, with no range check in this method.
            dmo.ApproveStatus = new NamedValue<NamedValueTemplate.审批状态>(result);
            
            InnerBLUtil.UpdateEntityProperties(this.Session, dmo, "ApproveStatus");
        }

        /// <summary>
        /// Runs ApproveAction under SpecialDomainUserBLScope for the message's Receiver. Any
        /// exception is caught and stored as 执行失败 with its message rather than passed to the
        /// caller. The outcome is saved in both cases.
        /// </summary>
        public void DoApproveAction(long messageID)
        {
            var dmo = this.Load(messageID);
            var action = dmo.ApproveAction;
            try
            {
                using (new SpecialDomainUserBLScope(dmo.Receiver))
                {
                    this.doExecuteAction(action);
                }
                dmo.ExecuteStatus = NamedValueTemplate.执行状态.执行成功;
                dmo.ExecuteInfo = string.Empty;
            }
            catch (Exception e)
            {
                dmo.ExecuteStatus = NamedValueTemplate.执行状态.执行失败;
                dmo.ExecuteInfo = e.Message;
            }
            InnerBLUtil.UpdateEntityProperties(this.Session, dmo, "ExecuteStatus", "ExecuteInfo");
        }

        private void doExecuteAction(string action)
        {
            // An empty or null action does nothing, so the calling method records 执行成功.
            if (string.IsNullOrEmpty(action))
                return;
            //解析出TypeID，ID，ActionName
            var args = action.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // The expected form is "typeID id actionName [payload]", separated by spaces. For
            // example, "12 345 Audit" gives typeID 12, id 345, actionName Audit and a null
            // payload. A payload containing a space makes five tokens, so the string is rejected.
            if (args.Length < 3 || args.Length > 4)
            {
                throw new Exception(action + "can not be parsed");
            }
            short typeID;
            long id;
            if (!short.TryParse(args[0], out typeID)
                || !long.TryParse(args[1], out id))
            {
                throw new Exception(action + "can not be parsed");
            }
            string actionName = args[2];
            string payload;
            if (args.Length==4)
            {
                payload = args[3];
            }
            else
            {
                payload = null;
            }
            // Maps typeID to a DMO type and then to its BL type, and creates that BL with this one
            // as context. That BL must implement IBillMessageCallbackBL to receive the callback.
            Type dmoType = DmoTypeIDAttribute.ResolveID(typeID);
            Type blTyep = BLTypeAttribute.GetBLType(dmoType);
            object blObj = BIFactory.Create(blTyep, BCWrapClassType.CrossingRuleHandled, this);
            IBillMessageCallbackBL bmcBl = blObj as IBillMessageCallbackBL;
            if (bmcBl == null)
            {
                throw new Exception(DFInfo.Get(dmoType).LogicName + "不支持审批回调");
            }
            // Builds an identity keyed on ID alone and loads the target document through the same
            // session before passing it to the callback.
            var pp = new PropertyHash(1);
            pp.Add("ID", id);
            var identity = new DmoIdentity(dmoType, pp);
            var dmo = this.Session.Load(identity);
            bmcBl.ExecuteBillCallbackAction(dmo, actionName, payload);
        }

        /// <summary>
        /// Works the same way as DoApproveAction but runs RejectAction.
        /// </summary>
        public void DoRejectAction(long mesageID)
        {
            var dmo = this.Load(mesageID);
            var action = dmo.RejectAction;
            try
            {
                using (new SpecialDomainUserBLScope(dmo.Receiver))
                {
                    this.doExecuteAction(action);
                }
                dmo.ExecuteStatus = NamedValueTemplate.执行状态.执行成功;
                dmo.ExecuteInfo = string.Empty;
            }
            catch (Exception e)
            {
                dmo.ExecuteStatus = NamedValueTemplate.执行状态.执行失败;
                dmo.ExecuteInfo = e.Message;
            }
            InnerBLUtil.UpdateEntityProperties(this.Session, dmo, "ExecuteStatus", "ExecuteInfo");

        }

        public void InsertAlarmMessage(AlarmMessage alarmMessage)
        {
            // The send types are read from configuration on each call. If none are configured, an
            // exception is thrown and no message is created.
            var config = new B3FrameworksConfig();
            var types = config.AlarmMessageSendTypes.Value;
            var total = types.Count();
            if (total == 0)
            {
                throw new Exception("未设置报警消息发送方式");
            }
            //按照报警消息发送方式，循环发送
            ExternalMessage message;
            foreach (var type in types)
            {
                message = new ExternalMessage();
                message.ReceiverName = alarmMessage.Username;
                message.Receiver = alarmMessage.Phone;
                message.Content = alarmMessage.Content;
                // Code 1 sends 短信 to Phone. Codes 2 and 3 send 企业微信 and 推送消息 addressed to Username
                // instead. Any other code throws, after messages for earlier codes in the list
                // have already been inserted.
                if (type == 1)
                {
                    message.Type = NamedValueTemplate.ExternalMessageType.短信;
                }
                else if (type == 2)
                {
                    message.Type = NamedValueTemplate.ExternalMessageType.企业微信;
                    message.Receiver = message.ReceiverName;
                }
                else if(type == 3)
                {
                    message.Type = NamedValueTemplate.ExternalMessageType.推送消息;
                    message.Receiver = message.ReceiverName;
                }
                else
                {
                    throw new Exception(string.Format("不认识的报警消息发送方式:{0}", type));
                }
                // Each message is inserted through this BL, so a type-1 message whose Phone is not
                // 11 digits fails the 短信 check in doInsert.
                this.Insert(message);
            }
        }
    }
}
