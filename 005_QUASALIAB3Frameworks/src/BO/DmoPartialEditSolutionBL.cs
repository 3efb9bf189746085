/*
 * Business logic for partial edit solutions. It rejects a save whose name is already used by
 * another solution of the same bill type and domain. It also adds DmoTypeID to the base class's
 * MinDmoProperties list.
 */
using System;
using System.Collections.Generic;
using QUASALIA.B3Frameworks.Attributes;
using QUASALIA.B3Frameworks.BL;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils.Collections;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BO
{
    public class DmoPartialEditSolutionBL : DomainBaseInfoBL<DmoPartialEditSolution>, IDmoPartialEditSolutionBL
    {
        /// <summary>
        /// Throws when another row has the same DmoTypeID, Domain_ID and Name.
        /// </summary>
        protected override void CheckSameName(DmoPartialEditSolution dmo)
        {
            //同一类别下名字重复
            var query = new DQueryDom(new JoinAlias(typeof(DmoPartialEditSolution)));
            // For an existing record, leaves out its own ID so saving it again does not clash with
            // itself; a new record with ID 0 is checked against all rows.
            if (dmo.ID > 0)
            {
                query.Where.Conditions.Add(DQCondition.InEQ("ID", dmo.ID));
            }
            query.Where.Conditions.Add(DQCondition.EQ("DmoTypeID", dmo.DmoTypeID));
            query.Where.Conditions.Add(DQCondition.EQ("Domain_ID", dmo.Domain_ID));
            query.Where.Conditions.Add(DQCondition.EQ("Name", dmo.Name));

            query.Range = SelectRange.Top(1);
            // Selects a constant 1 from at most one match; only whether a row exists matters.
            query.Columns.Add(DQSelectColumn.Create(DQExpression.Snippet<int>(@"1"), "Column1"));
            var obj = base.Session.ExecuteScalar(query);
            // A non-null result means a duplicate exists.
            if (obj != null)
            {
                throw new Exception("同一单据类型下部分编辑方案名称重复");
            }
        }

        protected override List<string> MinDmoProperties
        {
            get
            {
                // Takes the base list and appends DmoTypeID before returning it.
                var list = base.MinDmoProperties;
                list.Add("DmoTypeID");
                return list;
            }
        }
    }
}
