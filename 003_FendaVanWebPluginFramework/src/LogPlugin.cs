/*
 * Generates IL that logs each call of a business method that takes a Dmo argument, recording
 * whether the call succeeded. EmitBeforeBody declares a bool local under "log_succ", EmitAfterBody
 * sets it true after the body, and the exception handler sets it false. The finally block then
 * passes the Dmo argument, the method's logic name and that flag to LogHelper.Log. Every step
 * checks Disabled, which gives the same answer for the same context, so the local is declared
 * exactly when the other steps use it.
 */
using System;
using System.Collections.Generic;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using System.Reflection.Emit;
using System.Reflection;
using Forks.Utils;
using Forks.Utils.Collections;
using Forks.EnterpriseServices.DomainObjects2;

namespace FendaVan.WebPluginFramework
{
    internal sealed class LogPlugin : IBIPlugin
    {
        public void EmitConstructor(ILGenerator ilgen, BMGenContext mContext, Type[] conSign)
        {
        }

        public void EmitDefaultConstructor(ILGenerator ilgen, BMGenContext mContext)
        {
        }

        public void EmitInit(ILGenerator ilgen, BMGenContext context)
        {
        }

        public void EmitFinally(ILGenerator ilgen, BMGenContext context)
        {
            if (Disabled(context)) return;

            ParameterInfo dmoParam = FindDmoParam(context, true);
            // Position + 1 skips argument 0, the instance.
            EmitUtil.LoadArg(ilgen, dmoParam.Position + 1);
            ilgen.Emit(OpCodes.Ldstr, LogicNameAttribute.GetLogicName(context.BIMethod));
            ilgen.Emit(OpCodes.Ldloc, (LocalBuilder)context.MethodStates["log_succ"]);
            ilgen.Emit(OpCodes.Call, typeof(LogHelper).GetMethod("Log"));
        }

        public IEnumerable<Type[]> GetConstructors(BMGenContext context)
        {
            return EnumerableUtil.Null<Type[]>();
        }

        public void EmitBeforeBody(ILGenerator ilgen, BMGenContext context)
        {
            if (!Disabled(context))
                context.MethodStates.Add("log_succ", ilgen.DeclareLocal(typeof(bool)));
        }

        /// <summary>
        /// The first LogAttribute found decides, checked on the interface type, the interface
        /// method, the class type and the class method, in that order. For example, Disabled = true
        /// on the interface type wins over Disabled = false on the method. With no attribute
        /// anywhere, logging is off only when no Dmo parameter exists.
        /// </summary>
        private static bool Disabled(BMGenContext context)
        {
            LogAttribute attr = (LogAttribute)Attribute.GetCustomAttribute(context.BIType, typeof(LogAttribute));
            if(attr != null) return attr.Disabled;

            attr = (LogAttribute)Attribute.GetCustomAttribute(context.BIMethod, typeof(LogAttribute));
            if (attr != null) return attr.Disabled;

            attr = (LogAttribute)Attribute.GetCustomAttribute(context.BCType, typeof(LogAttribute));
            if (attr != null) return attr.Disabled;

            attr = (LogAttribute)Attribute.GetCustomAttribute(context.BCMethod, typeof(LogAttribute));
            if (attr != null) return attr.Disabled;

            return FindDmoParam(context, false) == null;
        }

        public IEnumerable<Type> GetExceptionHandlers(BMGenContext context)
        {
            if (Disabled(context))
                return Type.EmptyTypes;

            // Asking for an Exception handler lets EmitExceptionHandler record the failure.
            return new Type[] { typeof(Exception) };
        }

        private static ParameterInfo FindDmoParam(BMGenContext context, bool raiseError)
        {
            // Picks the first parameter that NonDmoTypeAttribute.IsDmo accepts.
            foreach (ParameterInfo p in context.BIMethod.GetParameters())
                if (NonDmoTypeAttribute.IsDmo(p)) return p;

            if(raiseError)
                PCheck.Fail("无法在'{0}.{1}'的参数中Dmo对象参数，请使用LogAttribute进一步明确Log方法",
                    context.BIType.FullName, context.BIMethod.Name);

            return null;
        }

        public void EmitAfterBody(ILGenerator ilgen, BMGenContext context)
        {
            if (Disabled(context)) return;

            ilgen.Emit(OpCodes.Ldc_I4_1);
            ilgen.Emit(OpCodes.Stloc, (LocalBuilder)context.MethodStates["log_succ"]);
        }

        public bool EmitExceptionHandler(ILGenerator ilgen, BMGenContext context, Type type)
        {
            if (Disabled(context))
                return false;

            // Marks the call as failed before the finally block writes the log.
            ilgen.Emit(OpCodes.Ldc_I4_0);
            ilgen.Emit(OpCodes.Stloc, (LocalBuilder)context.MethodStates["log_succ"]);
            return false;
        }
    }
}
