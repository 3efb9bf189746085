/*
 * Turns an Error returned by a remote call into a local exception. The base message is the remote
 * message, and an inner exception carries the full formatted report. The three remote parts are
 * also kept as separate read-only properties.
 */
using System;
using Forks.EnterpriseServices.Messaging;
using System.Security.Permissions;

namespace FendaVan.WebPluginFramework.Messaging
{
    ///<summary>
    /// 封装调用<see cref="RemoteBL.Call(string,Forks.EnterpriseServices.DomainSpace)"/>失败时的信息。
    ///</summary>
    public class WpfRemoteException : WpfException
    {
        ///<summary>
        /// 用远程调用返回的<see cref="Error"/>初始化本类的新实例。
        ///</summary>
        ///<param name="error"></param>
        public WpfRemoteException(Error error)
            : base(error.Message, new Exception(buildMessage(error)))
        {
            RemoteExceptionType = error.ExceptionType;
            RemoteErrorMessage = error.Message;
            RemoteStackTrace = error.StackTrace;
        }

        private static string buildMessage(Error error)
        {
            // Produces a tagged header followed by the remote exception type, the message and the
            // stack trace, each on its own indented line under a label.
            return string.Format("[RemoteBL] 远程错误，详细信息：\n  远程异常：{0}\n  远程错误信息：\n  {1}\n  远程错误位置：\n{2}",
                                 error.ExceptionType, error.Message, error.StackTrace);
        }

        ///<summary>
        /// 远程异常类型。
        ///</summary>
        public String RemoteExceptionType { get; private set; }

        ///<summary>
        /// 远程异常消息（即异常的Message属性）。
        ///</summary>
        public String RemoteErrorMessage { get; private set; }

        ///<summary>
        /// 远程异常堆栈信息。
        ///</summary>
        public String RemoteStackTrace { get; private set; }
    }
}
