// Stand-in for the Forks business-interface classes: the implementation base, its attributes and the proxy plugins.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using Forks.EnterpriseServices.DomainObjects2;

namespace Forks.EnterpriseServices.BusinessInterfaces {

    [AttributeUsage(AttributeTargets.Interface)]
    public sealed class BusinessInterfaceAttribute : Attribute {
        public BusinessInterfaceAttribute(Type implementation) { Implementation = implementation; }
        public Type Implementation { get; private set; }
    }

    /// <summary>The base of business-interface implementations: the session of the call.</summary>
    public abstract class BusinessClass : IDmoContext {

        protected IDmoSessionWithTransaction Session {
            get { throw new NotImplementedException("BusinessClass comes with the issue that runs the BL"); }
        }

        IDmoSession IDmoContext.Session {
            get { return Session; }
        }

        void IDmoContext.Commit() {
            throw new NotImplementedException("BusinessClass comes with the issue that runs the BL");
        }

        void IDisposable.Dispose() {
            throw new NotImplementedException("BusinessClass comes with the issue that runs the BL");
        }
    }

    public enum TransactionOption { Ignore, Required }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public sealed class TransactionAttribute : Attribute {
        public TransactionAttribute(TransactionOption option) { Option = option; }
        public TransactionOption Option { get; private set; }
    }

    /// <summary>Emits code into the generated proxy of each business-interface method.</summary>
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

    /// <summary>What a plugin knows of the proxy method being generated.</summary>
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

    public abstract class BIPluginBase : IBIPlugin {
        public virtual void EmitInit(ILGenerator ilgen, BMGenContext context) { throw new NotImplementedException("BI plugins come with the issue that runs the BL"); }
        public virtual void EmitBeforeBody(ILGenerator ilgen, BMGenContext context) { throw new NotImplementedException("BI plugins come with the issue that runs the BL"); }
        public virtual void EmitAfterBody(ILGenerator ilgen, BMGenContext context) { throw new NotImplementedException("BI plugins come with the issue that runs the BL"); }
        public virtual void EmitFinally(ILGenerator ilgen, BMGenContext context) { throw new NotImplementedException("BI plugins come with the issue that runs the BL"); }
        public virtual void EmitConstructor(ILGenerator ilgen, BMGenContext context, Type[] conSign) { throw new NotImplementedException("BI plugins come with the issue that runs the BL"); }
        public virtual void EmitDefaultConstructor(ILGenerator ilgen, BMGenContext context) { throw new NotImplementedException("BI plugins come with the issue that runs the BL"); }
        public virtual bool EmitExceptionHandler(ILGenerator ilgen, BMGenContext context, Type type) { throw new NotImplementedException("BI plugins come with the issue that runs the BL"); }
        public virtual IEnumerable<Type[]> GetConstructors(BMGenContext context) { throw new NotImplementedException("BI plugins come with the issue that runs the BL"); }
        public virtual IEnumerable<Type> GetExceptionHandlers(BMGenContext context) { throw new NotImplementedException("BI plugins come with the issue that runs the BL"); }
    }

    /// <summary>Clears the call context around each call.</summary>
    public sealed class WipeCallContextPlugin : BIPluginBase { }

    /// <summary>Runs each call in a session and commits it.</summary>
    public sealed class DmoTransactionPlugin : BIPluginBase { }
}
