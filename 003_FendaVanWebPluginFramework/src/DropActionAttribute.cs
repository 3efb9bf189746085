/*
 * Marks which methods are open to BLMethodEvents scripting and which parameters or return values
 * are exposed under a script variable name, with static helpers that read these markers by
 * reflection.
 */
using System;
using System.Reflection;
using FendaVan.WebPluginFramework;

namespace FendaVan.WebPluginFramework{
    /// <summary>
    /// 指示某一个方法是否对解析BLMethodEvents.py脚本开放
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class BLEventsEnabledAttribute:Attribute{
        /// <summary>
        /// True exactly when the method carries the attribute.
        /// </summary>
        public static bool Enabled(MethodInfo methodInfo){
            return Attribute.GetCustomAttribute(methodInfo, typeof(BLEventsEnabledAttribute)) != null;
        }
    }

    [AttributeUsage(AttributeTargets.Parameter|AttributeTargets.ReturnValue)]
    public sealed class BLEventsVarAttribute : Attribute
    {
        private readonly String mVarName;
        public BLEventsVarAttribute(String varName)
        {
            mVarName=varName;
        }

        /// <summary>
        /// 名称.Python的函数里使用写Csharp函数参数或者返回值的名称
        /// </summary>
        public String VarName { get { return mVarName; } }
        /// <summary>
        /// Returns false and a null varName when the parameter lacks the attribute, otherwise true
        /// with its VarName.
        /// </summary>
        public static bool IsDefined(ParameterInfo p,out string varName)
        {
            var v = (BLEventsVarAttribute) Attribute.GetCustomAttribute(p, typeof (BLEventsVarAttribute));
            if (v == null)
            {
                varName = null;
                return false;
            }
            varName = v.VarName;
            return true;
        }
    }
}
