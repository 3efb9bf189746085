/*
 * Enforces at most one business case per bill type within a domain, and looks up the active
 * business case for a bill type in the current domain. beforeSave runs the duplicate check, which
 * queries the same entity table but leaves out the record being saved.
 */
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using System;

namespace QUASALIA.B3Frameworks.BL
{
    /// <summary>
    /// 业务方案
    /// </summary>
    public class BusinessCaseBL : DomainBaseInfoBL<BusinessCase>, IBusinessCaseBL
    {
        /// <summary>
        /// Runs the base checks first, then rejects the save when another record in the same domain
        /// already uses this bill type.
        /// </summary>
        protected override void beforeSave(BusinessCase dmo)
        {
            base.beforeSave(dmo);

            // 检查是否重复
            if (__ExistsDomainSameBillTypeID(this.Session, dmo))
            {
                throw new Exception("已定义相同单据类型的业务方案");
            }
        }

        /// <summary>
        /// Selects the constant 1 from at most one matching row, so a non-null scalar means a
        /// conflicting record exists; stopped records still count as conflicts here.
        /// </summary>
        static bool __ExistsDomainSameBillTypeID(IDmoSession session, BusinessCase dmo)
        {
            DQueryDom qd = new DQueryDom(new JoinAlias(typeof(BusinessCase)));

            // A new record has no positive ID yet; for an existing one, e.g. ID 7, the row with ID
            // 7 is excluded so the record does not conflict with itself.
            if (dmo.ID > 0)
            {
                qd.Where.Conditions.Add(DQCondition.InEQ("ID", dmo.ID));
            }

            qd.Where.Conditions.Add(DQCondition.EQ("Domain_ID", dmo.Domain_ID));
            qd.Where.Conditions.Add(DQCondition.EQ("BillTypeID", dmo.BillTypeID));
            qd.Range = SelectRange.Top(1);
            qd.Columns.Add(DQSelectColumn.Create<int>(DQExpression.Snippet<int>("1"), "Column1"));

            return session.ExecuteScalar(qd) != null;
        }

        /// <summary>
        /// Filters by the current domain rather than a domain taken from an argument, and skips
        /// stopped records; with no match the scalar is null, as the existence check above relies
        /// on.
        /// </summary>
        public BusinessCase LoadByBillTypeID(short billTypeID)
        {
            DmoQuery query = new DmoQuery(typeof(BusinessCase));
            query.Where.Conditions.Add(DQCondition.EQ("Domain_ID", DomainContext.Current.ID));
            query.Where.Conditions.Add(DQCondition.EQ("BillTypeID", billTypeID));
            query.Where.Conditions.Add(DQCondition.EQ("Stopped", false));
            query.Range = SelectRange.Top(1);
            return (BusinessCase)Session.ExecuteScalar(query);
        }
    }
}
