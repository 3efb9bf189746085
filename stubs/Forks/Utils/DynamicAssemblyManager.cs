// Stand-in for Forks.Utils.DynamicAssemblyManager, which keeps one dynamic module per name for generated types.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

namespace Forks.Utils {

    public static class DynamicAssemblyManager {

        private static readonly Dictionary<string, ModuleBuilder> mModules = new Dictionary<string, ModuleBuilder>();

        public static ModuleBuilder GetOrCreate(string name) {
            lock (mModules) {
                ModuleBuilder module;
                if (!mModules.TryGetValue(name, out module)) {
                    var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Run);
                    mModules.Add(name, module = assembly.DefineDynamicModule(name));
                }
                return module;
            }
        }
    }
}
