/*
 * Gets a choice box's words from a public static method named by the class and method attributes
 * of the current XML element. GetWords reads the kind attribute, GetExtFunc finds or builds a
 * delegate for that kind in a shared concurrent cache, the reader is closed, and the delegate is
 * called with the ChoiceBoxArgument. Only the overload taking a ChoiceBoxArgument is supported;
 * the string-argument overload throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using Forks.Utils;
using System.Collections.Concurrent;

namespace FendaVan.WebControls2.ChoiceBoxes
{
    /// <summary>
    /// ExtendedMethodChoiceBoxPlugin(插件method): 数据来源自定义的方法。
    /// 该模式相对复杂，但能满足各种个性化需求。如果非个性化需求，建议使用简单模式来实现。
    /// 该插件在如下条件下使用：
    ///    1. 数据来源需要进行比较复杂的逻辑处理，如src需要进行精细搜索
    ///    2. 数据来源可以直接通过API获得
    /// 用法(示例)：
    /// <Words plugin="method" class="Forks.EnterpriseServices.Security.AccountPersisterWrapper,Forks.EnterpriseServices.Security" method="FindLogonIDs"/>
    /// 属性说明： 
    ///    class属性 任意类的全名称
    ///    method属性 class下必须存在一个方法，该方法是一个静态(static)的公共(public)方法。该方法返回值必须是IEnumerable&lt;WordPair&gt;类型，并且方法只能有一个ChoiceBoxArgument类型的参数
    ///    tips: class属性和method属性要注意大小写
    /// </summary>
    internal sealed class ExtendedMethodChoiceBoxPlugin:IChoiceBoxPlugin2
    {
        #region Constant members variables

        private const string mClassProperty = "class";
        private const string mMethodProperty = "method";

        #endregion

        #region Private Methods

        /// <summary>
        /// The cache key is only the kind, so once a kind is resolved, later elements with the same
        /// kind reuse that delegate without their class or method attributes being read.
        /// </summary>
        private static ExtFunc GetExtFunc(string kind, XmlReader reader) {
            return mCache.GetOrAdd(kind, (a) => GetFunc(reader.GetAttribute(mClassProperty), reader.GetAttribute(mMethodProperty)));
        }

        private static readonly ConcurrentDictionary<string, ExtFunc> mCache = new ConcurrentDictionary<string, ExtFunc>();

        private static ExtFunc GetFunc(string className, string methodName)
        {
            // Passing false makes Type.GetType return null instead of throwing on an unknown name,
            // so the PCheck below reports it together with the class name.
            Type classType = Type.GetType(className, false);
            // 1. 检验类
            PCheck.IsNotNull(classType, "Extended ChoiceBox定义的class: {0}，名称不正确", className);
            // 2. 定义类型
            MethodInfo method = classType.GetMethod(methodName, BindingFlags.Static|BindingFlags.Public);
            PCheck.IsNotNull(method, "Extended ChoiceBox定义的方法名称不正确，或者不是public static方法，class/method: '{0}'/'{1}'", className, methodName);
            PCheck.Assert(method.ReturnType == typeof(IEnumerable<WordPair>), "Extended ChoiceBox定义的方法返回值不是IEnumerable<WordPair>。class/method: '{0}'/'{1}'", className, methodName);
            PCheck.Assert(method.GetParameters().Length == 1, "Extended ChoiceBox定义的方法参数个数必须是一个，并且类型是ChoiceBoxArgument。class/method: '{0}'/'{1}'", className, methodName);
            PCheck.Assert(method.GetParameters()[0].ParameterType == typeof(ChoiceBoxArgument), "Extended ChoiceBox定义的方法参数个数必须是一个，并且类型是ChoiceBoxArgument。class/method: '{0}'/'{1}'", className, methodName);
            // The checks above test that the method matches ExtFunc exactly, one ChoiceBoxArgument
            // in and IEnumerable<WordPair> out, which CreateDelegate needs to bind the static
            // method.
            return (ExtFunc)Delegate.CreateDelegate(typeof(ExtFunc), method);
        }
        #endregion

        private delegate IEnumerable<WordPair> ExtFunc(ChoiceBoxArgument arg);

        #region ICBXPlugin 成员

        public IEnumerable<WordPair> GetWords(XmlReader reader, string inputArgument, string codeArgument)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<WordPair> GetWords(XmlReader reader, ChoiceBoxArgument arg)
        {
            string kind = reader.GetAttribute("kind");
            ExtFunc func = GetExtFunc(kind, reader);
            // The reader is closed before the delegate runs, so the method works only from the
            // argument.
            reader.Close();
            return func(arg);
        }
        #endregion
    }
}
