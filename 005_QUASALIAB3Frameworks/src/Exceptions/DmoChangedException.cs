/*
 * Exception whose Message is always the fixed text meaning "object has changed or does not exist",
 * whatever entity is passed in.
 */
using System;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.Exceptions
{
    public class DmoChangedException : ApplicationException
    {
        private string mMessage = null;

        public DmoChangedException(Entity dmo = null)
        {
            mMessage = "对象已改变或不存在";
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
