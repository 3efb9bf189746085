/*
 * Turns failures of business interface methods into exceptions whose message names the operation.
 * The plugin asks for an Exception handler only on interface wrappers of methods that carry
 * LogicNameAttribute. That handler wraps the caught exception in FriendlyBLErrorException using
 * the method's logic name and throws it.
 */
using System;
using System.Collections.Generic;
using Forks.EnterpriseServices.BusinessInterfaces;
using System.Reflection.Emit;
using Forks.Utils;
using Forks.EnterpriseServices;
using Forks.Utils.Collections;

namespace FendaVan.WebPluginFramework
{
    [Serializable]
    public sealed class FriendlyBLErrorException : Exception
    {
        /// <summary>
        /// The message is the operation in quotes, the Chinese text for failed and reason, a
        /// newline, then the inner message. For operate "Save" and inner message "x" it reads
        /// 'Save'失败，原因： with x on the next line.
        /// </summary>
        public FriendlyBLErrorException(Exception innerException, string operate)
            : base("'" + operate + "'失败，原因：\n" + innerException.Message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor, needed so the [Serializable] exception can be deserialized.
        /// </summary>
        private FriendlyBLErrorException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    internal sealed class FriendlyBLErrorPlugin : IBIPlugin
    {
        public void EmitAfterBody(ILGenerator ilgen, BMGenContext mContext)
        {
        }

        public void EmitBeforeBody(ILGenerator ilgen, BMGenContext mContext)
        {
        }

        public void EmitConstructor(ILGenerator ilgen, BMGenContext mContext, Type[] conSign)
        {
        }

        public void EmitDefaultConstructor(ILGenerator ilgen, BMGenContext mContext)
        {
        }

        public void EmitFinally(ILGenerator ilgen, BMGenContext mContext)
        {
        }

        public void EmitInit(ILGenerator ilgen, BMGenContext context)
        {
        }

        public IEnumerable<Type[]> GetConstructors(BMGenContext context)
        {
            return EnumerableUtil.Null<Type[]>();
        }

        public IEnumerable<Type> GetExceptionHandlers(BMGenContext context)
        {
            if(context.WrapType == BCWrapClassType.Interface && context.BIMethod.IsDefined(typeof(LogicNameAttribute), true))
                return new Type[] { typeof(Exception) };
            return Type.EmptyTypes;
        }

        public bool EmitExceptionHandler(ILGenerator ilgen, BMGenContext context, Type type)
        {
            // The caught exception must already be on the stack, because the constructor takes
            // (Exception, string) and the logic name is pushed second.
            ilgen.Emit(OpCodes.Ldstr, LogicNameAttribute.GetLogicName(context.BIMethod));
            ilgen.Emit(OpCodes.Newobj, ReflectionUtil.EGetConstructor<Exception, string>(typeof(FriendlyBLErrorException)));
            ilgen.Emit(OpCodes.Throw);
            return true;
        }
    }
}
