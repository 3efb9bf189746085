/*
 * Writes OperationLog entries that record who did which operation on which entity, when, from
 * which client IP, and whether it succeeded. Log opens and commits its own session, while
 * LogSuccess only adds the entry to the caller's session and leaves committing to the caller. Both
 * take the user, time and IP from BLContext, so a context must be set on the current thread.
 */
using System;
using System.Linq;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;
using Forks.Utils.Collections;
using System.Web;
using System.Data;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebPluginFramework
{
    public static class LogHelper
    {
        public static void Log(object dmoObject, string operate, bool success)
        {
            using (IDmoSessionWithTransaction session = Dmo.NewSession(0, SessionBehaviors.None, IsolationLevel.ReadCommitted))
            {
                PCheck.IsNotNullA(operate, "operate");
                PCheck.IsNotNull(dmoObject, "[操作日志] 实体对象不能为空");
                
                // The entity name is the data-form logic name of the object's runtime type.
                string entityName = DFInfo.Get(dmoObject.GetType()).LogicName;

                session.AddNew(new OperationLog
                (
                    BLContext.User.ID,
                    BLContext.Now,
                    BLContext.ClientIP,
                    entityName,
                    operate,
                    GetID(dmoObject),
                    success
                ));
                session.Commit();
            }
        }

        /// <summary>
        /// Resolves the logic name from the type, then delegates to the overload below.
        /// </summary>
        public static void LogSuccess(IDmoSession session, Type dmoType, long objectID, string operate)
        {
            LogSuccess(session, DFInfo.Get(dmoType).LogicName, objectID, operate);
        }

        public static void LogSuccess(IDmoSession session, string entityName, long objectID, string operate)
        {
            OperationLog log = new OperationLog
            (
                BLContext.User.ID,
                BLContext.Now,
                BLContext.ClientIP,
                entityName,
                operate,
                objectID,
                true
            );
            session.AddNew(log);
        }

        private static long GetID(object dmoObject)
        {
            // Lookup order is the Dmo field ID, then the No of the EntityKey field, then a public
            // ID property read by reflection; the result is 0 when none of them exists.
            IStringKeyedCollection<IDmoFieldInfo> fields = DmoInfo.Get(dmoObject).Fields;
            if (fields.Contains("ID"))
            {

                return (long)fields["ID"].GetValue(dmoObject);
            }
            else if (fields.Contains("EntityKey"))
            {
                return ((EntityKey)fields["EntityKey"].GetValue(dmoObject)).No;
            }
            else
            {
                System.Reflection.PropertyInfo p = dmoObject.GetType().GetProperty("ID");
                if (p == null) return 0;
                return (long)p.GetGetMethod().Invoke(dmoObject, null);
            }
        }
    }
}
