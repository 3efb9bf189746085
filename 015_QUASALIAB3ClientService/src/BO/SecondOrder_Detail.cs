/*
 * Detail line of a supplementary order: each row links to its parent through SecondOrder_ID and
 * stores a Number and a Time.
 */
using QUASALIA.B3Frameworks.BO;
using System;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataForm;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 补单明细表
    /// </summary>
    [Serializable]
    public class SecondOrder_Detail : Base
    {
        /// <summary>
        /// Sets nothing, so Number starts at 0 by default.
        /// </summary>
        public SecondOrder_Detail()
        {
        }

        /// <summary>
        /// 补单档业务ID
        /// </summary>
        public virtual Int64 SecondOrder_ID { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public virtual int Number { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public virtual DateTime Time { get; set; }
    }
}
