/*
 * Records and cancels business closings per bill type within the current domain, where a null bill
 * type is a closing of its own kind. Create inserts a BusinessEnd row stamped with domain, user
 * and time, without any checks on date or order, and Cancel deletes the newest row, by highest ID,
 * that has the same bill type.
 */
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2;
using System;
using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.SqlDoms;

namespace QUASALIA.B3Frameworks.BL
{
    public class BusinessEndBL : BusinessClass , IBusinessEndBL
    {
        /// <summary>
        /// Unlike the accounting-unit closing, no earlier-date or pending-bill check runs here; any
        /// date is stored as given.
        /// </summary>
        public void Create(short? billTypeID, DateTime date)
        {
            BusinessEnd dmo = new BO.BusinessEnd();
            dmo.BillTypeID = billTypeID;
            dmo.Date = date;
            dmo.Domain_ID = DomainContext.Current.ID;
            dmo.CreateUser_ID = BLContext.User.ID;
            dmo.CreateTime = BLContext.Now;
            Session.Insert(dmo);
        }

        /// <summary>
        /// 撤销业务结账信息
        /// </summary>
        public void Cancel(short? billTypeID)
        {
            #region 步骤1：创建查询选择需要删除的第一条记录
            //创建查询
            DQueryDom dQuery = new DQueryDom(new JoinAlias(typeof(BusinessEnd)));
            //搜索条件
            dQuery.Where.Conditions.Add(DQCondition.EQ("Domain_ID", DomainContext.Current.ID));
            if (billTypeID.HasValue)
            {
                dQuery.Where.Conditions.Add(DQCondition.EQ("BillTypeID", billTypeID.Value));
            }
            else
            {
                // A null type is matched explicitly as null, so typeless closings are found and
                // kept apart from closings of any specific type.
                dQuery.Where.Conditions.Add(DQCondition.IsNull(DQExpression.Field("BillTypeID")));
            }
            //倒序排列
            dQuery.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID", true));
            //取第一个
            dQuery.Range = SelectRange.Top(1);
            //选择字段
            dQuery.Columns.Add(DQSelectColumn.Field("ID"));
            //执行执行该查询，返回第一个结账信息的标识
            long? id = dQuery.EExecuteScalar<long?>(Session);
            if (id == null)
            {
                throw new Exception("当前单据类型没有可撤销的结账");
            }

            #endregion

            #region 步骤2：删除找到的
            // Only the one row found above is removed; earlier closings for that type remain.
            DQDeleteDom deleteDom = new DQDeleteDom(typeof(BO.BusinessEnd));
            deleteDom.Where.Conditions.Add(DQCondition.EQ("ID", id));
            Session.ExecuteNonQuery(deleteDom);
            #endregion

        }

    }
}
