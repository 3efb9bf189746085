/*
 * Records and rolls back period closings for an accounting unit within the current domain. Create
 * runs three steps in order: an optional scan of every accounting-unit bill type for unaudited
 * bills up to the closing day, a check that the date is later than the unit's latest closing, and
 * the insert of an AccountingUnitEnd row stamped with domain, user and time. Cancel removes only
 * the newest closing, so closings unwind one at a time in reverse order.
 */
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.SqlDoms;
using System;
using System.Linq;
using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.Utils;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils.Configuration;
using NamedValueTemplate = QUASALIA.B3Frameworks.BO.NamedValueTemplate;

namespace QUASALIA.B3Frameworks.BL
{
    public class AccountingUnitEndBL : BusinessClass , IAccountingUnitEndBL
    {
        /// <summary>
        /// Any failed check throws before the insert, so a rejected call leaves no new row behind.
        /// </summary>
        public void Create(long accountingUnitID , DateTime date)
        {
            #region 步骤1：检查未审核的单据

            // Runs before the date check, so unaudited bills are reported even when the date would
            // also be rejected.
            CheckBillState(accountingUnitID, date);

            #endregion

            #region 步骤3：判断新的结账日期必须比之前的结账日期大
            //创建查询
            DQueryDom dQuery = new DQueryDom(new JoinAlias(typeof(AccountingUnitEnd)));
            //搜索条件
            dQuery.Where.Conditions.Add(DQCondition.EQ("AccountingUnit_ID", accountingUnitID));
            // Scoping by domain keeps closings of the same unit ID in other domains out of the
            // comparison.
            dQuery.Where.Conditions.Add(DQCondition.EQ("Domain_ID" , DomainContext.Current.ID));
            //倒序排列
            dQuery.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID", true));
            //取第一个
            dQuery.Range = SelectRange.Top(1);
            //选择字段
            dQuery.Columns.Add(DQSelectColumn.Field("Date"));
            //执行执行该查询，返回第一个结账信息的日期
            DateTime? existDate = dQuery.EExecuteScalar<DateTime?>(Session);
            //如果存在结账信息，而且存在的结账日期大于或等于当前结账日期，则抛出异常
            if (existDate.HasValue &&
                existDate.Value >= date)
            {
                // The latest row is picked by highest ID, not by highest date; with a latest
                // closing on day D, a new date of D fails and D plus one day passes.
                throw new Exception("新的会计单位结账日期必须在原来的结账日期之后");
            }
            #endregion

            #region 步骤2：创建对象插入
            AccountingUnitEnd dmo = new AccountingUnitEnd();
            dmo.AccountingUnit_ID = accountingUnitID;
            dmo.Date = date;
            dmo.Domain_ID = DomainContext.Current.ID;
            dmo.CreateUser_ID = BLContext.User.ID;
            dmo.CreateTime = BLContext.Now;
            Session.Insert(dmo);
            #endregion
        }

      

        #region 检查是否有未审核单据

        /// <summary>
        /// Throws on the first bill type that has an unaudited bill; later types are not queried.
        /// </summary>
        private void CheckBillState(long accountingUnitID, DateTime date)
        {
            // The switch is read on every call; when it is off, closing proceeds whatever state
            // the bills are in.
            B3FrameworksConfig cfg = new B3FrameworksConfig();
            bool check = cfg.CheckBillStateWhenAccountingUnitEnd;
            if (check == false)
            {//不判断状态
                return;
            }
            //获取所有会计单位隔离的单据类型
            var billBOInfoList = TypeUtil.AllBillBOInfoList
                .Where(item => item.IsAccountingUnitBill).ToList();
            //循环取出未审核单据
            foreach (var item in billBOInfoList)
            {
                //创建查询
                DQueryDom dQuery = new DQueryDom(new JoinAlias(item.Type));
                //搜索条件
                dQuery.Where.Conditions.Add(DQCondition.EQ("AccountingUnit_ID", accountingUnitID));
                dQuery.Where.Conditions.Add(DQCondition.EQ("BillState" , NamedValueTemplate.单据状态.未审核));
                // Adding one day makes the bound "before the next day", so with a midnight date D
                // a bill timed 18:00 on D still counts, while one at 00:00 on D+1 does not.
                dQuery.Where.Conditions.Add(DQCondition.LessThan(item.AccountingUnitBill_TimeField, date.AddDays(+1)));
                //取第一个
                dQuery.Range = SelectRange.Top(1);
                //选择单据的标识
                dQuery.Columns.Add(DQSelectColumn.Field("ID"));
                //执行
                object no = Session.ExecuteScalar(dQuery);
                if (no != null)
                {
                    throw new Exception(string.Format("{0}在当前结账日期范围内存在未审核的单据" , item.LogicName));
                }
            }

        }
        #endregion
        /// <summary>
        /// 撤销会计单位结账信息
        /// </summary>
        public void Cancel(long accountingUnitID)
        {
            #region 步骤1：创建查询选择需要删除的第一条记录
            //创建查询
            DQueryDom dQuery = new DQueryDom(new JoinAlias(typeof(AccountingUnitEnd)));
            //搜索条件
            dQuery.Where.Conditions.Add(DQCondition.EQ("AccountingUnit_ID", accountingUnitID));
            dQuery.Where.Conditions.Add(DQCondition.EQ("Domain_ID", DomainContext.Current.ID));
            //倒序排列
            dQuery.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID", true));
            //取第一个
            dQuery.Range = SelectRange.Top(1);
            //选择字段
            dQuery.Columns.Add(DQSelectColumn.Field("ID"));
            //执行执行该查询，返回第一个结账信息的标识
            long? id = dQuery.EExecuteScalar<long?>(Session);
            // No closing for this unit in the current domain means there is nothing to cancel.
            if (id == null)
            {
                throw new Exception("当前单据类型没有可撤销的结账");
            }

            #endregion

            #region 步骤2：删除找到的
            // Deletes by the single ID found above, so older closings of the unit stay in place.
            DQDeleteDom deleteDom = new DQDeleteDom(typeof(BO.AccountingUnitEnd));
            deleteDom.Where.Conditions.Add(DQCondition.EQ("ID" , id));
            Session.ExecuteNonQuery(deleteDom);
            #endregion

        }
    }
}
