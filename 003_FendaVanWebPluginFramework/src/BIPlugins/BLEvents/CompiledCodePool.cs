/*
 * Compiles Python event scripts with IronPython and caches the result by script text. Get reads a
 * cache whose loader is Compile, so the first request for a text compiles it and later requests
 * reuse it until Remove evicts it. All compiling goes through one lazily created engine that has
 * the framework, Dmo and BL plugin assemblies loaded.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Forks.Utils;
using Forks.Utils.Collections;
using IronPython.Hosting;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using FendaVan.WebControls2.BillReports;
using FendaVan.WebPluginFramework.Plugins;
using FendaVan.WebPluginFramework.PythonLib;

namespace FendaVan.WebPluginFramework.BIPlugins.BLEvents
{
    internal static class CompiledCodePool
    {
        private static ScriptEngine mEngine;

        private static readonly IOnLoadObjectCache<string, CompiledCode> mCache = new OnLoadObjectCache<string, CompiledCode>(Compile);

        public static CompiledCode Compile(string script)
        {
            // The script is wrapped between an import line and a line that builds BLMethodEvents
            // into _eventobj, so it must define a class of that name that can be constructed with
            // no arguments.
            ScriptSource source = Engine.CreateScriptSourceFromString(
                "from FendaVan.WebPluginFramework.PythonLib import BLMethodEventsBase, ErrorException\n" + script + "\n_eventobj = BLMethodEvents()\n",
                SourceCodeKind.Statements);
            try
            {
                return source.Compile();
            }
            catch (Exception e)
            {
                // Compile errors are formatted by the engine into readable text and rethrown as
                // ForksLibException, with the original kept as the inner exception.
                ExceptionOperations operations = Engine.GetService<ExceptionOperations>();
                string message = operations.FormatException(e);
                throw new ForksLibException(message, e);
            }
        }

        public static CompiledCode Get(string script)
        {
            return mCache[script];
        }

        internal static ScriptEngine Engine
        {
            get { return LazyInitializer.EnsureInitialized(ref mEngine, CreateEngine); }
        }

        private static ScriptEngine CreateEngine()
        {
            ScriptEngine engine = Python.CreateEngine();
            engine.Runtime.LoadAssembly(typeof(BLMethodEventsHelper).Assembly);

            ListSet<Assembly> assemblies = new ListSet<Assembly>();
            assemblies.AddRange(PluginManager.Current.GetAssembliesByType(AssemblyFileTypes.Dmo | AssemblyFileTypes.BL));
            // This assembly was already loaded above, so it is dropped from the set.
            assemblies.Remove(typeof(BLMethodEventsHelper).Assembly);
            assemblies.Add(typeof(ErrorException).Assembly);
            assemblies.Add(typeof(BillReportParser).Assembly);

            foreach (Assembly assembly in assemblies)
                engine.Runtime.LoadAssembly(assembly);

            return engine;
        }

        public static void Remove(string script)
        {
            mCache.Remove(script);
        }
    }
}
