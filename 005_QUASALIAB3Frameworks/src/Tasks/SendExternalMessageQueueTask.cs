/*
 * Sends ExternalMessage records from the queue over SMS, mail, WeChat variants, Aliyun SMS or
 * push, and writes the outcome back to the message. AddSendTask records the message ID in a static
 * list and then queues the task. Execute dispatches on the message type, stores success or the
 * exception text, increments SendCount, saves the message and then removes its ID from that list.
 * GetMessageIDsInTask exposes the list so other code can see which messages are still waiting in
 * the queue.
 */
using System;
using System.Collections.Generic;
using FendaVan.WebPluginFramework.QueueTasks;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.IOC;
using Forks.EnterpriseServices.Ioc;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using QUASALIA.B3Frameworks.Utils;
using QUASALIA.B3Frameworks.BO.NamedValueTemplate;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3Frameworks.Tasks
{
    /// <summary>
    /// 发送外部消息的队列任务，用于发送短信、微信、邮件等
    /// </summary>
    public class SendExternalMessageQueueTask : ITask
    {
        private SendExternalMessageQueueTask(ExternalMessage message)
        {
            mMessage = message;
        }

        /// <summary>
        /// Shared by all tasks; AddSendTask and FinishTask lock on it. GetMessageIDsInTask returns
        /// this list itself rather than a copy.
        /// </summary>
        static List<long> mMessageIDsInQueueTask = new List<long>();
        internal static IEnumerable<long> GetMessageIDsInTask()
        {
            return mMessageIDsInQueueTask;
        }
        public ExternalMessage mMessage;

        public void Execute()
        {
            // An already-sent message returns before the try block, so nothing is saved, SendCount
            // is unchanged and FinishTask is not called for this ID.
            if (mMessage.Status == ExternalMessageStatus.发送成功)
            {
                return;
            }

            // Any exception from Send marks the message as failed and keeps the exception text in
            // SendInfo; a success clears SendInfo.
            try
            {
                Send();
                mMessage.SendInfo = string.Empty;
                mMessage.Status = ExternalMessageStatus.发送成功;
            }
            catch (Exception ex)
            {
                mMessage.Status = ExternalMessageStatus.发送失败;
                mMessage.SendInfo = ex.Message;
            }
            finally
            {
                // Runs on both success and failure, so SendCount counts attempts; for example, a
                // failed attempt followed by a successful one leaves SendCount at 2.
                mMessage.SendCount += 1;
                mMessage.SendTime = BLContext.Now;
                mMessage.ModifyTime = BLContext.Now;
                // The ID leaves the in-queue list only after the commit, so if Update or Commit
                // throws, FinishTask is not reached.
                using (var context = new TransactionContext())
                {
                    context.Session.Update(mMessage);
                    context.Commit();
                    FinishTask(mMessage.ID);
                }
            }
        }

        private void Send()
        {
            // A type that matches none of the branches sends nothing, and Execute then records the
            // message as sent successfully.
            if (mMessage.Type == ExternalMessageType.短信)
            {
                // SMS, mail and push senders are resolved from the IoC container by name on every
                // send.
                ISMSender senderAdapter = IocFactory.Create<ISMSender>("SMSender");
                senderAdapter.Send(mMessage);
            }
            else if (mMessage.Type == ExternalMessageType.邮件)
            {
                IMailSender mailAdaper = IocFactory.Create<IMailSender>("MailSender");
                mailAdaper.Send(mMessage);
            }
            else if (mMessage.Type == ExternalMessageType.微信)
            {
                var provider = new WechatSender();
                provider.Send(mMessage);
            }
            else if (mMessage.Type == ExternalMessageType.微信审批)
            {
                var provider = new WechatApproveSender();
                provider.Send(mMessage);
            }
            else if (mMessage.Type == ExternalMessageType.企业微信)
            {
                WeChatEntUtil.SendTextMessageByUsername(mMessage.Receiver, mMessage.Content);
            }
            else if (mMessage.Type == ExternalMessageType.阿里云短信)
            {
                // Aliyun SMS receives ContentTemplate and Content as separate arguments, unlike
                // the other senders, which take the whole message.
                new AliyunSMSSender().Send(mMessage.Receiver, mMessage.ContentTemplate, mMessage.Content);
            }
            else if (mMessage.Type == ExternalMessageType.推送消息)
            {
                IPushMessageSender messageSender = IocFactory.Create<IPushMessageSender>("PushMessageSender");
                messageSender.Send(mMessage);
            }
        }

        public string Name
        {
            get { return "发送外部消息No." + mMessage.ID; }
        }

        public static void AddSendTask(ExternalMessage dmo)
        {
            lock (mMessageIDsInQueueTask)
            {
                // The ID is added before queuing, so it is already visible through
                // GetMessageIDsInTask when the task starts. Adding the same ID twice keeps two
                // entries, and each FinishTask removes only one of them.
                mMessageIDsInQueueTask.Add(dmo.ID);
            }
            QueueTaskService.Add(new SendExternalMessageQueueTask(dmo));
        }
        private static void FinishTask(long externalMessageID)
        {
            lock (mMessageIDsInQueueTask)
            {
                mMessageIDsInQueueTask.Remove(externalMessageID);
            }
        }
    }
}
