/*
 * Stores a permission-tree node template whose Content text holds space-separated IDs, exposed as
 * a list through IDList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Forks.Utils;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 权限树节点模板
    /// </summary>
    [Forks.EnterpriseServices.LogicName("权限树节点模板")]
    [DFClass]
    public class OrganizationNodeTemplate : DomainBaseInfo
    {
        /// <summary>
        /// 内容
        /// </summary>
        [DbColumn(DbType = System.Data.SqlDbType.Text)]
        public String Content { get; set; }

        IList<long> mIDList;
        /// <summary>
        /// 主体编号
        /// </summary>
        [NonDmoProperty]
        public IList<long> IDList
        {
            get
            {
                return Converter.CreateIfNull(ref mIDList, () =>
                {
                    // Null Content yields an empty list, and repeated spaces are dropped, so "3
                    // 15 7" gives [3, 15, 7]. A non-numeric token makes Int64.Parse throw.
                    String[] splited = (Content ?? "").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    return splited.Select(item => Int64.Parse(item)).ToList();
                });
            }
            set
            {
                mIDList = value;
                // Assigning the list rewrites Content as the IDs joined by single spaces, which
                // keeps both forms in step.
                Content = String.Join(" ", mIDList);
            }
        }
    }

}
