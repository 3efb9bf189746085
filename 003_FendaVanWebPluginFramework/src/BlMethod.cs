/*
 * Maps business-method classes to command paths, registers them for local lookup and exposes the
 * exported ones as message handlers. BlMethodScanner visits types. For each class marked as a
 * method or export, it derives the path with GetCommandPath and registers a new instance in
 * BLLookupService. For exports it also registers a BLMethodAdapter with the message dispatcher.
 * The path comes from the class attribute's argument or, failing that, from the assembly's
 * AssemblyBLMethodCommandPath attribute.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Forks.EnterpriseServices.Messaging;
using Forks.Utils;
using Forks.Utils.Reflection;
using FendaVan.WebPluginFramework.BL;

namespace FendaVan.WebPluginFramework
{
    ///<summary>
    ///在assembly上声明BLMethod的命名空间与命令路径的对应关系
    ///</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class AssemblyBLMethodCommandPathAttribute : Attribute
    {
        private readonly string mCommandPath;
        private readonly string mNamespace;

        public AssemblyBLMethodCommandPathAttribute(string ns, string cmdPath)
        {
            mNamespace = ns;
            mCommandPath = cmdPath;
        }

        public string CommandPath
        {
            get
            {
                // Checked on every read, not in the constructor, so a bad path fails at first use.
                // The trailing slash is needed because ResolveDefault appends the type's relative
                // name directly.
                if (!mCommandPath.EndsWith("/"))
                    throw new WpfException("[AssemblyBLExportCommandPath] CommandPath '{0}' 没有用'/'结尾", mCommandPath);

                return mCommandPath;
            }
        }

        public string Namespace
        {
            get
            {
                // The trailing dot means that cutting this prefix off the type name leaves no
                // leading dot in the remainder.
                if (!mNamespace.EndsWith("."))
                    throw new WpfException("[AssemblyBLExportCommandPath] Namespace '{0}' 没有用'.'结尾", mNamespace);

                return mNamespace;
            }
        }
    }

    ///<summary>
    ///声明一个类是BLMethod
    ///</summary>
    [SuppressMessage("Microsoft.Performance", "CA1813")]
    [AttributeUsage(AttributeTargets.Class)]
    public class BLMethodAttribute : Attribute
    {
        /// <summary>
        /// Null when the parameterless constructor is used, which selects the assembly-based
        /// default path.
        /// </summary>
        private readonly string mCommandPath;

        /// <summary>
        /// 声明该类是一个BLMethod
        /// </summary>
        public BLMethodAttribute()
        {
            
        }

        /// <summary>
        /// 声明该类是一个BLMethod,并且指定其命名空间
        /// </summary>
        /// <param name="commandPath">命名空间</param>
        public BLMethodAttribute(string commandPath)
        {
            mCommandPath = commandPath;
        }

        public static string GetCommandPath(Type type)
        {
            // Checked before any attribute lookup, so a wrongly tagged class fails even when it
            // names an explicit path.
            if (!typeof(IBLMethod).IsAssignableFrom(type))
                throw new WpfException("类型'{0}'没有实现IBLMethod接口，不能用BLMethod/BLExport Attribute标记", type.FullName);

            var attr = type.EIsDefined<BLMethodAttribute>(true) ? type.EGetAttribute<BLMethodAttribute>() : null;
            // An explicit path wins. A marker without a path, or no marker at all, falls through
            // to ResolveDefault.
            return attr?.mCommandPath ?? ResolveDefault(type);
        }

        private static string ResolveDefault(Type type)
        {
            AssemblyBLMethodCommandPathAttribute assemblyAttr = type.Assembly.EGetAttribute<AssemblyBLMethodCommandPathAttribute>();
            PCheck.IsNotNull(assemblyAttr, string.Format("'{0}'所在的assembly'{1}'没有定义AssemblyBLExportCommandPathAttribute", type.FullName, type.Assembly.GetName().Name));

            PCheck.Assert(type.FullName.StartsWith(assemblyAttr.Namespace),
                "'{0}'的类名没有用'{1}'开头，不符合'{2}'Assembly上定义的AssemblyBLExportCommandPathAttribute的规则",
                type.FullName, assemblyAttr.Namespace, type.Assembly.GetName().Name);

            // For example, Namespace FendaVan.WebPluginFramework.BLExports. with CommandPath
            // /Wpf/BLExports/ turns the type FendaVan.WebPluginFramework.BLExports.Admin.Reset
            // into /Wpf/BLExports/Admin/Reset.
            return assemblyAttr.CommandPath + type.FullName.Substring(assemblyAttr.Namespace.Length).Replace('.', '/');
        }
    }

    /// <summary>
    /// Inherited = false stops .NET reflection from reporting this attribute on derived classes, so
    /// a subclass is exported only if it carries its own marker.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)] //声明,不可以继承
    public sealed class BLExportAttribute : BLMethodAttribute
    {
        public BLExportAttribute() { }
        public BLExportAttribute(string cmdPath)
            : base(cmdPath)
        {
        }
    }
}

namespace FendaVan.WebPluginFramework.BL
{
    /// <summary>
    /// 便于在本地调用BL,可作为全局变量。
    /// </summary>
    public static class BLLookupService
    {
        /// <summary>
        /// 把BLMethod注册进来
        /// </summary>
        /// <param name="name"></param>
        /// <param name="method"></param>
        public static void Register(string name, IBLMethod method)
        {
            // A duplicate name throws, so two classes that resolve to the same command path make
            // the scan fail.
            if (mMethods.ContainsKey(name))
                throw new Exception(string.Format("BLLookupService注册{0}时出现重复", name));
            mMethods.Add(name, method);
            // Adds Reset to ResetUtil on each registration so that the table can be cleared
            // through it.
            ResetUtil.Add(Reset);
        }

        private static void Reset()
        {
            mMethods.Clear();
        }

        private static readonly System.Collections.Generic.IDictionary<string, IBLMethod> mMethods = new System.Collections.Generic.Dictionary<string, IBLMethod>();

        /// <summary>
        /// 根据名字来查找BLMethod,不去使用BMFactory的名字约定Method名字与命名空间的规则。
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static IBLMethod Find(string name)
        {
            try
            {
                // A missing name surfaces as a WpfException that names the method, not as a
                // KeyNotFoundException.
                return mMethods[name];
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
                throw new WpfException("BLMethod '{0}' not found", name);
            }
        }
    }

    internal sealed class BlMethodScanner : TypeVisitor
    {
        private Logger mLogger = new Logger("BlMethodScanner");

        public override bool StartVisitType(Type type, global::Forks.Utils.Reflection.TypeType typeType)
        {
            // The user methods (Users/Start, Stop, SetRoleSchema, ...) are marked with the framework's BLExport.
            var export = type.EIsDefined<BLExportAttribute>(true) || type.EIsDefined<global::Forks.EnterpriseServices.BLExportAttribute>(true);
            // Whichever export marker is used, the class must also implement IBLMethod, or
            // GetCommandPath throws.
            if ((typeType == TypeType.Class) && (export || type.EIsDefined<BLMethodAttribute>(true)))
            {
                var cmdPath = BLMethodAttribute.GetCommandPath(type);
                // One instance per class is created here with its parameterless constructor. That
                // single instance serves every later Find, so any field it holds is shared between
                // calls.
                BLLookupService.Register(cmdPath, (IBLMethod)Activator.CreateInstance(type));

                if (export)
                {
                    mLogger.Info("Export BLMethod: " + cmdPath);
                    Wpf.MessageDispatch.Register(cmdPath, new BLMethodAdapter(cmdPath));
                }
            }

            return false;
        }
    }

    internal sealed class BLMethodAdapter : IHandler
    {
        private readonly string CmdPath;

        public BLMethodAdapter(string cmdPath)
        {
            CmdPath = cmdPath;
        }

        public Message Handle(Message msg)
        {
            // The method is looked up by path on each message rather than held by the adapter. Its
            // outputs are written into msg.Space, and the same message object is returned.
            BLLookupService.Find(CmdPath).EExecute(msg.Space);

            return msg;
        }
    }
}
