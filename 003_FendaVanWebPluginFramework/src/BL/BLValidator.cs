using Forks.EnterpriseServices;
using Forks.Utils;
using System;

namespace FendaVan.WebPluginFramework.BL
{
    /// <summary>
    /// 参数检查的exception 
    /// </summary>
    [Serializable]
    public class BLValidationException : ForksLibException
    {
        ///<summary>
        ///Initializes a new instance of the BLValidationException class.
        ///</summary>
        public BLValidationException() : base() { }
        ///<summary>
        ///Initializes a new instance of the BLValidationException class with a specified error message.
        ///</summary>
        public BLValidationException(string message) : base(message) { }
        ///<summary>
        ///Initializes a new instance of the BLValidationException class with a formatted error message.
        ///</summary>
        public BLValidationException(string fmt, params object[] args) : base(fmt, args) { }
        ///<summary>
        ///Initializes a new instance of the BLValidationException class with a specified error message and a reference to the inner exception that is the cause of this exception.
        ///</summary>
        public BLValidationException(string message, Exception inner) : base(message, inner) { }

        public BLValidationException(Exception inner, string fmt, params object[] args) : base(inner, fmt, args) { }

        ///<summary>
        ///Initializes a new instance of the BLValidationException class with serialized data.
        ///</summary>
        protected BLValidationException(
        System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    public class InternalUserValidator : IBLValidator
    {
        public void Validate(IBMContext context, DomainSpace space)
        {
            if (!context.User.IsInternal)
            {
                throw new BLValidationException("内部操作");
            }
        }
    }

    public class RoleValidator : IBLValidator
    {
        private readonly string Role;

        public RoleValidator(string role)
        {
            Role = role;
        }

        public void Validate(IBMContext context, DomainSpace space)
        {
            if (!context.User.IsInRole(Role))
            {
                throw new BLValidationException("您缺少必要的权限执行此项操作:" + Role);
            }
        }
    }
}
