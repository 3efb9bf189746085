// Stand-in for Forks.EnterpriseServices.SimpleScript: the functions that formulas may call, and their help.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Forks.EnterpriseServices.SimpleScript {

    public sealed class FunctionDescriptor {
        /// <summary>The call form, e.g. "Round(x, n)".</summary>
        public string Sign { get; set; }
        public string Desc { get; set; }
    }

    /// <summary>Marks a public static method as a formula function, with its call form and help.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class FunctionAttribute : Attribute {

        public FunctionAttribute(string sign, string desc) {
            Sign = sign;
            Desc = desc;
        }

        public string Sign { get; private set; }

        public string Desc { get; private set; }

        private static readonly Lazy<Dictionary<string, FunctionDescriptor>> mFunctions = new Lazy<Dictionary<string, FunctionDescriptor>>(() =>
            typeof(FunctionAttribute).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                .Select(m => new { m.Name, Attribute = (FunctionAttribute)GetCustomAttribute(m, typeof(FunctionAttribute)) })
                .Where(f => f.Attribute != null)
                .ToDictionary(f => f.Name, f => new FunctionDescriptor { Sign = f.Attribute.Sign, Desc = f.Attribute.Desc }, StringComparer.OrdinalIgnoreCase));

        /// <summary>The names of the functions that contain <paramref name="qbe"/> (any case), in order; all for an empty one.</summary>
        public static IList<string> FindNames(string qbe) {
            return mFunctions.Value.Keys.Where(n => string.IsNullOrEmpty(qbe) || n.IndexOf(qbe, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderBy(n => n, StringComparer.Ordinal).ToList();
        }

        /// <summary>The function's call form and help; an unknown name throws.</summary>
        public static FunctionDescriptor GetDescriptor(string name) {
            FunctionDescriptor descriptor;
            if (!mFunctions.Value.TryGetValue(name, out descriptor)) throw new ArgumentException("没有函数" + name, "name");
            return descriptor;
        }
    }

    /// <summary>The functions that the formulas of a calculation sheet call.</summary>
    public static class Functions {

        [Function("ABS(x)", "x的绝对值")]
        public static decimal ABS(decimal x) { return Math.Abs(x); }

        [Function("ROUND(x, n)", "x四舍五入到n位小数")]
        public static decimal ROUND(decimal x, int n) { return Math.Round(x, n, MidpointRounding.AwayFromZero); }

        [Function("SUM(x1, x2, ...)", "各数之和")]
        public static decimal SUM(params decimal[] x) { return x.Sum(); }

        [Function("MAX(x1, x2, ...)", "各数中最大的")]
        public static decimal MAX(params decimal[] x) { return x.Max(); }

        [Function("MIN(x1, x2, ...)", "各数中最小的")]
        public static decimal MIN(params decimal[] x) { return x.Min(); }

        [Function("IF(条件, 真值, 假值)", "条件成立时为真值，否则为假值")]
        public static object IF(bool condition, object whenTrue, object whenFalse) { return condition ? whenTrue : whenFalse; }
    }
}
