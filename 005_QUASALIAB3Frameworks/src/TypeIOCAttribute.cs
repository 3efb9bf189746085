/*
 * Registers implementations of an interface per target type and returns them on request. Scan
 * finds classes marked with TypeIOCAttribute across the plugin DLL assemblies and registers each
 * one under the target type and interface type named in the attribute; code can also register
 * directly through the Register overloads. GetIOCList returns every implementation for a pair,
 * while GetIOC requires exactly one. An implementation registered without an instance is created
 * on first access and then reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Forks.Utils;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks
{
    /// <summary>
    /// 类型IOC，类似DmoIOC。使用：在类型标注特性，在程序里“定义宏”，改变当前程序行为。如UnCheckable单据
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class TypeIOCAttribute: Attribute
    {
        /// <summary>
        /// 扫描所有类型上特性TypeIOC
        /// </summary>
        public static void Scan()
        {
            // Scan must run before lookups that rely on attribute-declared implementations.
            // Calling it twice registers each marked class twice, which makes GetIOC throw for
            // those pairs.
            foreach (var assmbly in PluginManager.Current.GetAssembliesByType(FendaVan.WebPluginFramework.Plugins.AssemblyFileTypes.Dll))
            {
                foreach (var type in assmbly.GetTypes())
                {
                    var tiocAttribute = type.EGetNullableAttribute<TypeIOCAttribute>();
                    if (tiocAttribute == null)
                        continue;

                    // Goes through the public Register, so an attribute naming an interface that
                    // the marked class does not implement fails the assignability check during
                    // Scan.
                    TypeIOCCenter.Register(tiocAttribute.mTargetType, tiocAttribute.mInterfaceType, type);
                }
            }
        }


        public TypeIOCAttribute(Type targetType, Type interfaceType)
        {
            mTargetType = targetType;
            mInterfaceType = interfaceType;
        }

        Type mTargetType;
        Type mInterfaceType;
    }

    public class TypeIOCCenter
    {
        /// <summary>
        /// Keyed by the pair of target type and interface type. Each list keeps registration order
        /// and also keeps duplicates.
        /// </summary>
        static Dictionary<Tuple<Type, Type>, IList<IocInstance>> mDic = new Dictionary<Tuple<Type, Type>, IList<IocInstance>>();


        /// <summary>
        /// 注册到TypeIOC
        /// </summary>
        private static void Register(Type targetType, Type iocInterfaceType, IocInstance iocInstance)
        {
            var key = new Tuple<Type, Type>(targetType, iocInterfaceType);
            IList<IocInstance> iocInstances = null;
            // The first registration for a pair creates its list.
            if (!mDic.TryGetValue(key, out iocInstances))
            {
                iocInstances = new List<IocInstance>();
                mDic.Add(key, iocInstances);
            }
            iocInstances.Add(iocInstance);
        }

        /// <summary>
        /// 在DmoTypeIOC里添加实现接口类型的类型
        /// </summary>
        /// <param name="targetType">目标类型，如Bill</param>
        /// <param name="implementType">要实现接口的类型，如ContractChange</param>
        /// <param name="implementInstance">实现的实例</param>
        public static void Register(Type targetType, Type interfaceType, Type implementType, object implementInstance = null)
        {
            // implementType must be assignable to interfaceType; registering a class that does not
            // implement the interface fails this check with the formatted message.
            PCheck.IsTrue(interfaceType.IsAssignableFrom(implementType), string.Format("{0} not match inteface {1}", 
                implementType.FullName, interfaceType.FullName));
            Register(targetType, interfaceType, new IocInstance(implementType, implementInstance));
        }


        public static void Register<TTarget,TInterface>(object implementInstance)
        {
            // The instance's runtime type is used as the implementation type and the instance
            // itself is stored, so every lookup returns that same object.
            Register(typeof(TTarget), typeof(TInterface), implementInstance.GetType(), implementInstance);
        }

        /// <summary>
        /// The generic constraint enforces the interface at compile time; no instance is supplied,
        /// so one is created on the first lookup.
        /// </summary>
        public static void Register<TTarget, TInterface, TImplement>() where TImplement : TInterface
        {
            Register(typeof(TTarget), typeof(TInterface), typeof(TImplement));
        }

        public static IList<T> GetIOCList<T>(Type targetType)
        {
            var key = new Tuple<Type, Type>(targetType, typeof(T));
            IList<IocInstance> iocInstance = null;
            if (mDic.TryGetValue(key, out iocInstance))
            {
                // Reading Instance creates and caches the object for lazily registered entries, so
                // repeated calls return the same objects in registration order.
                return iocInstance.Select(item => (T)item.Instance).ToList();
            }
            else
            {
                // An unknown pair yields an empty list rather than null.
                return new List<T>(0);
            }
        }

        public static T GetIOC<T>(Type targetType)
        {
            var iocInst = GetIOCList<T>(targetType);

            // Zero implementations and more than one implementation both throw, so a pair used
            // with GetIOC must be registered exactly once.
            if (iocInst.Count == 0)
            {
                throw new Exception(string.Format("{0}上的TypeIOC接口{1}没有被实现", targetType.Name, typeof(T).Name));
            }
            if (iocInst.Count > 1)
            {
                throw new Exception(string.Format("{0}上的TypeIOC接口{1}有多个实现", targetType.Name, typeof(T).Name));
            }

            return iocInst[0];
        }

        /// <summary>
        /// 用标记创建的类型实例
        /// </summary>
        class IocInstance
        {
            public IocInstance(Type instanceType, object instance)
            {
                mInstanceType = instanceType;
                mInstance = instance;
            }

            Type mInstanceType;
            object mInstance;
            public object Instance
            {
                get {
                    // Created once through the parameterless constructor of the stored type, then
                    // cached for later reads.
                    if (mInstance == null)
                    {
                        mInstance = Activator.CreateInstance(mInstanceType);
                    }
                    return mInstance;
                }
            }
        }
    }
}
