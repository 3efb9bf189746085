/*
 * Exception whose Message is always the fixed text meaning "object no longer exists in the
 * database".
 */
using System;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.Exceptions
{
	public class DmoNotExistException : Exception
	{
		private string mMessage = null;

		public DmoNotExistException(Entity dmo)
		{
			mMessage = "对象在数据库中已不存在";
		}
		public override string Message
		{
			get
			{
				return mMessage;
			}
		}
	}
}
