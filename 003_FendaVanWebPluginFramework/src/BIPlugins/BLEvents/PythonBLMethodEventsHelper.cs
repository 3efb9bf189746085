/*
 * Runs per-method Python event scripts around a business-logic call. The constructor loads the
 * script stored for a method key through BLMethodEventsIOService and passes it through
 * PythonSecurityUtil.Check. It then takes the compiled code from CompiledCodePool, runs it in a
 * fresh scope seeded with user and time globals and empty action lists, and reads back the
 * `_eventobj` the script defines. Callers then call Before, perform the wrapped operation, and
 * call After. Each runs a script hook plus the named actions the script queued, looked up among
 * IBLMethodAction types found in plugin algorithm assemblies. PythonScriptHelper takes script text
 * directly and adds an Execute hook.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using Forks.Utils;
using Forks.Utils.Caching;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Install;
using Forks.EnterpriseServices.BusinessInterfaces;
using Microsoft.Scripting.Hosting;
using FendaVan.WebPluginFramework.PythonLib;

namespace FendaVan.WebPluginFramework.BIPlugins.BLEvents
{
    public class BLMethodEventsHelper{
        /// <summary>
        /// Template of an event class derived from BLMethodEventsBase with empty before and after
        /// hooks.
        /// </summary>
        public const string DefaultScript=@"class BLMethodEvents(BLMethodEventsBase):
	def before(self):
		pass

	def after(self):
		pass

";

        /// <summary>
        /// When true, Init uses the script text it is given instead of loading the stored one; only
        /// PythonScriptHelper sets it, before calling Init.
        /// </summary>
        protected bool useScript = false;
        private string mScript;
        /// <summary>
        /// Stays null when no script exists for the method; AddLocalVar, Before, After and Execute
        /// all test it and then do nothing.
        /// </summary>
        protected ScriptScope mModule;
        protected BLMethodEventsBase mEventObj;
        public BLMethodEventsHelper(string method,IDmoContext context)
        {
            // An empty method key skips loading entirely, so mModule stays null and the helper is
            // inert; PythonScriptHelper relies on this by passing an empty key.
            if (string.IsNullOrEmpty(method)) return;
            Init(method,string.Empty,context);
        }

        protected void Init(string method, string script, IDmoContext context)
        {
            if (useScript) mScript = script;
            else mScript = BLMethodEventsIOService.Get(method);
            // No stored script (null or empty) leaves the helper inert rather than failing.
            if (string.IsNullOrEmpty(mScript)) return;
            PythonSecurityUtil.Check(mScript);
            var code = CompiledCodePool.Get(mScript);
            mModule = CompiledCodePool.Engine.CreateScope();
            
            // These variables exist before the script's top-level code runs, so the script can
            // read the globals and append action names to the two lists and per-action arguments
            // to action_parameters.
            mModule.SetVariable("gUser", BLContext.User);
            mModule.SetVariable("gNow", BLContext.Now);
            mModule.SetVariable("gToday", BLContext.Today);
            mModule.SetVariable("before_actions", new List<string>());
            mModule.SetVariable("after_actions", new List<string>());
            mModule.SetVariable("action_parameters", new Dictionary<object,object>());
            // Executing the module is what defines `_eventobj`; it must be done before the lookup
            // below.
            code.Execute(mModule);
            try{
                // A `_eventobj` of the wrong type makes GetVariable throw InvalidCastException,
                // which is rewrapped as a WpfException naming the method; proxy gives the hooks
                // and actions the caller's context.
                mEventObj = mModule.GetVariable<BLMethodEventsBase>("_eventobj");
                mEventObj.proxy = context;
            }catch (InvalidCastException e){
                throw new WpfException("业务逻辑设置脚本'"+method+"'没有从BLMethodEventsBase派生",e);
            }
        }

        /// <summary>
        /// Before and After read a scope variable named "dmo" and pass it to every action; it is
        /// put into the scope here or by the script itself.
        /// </summary>
        public void AddLocalVar(string name,object value)
        {
            if (mModule == null)
                return;
            mModule.SetVariable(name, value);
        }

        public void Before()
        {
            if (mModule == null)
                return;
            // The hook runs before the list is read, so names it appends to before_actions during
            // before() are executed in this same call.
            TraceLog.NewLineRaw("BLMethodEvents", "before");
            mEventObj.before();
            TraceLog.NewLineRaw("BLMethodEvents", "before_actions");
            IList<string> before_actions;
            IDictionary<object, object> action_parameters;
            // A missing action_parameters leaves the variable null, which ExecuteAction accepts by
            // passing null arguments.
            mModule.TryGetVariable<IDictionary<object, object>>("action_parameters", out action_parameters);
            object dmo;
            mModule.TryGetVariable<object>("dmo", out dmo);
            if (mModule.TryGetVariable("before_actions", out before_actions))
            {
                foreach (var action in before_actions)
                {
                    ExecuteAction(mEventObj.proxy, action, dmo, action_parameters);
                }
            }
        }

        /// <summary>
        /// Looks the name up, rejects it if its features are not enabled, then passes the entry of
        /// action_parameters keyed by the action name; e.g. {"Stamp": 5} gives action "Stamp" the
        /// value 5 and any other action null. Unknown names and failures inside the action both
        /// surface as ApplicationException, the latter carrying the inner message.
        /// </summary>
        private void ExecuteAction(IDmoContext dmoContext, string actionName, object dmo, IDictionary<object, object> action_parameters)
        {
            IBLMethodAction action;
            if(TryGetBLMethodAction(actionName, out action)){
                if (!FeatureUtil.FeaturesEnabled(action.Features)){
                    throw new ApplicationException(string.Format("业务逻辑动作{0}没有得到授权", actionName));
                }
                object parameters = null;
                if (action_parameters != null)
                {
                    action_parameters.TryGetValue(actionName, out parameters);
                }
                try{
                    action.Execute(dmoContext, dmo, parameters);
                }catch (Exception e){
                    throw new ApplicationException(string.Format("执行业务逻辑动作{0}时出现问题:{1}",actionName,e.Message),e);
                }
            }
            else{
                throw new ApplicationException(string.Format("未在系统中发现名称为{0}的业务逻辑动作",actionName));
            }
        }

        /// <summary>
        /// Built once, on first use, by scanning the algorithm assemblies of every loaded plugin
        /// and instantiating each non-abstract IBLMethodAction through its parameterless
        /// constructor; when two actions share a Name the later one replaces the earlier.
        /// </summary>
        private static Lazy<Dictionary<string, IBLMethodAction>> mAllBLMethodActions = new Lazy<Dictionary<string, IBLMethodAction>>(() =>
        {
            Dictionary<string, IBLMethodAction> dict=new Dictionary<string, IBLMethodAction>();
            foreach (var plugin in PluginManager.Current.Plugins)
            {
                foreach (var assembly in plugin.GetAssembliesByType(Plugins.AssemblyFileTypes.Algorithms))
                {
                    foreach (var type in assembly.GetTypes())
                    {
                        if(type.IsAbstract)continue;
                        if (!typeof (IBLMethodAction).IsAssignableFrom(type))continue;
                        var obj = (IBLMethodAction)(Activator.CreateInstance(type));
                        dict[obj.Name] = obj;
                    }
                }
            }
            return dict;
        });

        /// <summary>
        /// Filtered by feature state on every call, so the result follows feature changes while the
        /// instances themselves stay cached.
        /// </summary>
        public static IEnumerable<IBLMethodAction> GetAvailBLMethodActions(){
            return mAllBLMethodActions.Value.Values.Where(item=>FeatureUtil.FeaturesEnabled(item.Features));
        }

        private bool TryGetBLMethodAction(string actionName, out IBLMethodAction action)
        {
            return mAllBLMethodActions.Value.TryGetValue(actionName, out action);
        }

        /// <summary>
        /// Mirror order of Before: queued after_actions run first and the after() hook last, so
        /// names the hook adds to after_actions are not executed.
        /// </summary>
        public void After()
        {
            if (mModule == null)
                return;
            TraceLog.NewLineRaw("BLMethodEvents", "after_actions");
            IDictionary<object, object> action_parameters;
            mModule.TryGetVariable<IDictionary<object, object>>("action_parameters", out action_parameters);
            IList<string> after_actions;
            object dmo;
            mModule.TryGetVariable<object>("dmo", out dmo);
            if (mModule.TryGetVariable("after_actions", out after_actions))
            {
                foreach (var action in after_actions)
                {
                    ExecuteAction(mEventObj.proxy, action, dmo, action_parameters);
                }
            }
            TraceLog.NewLineRaw("BLMethodEvents", "after");
            mEventObj.after();
        }
    }

    /// <summary>
    /// 脚本模式的BLMethodEvents
    /// </summary>
    public class PythonScriptHelper : BLMethodEventsHelper
    {
        /// <summary>
        /// The base constructor receives an empty key and so skips Init; the flag is set first so
        /// this Init uses the given script, leaving method only for the error message.
        /// </summary>
        public PythonScriptHelper(string method, string script, IDmoContext context):base(string.Empty,context)
        {
            useScript = true;
            Init(method, script, context);
        }

        /// <summary>
        /// Runs only the script's execute() hook; no action lists are processed.
        /// </summary>
        public void Execute()
        {
            if (mModule == null)
                return;
            TraceLog.NewLineRaw("BLMethodEvents", "execute");
            mEventObj.execute();
        }
    }
}
