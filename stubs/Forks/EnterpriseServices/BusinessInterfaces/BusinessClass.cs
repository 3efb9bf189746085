// Stand-in for the Forks business-interface classes: the implementation base, its attributes and the proxy plugins.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Forks.EnterpriseServices.DomainObjects2;

namespace Forks.EnterpriseServices.BusinessInterfaces {

    /// <summary>Names the class that implements a business interface.</summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public sealed class BusinessInterfaceAttribute : Attribute {
        public BusinessInterfaceAttribute(Type implementation) { BIImplClass = implementation; }
        public Type BIImplClass { get; private set; }
    }

    /// <summary>
    /// The base of business-interface implementations. A call through a proxy runs on the session of the context the
    /// proxy was created in, or on a session of its own that the first use of Session opens (see DmoTransactionPlugin).
    /// </summary>
    public abstract class BusinessClass : IDmoContext {

        internal IDmoContext mOuter;
        internal IDmoSessionWithTransaction mOwnSession;
        internal bool mInCall;

        protected IDmoSessionWithTransaction Session {
            get {
                if (mOuter != null) return (IDmoSessionWithTransaction)mOuter.Session;
                return mOwnSession ?? (mOwnSession = Dmo.NewSession());
            }
        }

        IDmoSession IDmoContext.Session {
            get { return Session; }
        }

        /// <summary>Commits the transaction the call runs in: its own, or that of the outer context.</summary>
        public void Commit() {
            if (mOuter != null) mOuter.Commit();
            else if (mOwnSession != null) mOwnSession.Commit();
        }

        void IDisposable.Dispose() {
            if (mOwnSession != null) mOwnSession.Dispose();
            mOwnSession = null;
        }
    }

    public enum TransactionOption { Ignore, Required }

    /// <summary>Ignore on a method: a call of it commits nothing.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public sealed class TransactionAttribute : Attribute {
        public TransactionAttribute(TransactionOption option) { Option = option; }
        public TransactionOption Option { get; private set; }
    }

    /// <summary>Emits code into the generated proxy of each business-interface method (see BIFactory).</summary>
    public interface IBIPlugin {
        void EmitInit(ILGenerator ilgen, BMGenContext context);
        void EmitBeforeBody(ILGenerator ilgen, BMGenContext context);
        void EmitAfterBody(ILGenerator ilgen, BMGenContext context);
        void EmitFinally(ILGenerator ilgen, BMGenContext context);
        void EmitConstructor(ILGenerator ilgen, BMGenContext context, Type[] conSign);
        void EmitDefaultConstructor(ILGenerator ilgen, BMGenContext context);
        bool EmitExceptionHandler(ILGenerator ilgen, BMGenContext context, Type type);
        IEnumerable<Type[]> GetConstructors(BMGenContext context);
        IEnumerable<Type> GetExceptionHandlers(BMGenContext context);
    }

    /// <summary>
    /// What a plugin knows of the proxy method being generated: the interface asked for and its method, the
    /// implementing class and method, the kind of proxy, and the locals holding the call's context and its result.
    /// </summary>
    public class BMGenContext {
        public Type BIType { get; set; }
        public MethodInfo BIMethod { get; set; }
        public Type BCType { get; set; }
        public MethodInfo BCMethod { get; set; }
        public BCWrapClassType WrapType { get; set; }
        public IDictionary<string, object> MethodStates { get; } = new Dictionary<string, object>();
        public LocalBuilder ProxyVar { get; set; }
        public LocalBuilder ReturnVar { get; set; }
    }

    /// <summary>A plugin that emits nothing unless it overrides a step.</summary>
    public abstract class BIPluginBase : IBIPlugin {
        public virtual void EmitInit(ILGenerator ilgen, BMGenContext context) { }
        public virtual void EmitBeforeBody(ILGenerator ilgen, BMGenContext context) { }
        public virtual void EmitAfterBody(ILGenerator ilgen, BMGenContext context) { }
        public virtual void EmitFinally(ILGenerator ilgen, BMGenContext context) { }
        public virtual void EmitConstructor(ILGenerator ilgen, BMGenContext context, Type[] conSign) { }
        public virtual void EmitDefaultConstructor(ILGenerator ilgen, BMGenContext context) { }
        public virtual bool EmitExceptionHandler(ILGenerator ilgen, BMGenContext context, Type type) { return false; }
        public virtual IEnumerable<Type[]> GetConstructors(BMGenContext context) { return Enumerable.Empty<Type[]>(); }
        public virtual IEnumerable<Type> GetExceptionHandlers(BMGenContext context) { return Type.EmptyTypes; }

        protected static void EmitCall(ILGenerator ilgen, BMGenContext context, string helper) {
            ilgen.Emit(OpCodes.Ldloc, context.ProxyVar);
            ilgen.Emit(OpCodes.Call, typeof(BIPluginBase).GetMethod(helper, BindingFlags.Public | BindingFlags.Static));
        }

        public static void WipeCallContext(IDmoContext context) {
            var bc = (BusinessClass)context;
            if (bc.mOuter == null && !bc.mInCall) BIFactory.MsgBuilder.Clear();
        }

        /// <summary>True when the call owns its session: it runs in no outer context and in no call of the same object.</summary>
        public static bool BeginTransaction(IDmoContext context) {
            var bc = (BusinessClass)context;
            if (bc.mOuter != null || bc.mInCall) return false;
            return bc.mInCall = true;
        }

        public static void CommitTransaction(IDmoContext context, bool own) {
            var bc = (BusinessClass)context;
            if (own && bc.mOwnSession != null) bc.mOwnSession.Commit();
        }

        public static void EndTransaction(IDmoContext context, bool own) {
            if (!own) return;
            ((IDisposable)context).Dispose();
            ((BusinessClass)context).mInCall = false;
        }
    }

    /// <summary>Clears the messages of the calls before (BIFactory.MsgBuilder) when a call from outside any BL starts.</summary>
    public sealed class WipeCallContextPlugin : BIPluginBase {
        public override void EmitBeforeBody(ILGenerator ilgen, BMGenContext context) {
            EmitCall(ilgen, context, "WipeCallContext");
        }
    }

    /// <summary>
    /// A call from outside any BL runs in a session of its own: committed when the method returns (unless it is
    /// marked [Transaction(Ignore)]), rolled back as soon as it throws, and closed either way.
    /// </summary>
    public sealed class DmoTransactionPlugin : BIPluginBase {
        public override void EmitInit(ILGenerator ilgen, BMGenContext context) {
            context.MethodStates["tx_own"] = ilgen.DeclareLocal(typeof(bool));
        }

        public override void EmitBeforeBody(ILGenerator ilgen, BMGenContext context) {
            EmitCall(ilgen, context, "BeginTransaction");
            ilgen.Emit(OpCodes.Stloc, (LocalBuilder)context.MethodStates["tx_own"]);
        }

        public override void EmitAfterBody(ILGenerator ilgen, BMGenContext context) {
            var attr = (TransactionAttribute)(Attribute.GetCustomAttribute(context.BCMethod, typeof(TransactionAttribute))
                ?? Attribute.GetCustomAttribute(context.BIMethod, typeof(TransactionAttribute)));
            if (attr != null && attr.Option == TransactionOption.Ignore) return;
            ilgen.Emit(OpCodes.Ldloc, context.ProxyVar);
            ilgen.Emit(OpCodes.Ldloc, (LocalBuilder)context.MethodStates["tx_own"]);
            ilgen.Emit(OpCodes.Call, typeof(BIPluginBase).GetMethod("CommitTransaction"));
        }

        public override void EmitFinally(ILGenerator ilgen, BMGenContext context) {
            EmitEnd(ilgen, context);
        }

        /// <summary>A failed call rolls back at once, before the plugins after this one handle the exception.</summary>
        public override IEnumerable<Type> GetExceptionHandlers(BMGenContext context) {
            return new[] { typeof(Exception) };
        }

        public override bool EmitExceptionHandler(ILGenerator ilgen, BMGenContext context, Type type) {
            EmitEnd(ilgen, context);
            return false;
        }

        private static void EmitEnd(ILGenerator ilgen, BMGenContext context) {
            ilgen.Emit(OpCodes.Ldloc, context.ProxyVar);
            ilgen.Emit(OpCodes.Ldloc, (LocalBuilder)context.MethodStates["tx_own"]);
            ilgen.Emit(OpCodes.Call, typeof(BIPluginBase).GetMethod("EndTransaction"));
        }
    }
}
