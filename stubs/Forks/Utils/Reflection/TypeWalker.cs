// Stand-in for the Forks type walker (Forks.Utils.Reflection), which shows the types of assemblies to visitors.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.Utils.Reflection {
    public enum TypeType { Class, Interface, Struct, Enum, Delegate }

    public abstract class TypeVisitor {
        public abstract bool StartVisitType(Type type, TypeType typeType);
    }
}
