// Stand-in for Forks.EnterpriseServices.SimpleScript: the functions that formulas may call, and their help.
using System;
using System.Collections.Generic;

namespace Forks.EnterpriseServices.SimpleScript {

    public sealed class FunctionDescriptor {
        /// <summary>The call form, e.g. "Round(x, n)".</summary>
        public string Sign { get; set; }
        public string Desc { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class FunctionAttribute : Attribute {

        const string Issue = "formula functions come with the issue that runs the calculation sheets";

        /// <summary>The names of the functions that match <paramref name="qbe"/>.</summary>
        public static IList<string> FindNames(string qbe) { throw new NotImplementedException(Issue); }

        public static FunctionDescriptor GetDescriptor(string name) { throw new NotImplementedException(Issue); }
    }
}
