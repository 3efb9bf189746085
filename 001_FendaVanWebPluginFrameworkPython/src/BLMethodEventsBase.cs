/*
 * Base class for scripted business-logic event handlers. Subclasses override the empty before,
 * after and execute hooks. The caller must assign a context through proxy before createBI is used,
 * because every business interface is built on that context. The helpers report failures by
 * throwing ErrorException, collect text in the message builder held on BIFactory, and set
 * Money-typed properties through reflection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Forks.Utils;
using Forks.EnterpriseServices.BusinessInterfaces;

namespace FendaVan.WebPluginFramework.PythonLib {
    public abstract class BLMethodEventsBase {
        private IDmoContext mContext;

        public virtual void before() {
        }

        public virtual void after() {
        }

        public virtual void execute() {
        }

        /// <summary>
        /// The getter checks that a context has been assigned, so reading proxy or calling createBI
        /// before the setter runs fails there.
        /// </summary>
        public IDmoContext proxy {
            get {
                PCheck.IsNotNull(mContext, "BLMethodEventsBase.context没有初始化");
                return mContext;
            }
            set {
                mContext = value;
            }
        }

        public T createBI<T>() {
            // The context is read through the proxy getter, so this fails the same way while no
            // context is assigned.
            return BIFactory.Create<T>(BCWrapClassType.DMOBI, proxy);
        }

        /// <summary>
        /// 调用python返回一个错误的消息框
        /// </summary>
        /// <param name="msg"></param>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void error(string msg) {
            // Throwing means nothing after the call in the caller runs; the message is carried by
            // ErrorException.
            throw new ErrorException(msg);
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public object isNull(object val, object nullValue) {
            // Only null is replaced, so isNull(null, 0) gives 0, while isNull("", 0) keeps the
            // empty string.
            return val ?? nullValue;
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        protected void appendMessage(string msg) {
            // The builder is reached through the BIFactory type, so each handler's lines go into
            // the same shared text.
            BIFactory.MsgBuilder.AppendLine(msg);
        }

        #region 检查为空

        /// <summary>
        /// 值是否为空，为空引发异常
        /// </summary>
        /// <param name="value"></param>
        /// <param name="msg"></param>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        protected void emptyError(object value, string msg) {
            // Only null and the empty string count as empty: a string of spaces, 0 or an empty
            // collection all pass.
            if (value == null || (value is string && string.IsNullOrEmpty(value.ToString()))) {
                throw new ErrorException(msg);
            }
        }

        /// <summary>
        /// 遍历集合并判断如果集合中成员的<paramref name="propName"/>属性值为空，则引发错误
        /// </summary>
        /// <param name="value">被遍历的集合</param>
        /// <param name="propName">成员的属性</param>
        /// <param name="msg">引发的错误信息</param>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        protected void eachEmptyError(object value, string propName, string msg) {
            // A value that cannot be enumerated raises a plain Exception rather than
            // ErrorException.
            if (!(value is System.Collections.IEnumerable)) {
                throw new Exception("传入的对象不可遍历");
            }
            foreach (object val in value as System.Collections.IEnumerable) {
                // Checking stops at the first member whose property is empty, and a null member
                // throws ArgumentNullException from GetPropertyValue.
                emptyError(GetPropertyValue(val, propName), msg);
            }
        }

        /// <summary>
        /// 获取对象中指定属性的值
        /// </summary>
        /// <param name="container">被提取属性值的对象</param>
        /// <param name="propName">属性名</param>
        /// <returns></returns>
        private static object GetPropertyValue(object container, string propName) {
            if (container == null) {
                throw new ArgumentNullException("container");
            }
            if (string.IsNullOrEmpty(propName)) {
                throw new ArgumentNullException("propName");
            }
            // The lookup ignores case, so "name" finds a property declared as Name.
            PropertyDescriptor prop = TypeDescriptor.GetProperties(container).Find(propName, true);
            if (prop == null) {
                throw new ErrorException(
                    string.Format("不能在类型{0}中发现{1}属性", container.GetType().FullName, propName));
            }
            return prop.GetValue(container);
        }

        #endregion 检查为空

        #region 属性设置

        /// <summary>
        /// 属性是Nullable Money的处理过程
        /// </summary>
        /// <param name="container"></param>
        /// <param name="propName">属性名</param>
        /// <param name="value">转换后的值</param>
        public void setMoney(object container, string propName, object value) {
            PropertyDescriptor prop = TypeDescriptor.GetProperties(container).Find(propName, true);
            Type type = prop.PropertyType;
            // Only a Nullable property can be cleared with null; otherwise a null value goes on to
            // Convert.ToDecimal, which gives 0.
            if (type.Name == "Nullable`1") {
                type = type.GetGenericArguments()[0];
                if (value == null) {
                    prop.SetValue(container, null);
                    return;
                }
            }
            // Only the type name is compared, so any one-argument generic type named Money is
            // accepted.
            if (type.Name != "Money`1") {
                throw new Exception(string.Format("未支持的类型:{0}", type.FullName));
            }
            decimal realValue = Convert.ToDecimal(value);
            // The first non-public instance constructor is used and must take a single decimal,
            // e.g. 12.5 becomes a Money built from 12.5m.
            var constructor = type.GetConstructors(System.Reflection.BindingFlags.NonPublic |
                       System.Reflection.BindingFlags.Instance)[0];
            object money = constructor.Invoke(new object[] { realValue });
            prop.SetValue(container, money);
        }

        #endregion 属性设置
    }

    /// <summary>
    /// Marks failures raised by error, emptyError and GetPropertyValue, apart from the plain
    /// Exception thrown for unsupported input.
    /// </summary>
    public class ErrorException : Exception {
        public ErrorException() {
        }

        public ErrorException(string msg)
            : base(msg) {
        }

        /// <summary>
        /// This constructor lets the exception be rebuilt from serialized data.
        /// </summary>
        public ErrorException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) {
        }
    }
}
