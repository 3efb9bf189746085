// Stand-in for the Forks business-interface classes: the implementation base, its attributes and plugins.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.EnterpriseServices.BusinessInterfaces {
    [AttributeUsage(AttributeTargets.Interface)]
    public sealed class BusinessInterfaceAttribute : Attribute {
        public BusinessInterfaceAttribute(Type implementation) { Implementation = implementation; }
        public Type Implementation { get; private set; }
    }

    public abstract class BusinessClass { }

    public enum TransactionOption { Ignore, Required }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public sealed class TransactionAttribute : Attribute {
        public TransactionAttribute(TransactionOption option) { Option = option; }
        public TransactionOption Option { get; private set; }
    }

    public interface IBIPlugin { }

    public class BMGenContext { }
}
