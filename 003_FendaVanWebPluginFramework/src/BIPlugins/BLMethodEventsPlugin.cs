/*
 * Generates IL that wraps a business interface method with script-driven events. A helper object
 * is created before the body, chosen arguments and the return value are registered on it as named
 * variables, and its Before and After methods run around the body. EmitInit must run first,
 * because it declares the helper local and stores it under "blEvents" in MethodStates, where
 * EmitBeforeBody and EmitAfterBody read it. Every emit step is skipped when
 * BLEventsEnabledAttribute reports the method as not enabled. BLMethodEventsRec is a persisted
 * record, keyed by Method, that pairs method identifiers with a script.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Data;
using System.Reflection;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.Utils;
using Forks.Utils.Collections;
using FendaVan.WebPluginFramework.BIPlugins.BLEvents;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebPluginFramework.BIPlugins
{
    [BOClass]
    [KeyField("Method")]
    [DFClass]
    [Serializable]
    public class BLMethodEventsRec
    {
        public string Plugin { get; set; }

        [DbColumn(Length = 300)]
        public string Interface { get; set; }
        public string PluginName { get; set; }

        [DbColumn(Length = 300)]
        public string InterfaceName { get; set; }
        public string MethodName { get; set; }

        [DbColumn(DbType = SqlDbType.VarChar, Length = 300, AllowNull = false)]
        public string Method { get; set; }

        [DbColumn(DbType = SqlDbType.NText, AllowNull = false)]
        public string Script { get; set; }
    }

    internal sealed class BLMethodEventsPlugin : IBIPlugin
    {
        private static bool Disabled(BMGenContext context)
        {
            return !BLEventsEnabledAttribute.Enabled(context.BIMethod);
        }

        public void EmitAfterBody(ILGenerator ilgen, BMGenContext context)
        {
            if (Disabled(context)) return;

            // Loads the helper that EmitBeforeBody stored; it stays on the stack until the final
            // call to After.
            ilgen.Emit(OpCodes.Ldloc, (LocalBuilder)context.MethodStates["blEvents"]);

            string localVarName;
            if (BLEventsVarAttribute.IsDefined(context.BIMethod.ReturnParameter, out localVarName))
            {
                // Dup keeps a helper reference for After, while AddLocalVar consumes the copy
                // together with the name and the boxed return value.
                ilgen.Emit(OpCodes.Dup);
                ilgen.Emit(OpCodes.Ldstr, localVarName);
                ilgen.Emit(OpCodes.Ldloc, context.ReturnVar);
                Type returnType = context.BIMethod.ReturnType;
                if (returnType.IsValueType)
                    ilgen.Emit(OpCodes.Box, returnType);
                ilgen.Emit(OpCodes.Call, typeof(BLMethodEventsHelper).GetMethod("AddLocalVar", new Type[] { typeof(string), typeof(object) }));
            }

            ilgen.Emit(OpCodes.Call, typeof(BLMethodEventsHelper).GetMethod("After", Array<Type>.Empty));
        }

        public void EmitBeforeBody(ILGenerator ilgen, BMGenContext context)
        {
            if (Disabled(context)) return;

            // This key is the helper's first constructor argument. For example, type Ns.IOrder and
            // method Save with 2 parameters give "Ns.IOrder.Save#2".
            ilgen.Emit(OpCodes.Ldstr, context.BIType.FullName + "." + context.BIMethod.Name + "#" + context.BIMethod.GetParameters().Length);
            ilgen.Emit(OpCodes.Ldloc, context.ProxyVar);
            ilgen.Emit(OpCodes.Newobj, ReflectionUtil.EGetConstructor<string, IDmoContext>(typeof(BLMethodEventsHelper)));
            // One copy goes to the local for EmitAfterBody, and the other stays on the stack as
            // the target of each AddLocalVar and of Before.
            ilgen.Emit(OpCodes.Dup);
            ilgen.Emit(OpCodes.Stloc, (LocalBuilder)context.MethodStates["blEvents"]);

            string localVarName;
            foreach(ParameterInfo parameter in context.BIMethod.GetParameters())
            {
                if (BLEventsVarAttribute.IsDefined(parameter, out localVarName))
                {
                    ilgen.Emit(OpCodes.Dup);
                    ilgen.Emit(OpCodes.Ldstr, localVarName);
                    // Position + 1 skips argument 0, the instance, so the first declared parameter
                    // is argument 1.
                    EmitUtil.LoadArg(ilgen, parameter.Position + 1);
                    Type parameterType = parameter.ParameterType;
                    // Value types are boxed because AddLocalVar takes object.
                    if (parameterType.IsValueType)
                        ilgen.Emit(OpCodes.Box, parameterType);
                    ilgen.Emit(OpCodes.Call, typeof(BLMethodEventsHelper).GetMethod("AddLocalVar", new Type[] { typeof(string), typeof(object) }));
                }
            }

            ilgen.Emit(OpCodes.Call, typeof(BLMethodEventsHelper).GetMethod("Before", Array<Type>.Empty));
        }

        public void EmitConstructor(ILGenerator ilgen, BMGenContext context, Type[] conSign)
        {
        }

        public void EmitDefaultConstructor(ILGenerator ilgen, BMGenContext context)
        {
        }

        public bool EmitExceptionHandler(ILGenerator ilgen, BMGenContext context, Type type)
        {
            // Emits no handler for any type.
            return false;
        }

        public void EmitFinally(ILGenerator ilgen, BMGenContext context)
        {
        }

        public void EmitInit(ILGenerator ilgen, BMGenContext context)
        {
            if (Disabled(context)) return;

            LocalBuilder local = ilgen.DeclareLocal(typeof(BLMethodEventsHelper));
            context.MethodStates["blEvents"] = local;
        }

        public IEnumerable<Type[]> GetConstructors(BMGenContext context)
        {
            return EnumerableUtil.Null<Type[]>();
        }

        public IEnumerable<Type> GetExceptionHandlers(BMGenContext context)
        {
            return EnumerableUtil.Null<Type>();
        }
    }
}
