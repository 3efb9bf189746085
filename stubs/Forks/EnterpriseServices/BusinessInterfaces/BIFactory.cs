// Stand-in for the Forks business-interface factory (Forks.EnterpriseServices.BusinessInterfaces): generated proxies that run the BI plugins around each call.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;

namespace Forks.EnterpriseServices.BusinessInterfaces {

    /// <summary>
    /// How a proxy reaches its implementation. InternalBCWrapClass wraps the implementing object given as the context
    /// (calls of a BL on itself that still run the plugins); every other kind makes a new implementing object per
    /// call, in the context given (or none).
    /// </summary>
    public enum BCWrapClassType {
        Interface,
        DMOBI,
        Ioc,
        InternalBCWrapClass,
        CrossingRuleHandled
    }

    /// <summary>The context a business interface runs in (its session and call state).</summary>
    public interface IDmoContext : IDisposable {

        Forks.EnterpriseServices.DomainObjects2.IDmoSession Session { get; }

        void Commit();
    }

    /// <summary>The base of the generated proxies.</summary>
    public abstract class BIProxy {

        private readonly Type mBCType;
        private readonly BusinessClass mSelf;
        private readonly IDmoContext mOuter;

        protected BIProxy(Type bcType, BusinessClass self, IDmoContext outer) {
            mBCType = bcType;
            mSelf = self;
            mOuter = outer;
        }

        /// <summary>The implementing object a call runs on.</summary>
        protected BusinessClass BeginCall() {
            if (mSelf != null) return mSelf;
            var bc = (BusinessClass)Activator.CreateInstance(mBCType, true);
            bc.mOuter = mOuter;
            return bc;
        }
    }

    /// <summary>
    /// Makes the proxy of a business interface (an interface marked [BusinessInterface(typeof(Impl))]). Each method
    /// of the proxy runs, around the call of Impl's method, the code that the plugins given to Init emit: their
    /// EmitInit, then in a try block their EmitBeforeBody in order, the call, their EmitAfterBody in reverse order;
    /// a catch block per exception type that their GetExceptionHandlers name (their handlers in order; the exception
    /// is thrown on unless one of them throws), and a finally block with their EmitFinally in reverse order.
    /// </summary>
    public static class BIFactory {

        [ThreadStatic]
        private static StringBuilder mMsgBuilder;

        private static IBIPlugin[] mPlugins = new IBIPlugin[0];
        private static readonly ConcurrentDictionary<Tuple<Type, BCWrapClassType>, Type> mProxies = new ConcurrentDictionary<Tuple<Type, BCWrapClassType>, Type>();
        private static ModuleBuilder mModule;
        private static int mCount;

        /// <summary>Messages collected for the current call, on this thread.</summary>
        public static StringBuilder MsgBuilder {
            get { return mMsgBuilder ?? (mMsgBuilder = new StringBuilder()); }
        }

        /// <summary>Sets the plugins of the proxies made from now on.</summary>
        public static void Init(params IBIPlugin[] plugins) {
            mPlugins = plugins;
            mProxies.Clear();
        }

        public static T Create<T>() {
            return (T)Create(typeof(T), BCWrapClassType.Interface, null);
        }

        /// <summary>A proxy whose calls run in the session and transaction of the context.</summary>
        public static T Create<T>(IDmoContext context) {
            return (T)Create(typeof(T), BCWrapClassType.Interface, context);
        }

        public static T Create<T>(BCWrapClassType type, IDmoContext context) {
            return (T)Create(typeof(T), type, context);
        }

        public static object Create(Type biType) {
            return Create(biType, BCWrapClassType.Interface, null);
        }

        public static object Create(Type biType, BCWrapClassType type, IDmoContext context) {
            var proxy = mProxies.GetOrAdd(Tuple.Create(biType, type), key => Build(key.Item1, key.Item2));
            var self = type == BCWrapClassType.InternalBCWrapClass ? (BusinessClass)context : null;
            return Activator.CreateInstance(proxy, self, self == null ? context : null);
        }

        private static Type Build(Type biType, BCWrapClassType wrapType) {
            var attr = (BusinessInterfaceAttribute)Attribute.GetCustomAttribute(biType, typeof(BusinessInterfaceAttribute));
            if (!biType.IsInterface || attr == null)
                throw new ArgumentException(biType.FullName + " is not an interface marked [BusinessInterface]");
            var bcType = attr.BIImplClass;
            var plugins = mPlugins;
            lock (mProxies) {
                if (mModule == null)
                    mModule = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Forks.BIProxies"), AssemblyBuilderAccess.Run).DefineDynamicModule("Forks.BIProxies");
                var tb = mModule.DefineType("BIProxy" + (++mCount) + "_" + biType.Name, TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.Class, typeof(BIProxy), new[] { biType });

                var ctor = tb.DefineConstructor(MethodAttributes.Public, CallingConventions.HasThis, new[] { typeof(BusinessClass), typeof(IDmoContext) });
                var il = ctor.GetILGenerator();
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldtoken, bcType);
                il.Emit(OpCodes.Call, typeof(Type).GetMethod("GetTypeFromHandle"));
                il.Emit(OpCodes.Ldarg_1);
                il.Emit(OpCodes.Ldarg_2);
                il.Emit(OpCodes.Call, typeof(BIProxy).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Type), typeof(BusinessClass), typeof(IDmoContext) }, null));
                var ctorContext = new BMGenContext { BIType = biType, BCType = bcType, WrapType = wrapType };
                foreach (var p in plugins) p.EmitDefaultConstructor(il, ctorContext);
                il.Emit(OpCodes.Ret);

                foreach (var iface in new[] { biType }.Concat(biType.GetInterfaces())) {
                    var map = bcType.GetInterfaceMap(iface);
                    for (int i = 0; i < map.InterfaceMethods.Length; i++) {
                        BuildMethod(tb, plugins, new BMGenContext { BIType = biType, BIMethod = map.InterfaceMethods[i], BCType = bcType, BCMethod = map.TargetMethods[i], WrapType = wrapType });
                    }
                }
                return tb.CreateType();
            }
        }

        private static void BuildMethod(TypeBuilder tb, IBIPlugin[] plugins, BMGenContext context) {
            var method = context.BIMethod;
            var parameters = method.GetParameters();
            var mb = tb.DefineMethod(method.DeclaringType.FullName + "." + method.Name,
                MethodAttributes.Private | MethodAttributes.Virtual | MethodAttributes.Final | MethodAttributes.HideBySig | MethodAttributes.NewSlot,
                method.ReturnType, parameters.Select(p => p.ParameterType).ToArray());
            tb.DefineMethodOverride(mb, method);
            var il = mb.GetILGenerator();
            context.ProxyVar = il.DeclareLocal(typeof(IDmoContext));
            if (method.ReturnType != typeof(void)) context.ReturnVar = il.DeclareLocal(method.ReturnType);
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, typeof(BIProxy).GetMethod("BeginCall", BindingFlags.NonPublic | BindingFlags.Instance));
            il.Emit(OpCodes.Stloc, context.ProxyVar);
            foreach (var p in plugins) p.EmitInit(il, context);

            var handlers = new List<KeyValuePair<Type, IBIPlugin>>();
            foreach (var p in plugins)
                foreach (var type in p.GetExceptionHandlers(context))
                    handlers.Add(new KeyValuePair<Type, IBIPlugin>(type, p));
            // More derived exception types are caught first.
            var types = handlers.Select(h => h.Key).Distinct().OrderBy(t => -Depth(t)).ToList();

            il.BeginExceptionBlock();
            if (types.Count > 0) il.BeginExceptionBlock();
            foreach (var p in plugins) p.EmitBeforeBody(il, context);
            il.Emit(OpCodes.Ldloc, context.ProxyVar);
            il.Emit(OpCodes.Castclass, method.DeclaringType);
            for (short i = 1; i <= parameters.Length; i++) il.Emit(OpCodes.Ldarg, i);
            il.Emit(OpCodes.Callvirt, method);
            if (context.ReturnVar != null) il.Emit(OpCodes.Stloc, context.ReturnVar);
            foreach (var p in plugins.Reverse()) p.EmitAfterBody(il, context);
            foreach (var type in types) {
                il.BeginCatchBlock(type);
                var exception = il.DeclareLocal(type);
                il.Emit(OpCodes.Stloc, exception);
                bool thrown = false;
                foreach (var h in handlers.Where(h => h.Key == type)) {
                    il.Emit(OpCodes.Ldloc, exception);
                    if (thrown = h.Value.EmitExceptionHandler(il, context, type)) break;
                    il.Emit(OpCodes.Pop);
                }
                if (!thrown) il.Emit(OpCodes.Rethrow);
            }
            if (types.Count > 0) il.EndExceptionBlock();
            il.BeginFinallyBlock();
            foreach (var p in plugins.Reverse()) p.EmitFinally(il, context);
            il.EndExceptionBlock();
            if (context.ReturnVar != null) il.Emit(OpCodes.Ldloc, context.ReturnVar);
            il.Emit(OpCodes.Ret);
        }

        private static int Depth(Type type) {
            int depth = 0;
            for (; type != null; type = type.BaseType) depth++;
            return depth;
        }
    }
}
