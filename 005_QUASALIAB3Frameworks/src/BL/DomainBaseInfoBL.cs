/*
 * Business-logic base for objects that belong to a domain. It adds Domain_ID to the minimal loaded
 * properties, fills in domain data on new objects before the base setup runs, and chooses between
 * two same-name checks.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.Utils;

namespace QUASALIA.B3Frameworks.BL
{
    public abstract class DomainBaseInfoBL<T> : BaseInfoBL<T> where T : DomainBaseInfo, new()
    {
        protected override List<string> MinDmoProperties
        {
            get
            {
                var result = base.MinDmoProperties;
                result.Add("Domain_ID");
                return result;
            }
        }

        /// <summary>
        /// 默认是true(允许重复). 如为false,则在同一板块内不能存在重名的对象
        /// </summary>
        protected virtual bool AllowGlobalSameName
        {
            get { return true; }
        }

        protected override void CheckSameName(T dmo)
        {
            // When AllowGlobalSameName is false, the base check runs. Otherwise, which is the
            // default, a duplicate name is rejected only when it falls in the same domain, checked
            // through InnerBLUtil.
            if (AllowGlobalSameName == false)
            {
                base.CheckSameName(dmo);
            }
            else
            {
                if (InnerBLUtil.ExistsDomainSameName(Session, dmo))
                {
                    throw new ApplicationException("板块内部名称重复");
                }
            }
        }

        protected override void doInitNewDmo(T dmo)
        {
            // Domain setup runs before the base initialization.
            DomainUtil.InitNewDmo(dmo);
            base.doInitNewDmo(dmo);
        }
    }
}
