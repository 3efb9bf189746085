/*
 * Sends business-logic calls to remote services. PrepMessage wraps a DomainSpace in a Message with
 * a fresh Guid ID in "N" form (32 hex digits, no hyphens) and a user tag. It uses the internal
 * user's tag when there is no current context or no current user. Call sends synchronously and
 * copies the returned space back into the caller's space. The queue methods send a copy of the
 * space, and RestCall goes through ServerFacade with the same user-tag rule.
 */
using System;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.Messaging;
using Forks.EnterpriseServices;
using FendaVan.WebPluginFramework.Messaging;
using Forks.JsonRpc.Client;

namespace FendaVan.WebPluginFramework
{
	///<summary>实现远程业务逻辑调用功能。</summary>
    public static class RemoteBL
	{
		static Message PrepMessage( DomainSpace space )
		{
		    string msgID = Guid.NewGuid().ToString("N");
            string userTag;
		    //内部系统调用
		    if (BLContext.Current == null || BLContext.Current.User == null)
		    {
		        userTag = WpfUser.InternalUserTag.ToString("N");
		    }
            else
		    {
		        userTag = BLContext.User.UserTag.ToString("N");
		    }
            return new Message(msgID, space, userTag) { Sender = Wpf.SubSystem };
		}

		/// <summary>调用指定的业务逻辑。</summary>
		public static void Call( String cmdUrl, DomainSpace space )
		{
            //使用同步URL Switch
            Message msg = Wpf.MessageSwitch.Send(cmdUrl, PrepMessage(space));
			//服务端传回最终获得了状态的DomainSpace
			space.CopyFrom(msg.Space);
			// The space is copied back before this check, so the caller's space reflects the
			// remote state even when the exception is thrown.
			if( msg.Error != null )
			{
			    throw new WpfRemoteException(msg.Error);
			}
		}

        internal static Message PrepQueueMessage(DomainSpace space)
        {
            //修改space为临时变量，不影响业务逻辑获得命令处理结果
            DomainSpace newSpace = new DomainSpace();
            newSpace.CopyFrom(space);
            return PrepMessage(newSpace);
        }

		///<summary>
		/// 在业务逻辑事务完成后，自动调用指定的队列业务逻辑。
		///</summary>
		public static void QueueSend( String cmdUrl, DomainSpace space )
		{
		    Wpf.MessageSwitch.QueueSend(cmdUrl, PrepQueueMessage(space));
		}

		///<summary> 除队列业务逻辑信息外，传递回调业务逻辑类型。 </summary>
		public static void QueueSendCallback<T>( String cmdPath, DomainSpace space )
            where T : IRemoteBLCallback, new()
		{
			Message msg = PrepQueueMessage( space );
		    // The adapter type, not T itself, is registered as the callback.
		    Wpf.MessageSwitch.QueueSend(cmdPath, msg, typeof(RemoteBLCallbackAdapter<T>));
		}

        #region REST/JSON-RPC 调用

	    ///<summary>
	    /// 执行一个REST/JSON-RPC调用。
	    ///</summary>
	    ///<remarks>将出现异常，简化调用。</remarks>
	    public static T RestCall<T>(string method, params object[] args)
	    {
	        string userTag;
	        //内部系统调用
	        if (BLContext.Current == null || BLContext.Current.User == null)
	        {
	            userTag = WpfUser.InternalUserTag.ToString("N");
	        }
	        else
	        {
	            userTag = BLContext.User.UserTag.ToString("N");
	        }
	        return ServerFacade.Call<T>(userTag, method, args);
	    }

	    ///<summary>
	    /// 执行一个REST/JSON-RPC调用，不返回结果。
	    ///</summary>
	    ///<remarks>将出现异常，简化调用。</remarks>
	    public static void RestCallProc(string method, params object[] args)
	    {
            // The result is requested as object and then discarded.
            RestCall<object>(method,args);
	    }

        #endregion
    }
}
