/*
 * Persists event scripts as BLMethodEventsRec records keyed by method name. Each operation opens
 * its own ReadCommitted session and commits it before disposal, so no session is shared between
 * calls.
 */
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Install;
using Forks.Utils;
using Forks.Utils.Caching;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using FendaVan.WebPluginFramework.PythonLib;

namespace FendaVan.WebPluginFramework.BIPlugins
{
    internal sealed class BLMethodEventsDBIOService : IBLMethodEventsIOService{
        public string Get(string method){
            var propertyHash = new PropertyHash(1);
            propertyHash.Add("Method", method);
            // The identity uses the Method property alone, so each method key maps to at most one
            // record.
            var id = new DmoIdentity(typeof (BLMethodEventsRec), propertyHash);
            using (var context = Dmo.NewSession(0, default(SessionBehaviors), System.Data.IsolationLevel.ReadCommitted))
            {
                var dmo = (BLMethodEventsRec)context.Load(id);
                if (dmo == null)
                {
                    // A missing record returns null without committing; the using block still
                    // disposes the session.
                    return null;
                }
                context.Commit();
                return dmo.Script;
            }
        }

        /// <summary>
        /// Always inserts a new record without checking for an existing one;
        /// BLMethodEventsIOService.Put deletes the old record first.
        /// </summary>
        public void Put(string puglin,string blInterface,string methodName,string method, string script){
            using (var context = Dmo.NewSession(0, default(SessionBehaviors), System.Data.IsolationLevel.ReadCommitted))
            {
                var dmo = new BLMethodEventsRec{ Plugin=puglin,Interface=blInterface,MethodName=methodName,Method = method, Script = script };
                context.AddNew(dmo);
                context.Commit();
            }
        }

        public void Reset(string method)
        {
            using (var context = Dmo.NewSession(0, default(SessionBehaviors), System.Data.IsolationLevel.ReadCommitted))
            {
                // The delete is issued from an object carrying only the Method key.
                var dmo = new BLMethodEventsRec { Method = method };
                context.AddDelete(dmo);
                context.Commit();
            }
        }
    }
}
