/*
 * Tree base-info logic for domain-scoped objects. New objects get domain setup before the tree
 * setup, and name checks cover the whole domain unless a subclass turns that off.
 */
using System;
using Forks.EnterpriseServices;
using QUASALIA.B3Frameworks.Utils; 



namespace QUASALIA.B3Frameworks.BL
{
	/// <summary>
	/// 板块树形类基础信息BL
	/// </summary>
	public abstract class DomainTreeBaseInfoBL< TDmo > : TreeBaseInfoBL< TDmo >
		where TDmo : BO.DomainTreeBaseInfo, new()
	{

        protected override void doInitNewDmo(TDmo dmo)
        {
            // Domain fields are filled first, so the base tree initialisation runs on top of them.
            DomainUtil.InitNewDmo(dmo);
            base.doInitNewDmo(dmo);
        }

        /// <summary>
        /// 是否在整板块内检查重名
        /// </summary>
        protected virtual bool AllowGlobalSameName
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// 检查同名
        /// </summary>
        /// <param name="dmo"></param>
        protected override void CheckSameName(TDmo dmo)
        {
            // When a subclass returns false, the inherited tree-level name check is used instead.
            if (!AllowGlobalSameName)
            {
                base.CheckSameName(dmo);
                return;
            }

            //检查名称重复
            if (InnerBLUtil.ExistsDomainSameName(Session, dmo))
            {
                throw new ApplicationException("板块内部名称重复");
            }
        }
	}
}
