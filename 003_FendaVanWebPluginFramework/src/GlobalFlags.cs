/*
 * Keeps named on/off switches in one process-wide dictionary: On and Off write every given name,
 * with the last write winning, and get reads a name back or returns the caller's default when it
 * was never set.
 */
using System;
using System.Collections.Generic;

namespace FendaVan.WebPluginFramework
{
    /// <summary>
    /// 全局标记。用于需要配置的全局能力的开关
    /// </summary>
    public static class GlobalFlags
    {
        private static Dictionary<string, bool> mDic = new Dictionary<string, bool>();

        /// <summary>
        /// 获取标记
        /// </summary>
        /// <param name="name">标记名称</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        public static bool get(string name, bool defaultValue = false)
        {
            bool value;
            // Names are matched case-sensitively by the default string comparer; a null name
            // throws ArgumentNullException here and in On and Off.
            if (mDic.TryGetValue(name, out value))
            {
                return value;
            }
            else
            {
                return defaultValue;
            }
        }

        public static void On(params String[] parameters)
        {
            foreach (var name in parameters)
            {
                mDic[name] = true;
            }
        }

        public static void Off(params String[] parameters)
        {
            foreach (var name in parameters)
            {
                mDic[name] = false;
            }
        }
    }
}
