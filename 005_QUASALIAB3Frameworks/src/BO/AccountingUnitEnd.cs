/*
 * Defines the stored record of an accounting-unit closing: the domain, the unit, the closing date,
 * which the database column does not allow to be null, and who created it and when, with unit and
 * creator names pulled in through joins. A static registry maps bill types to functions that take
 * a session and an object and return an optional long; it is filled through
 * RegisterReferencedAccountingUnitEnd and read inside the assembly through
 * ReferencedAccountingUnitEndDic.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DataDictionary;
using Forks.EnterpriseServices.DomainObjects2;
using System;
using System.Collections.Generic;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 会计单位结账信息
    /// </summary>
    [LogicName("会计单位结账")]
    [Serializable]
    public class AccountingUnitEnd : Base
    {
        #region 静态部分
        /// <summary>
        /// One process-wide dictionary shared by all instances; each bill type can be registered
        /// once.
        /// </summary>
        private static Dictionary<Type, Func<IDmoSession, object, long?>> mReferencedAccountingUnitEndDic = new Dictionary<Type, Func<IDmoSession, object, long?>>();

        /// <summary>
        /// Returns the live dictionary itself, so readers see later registrations.
        /// </summary>
        internal static Dictionary<Type, Func<IDmoSession, object, long?>> ReferencedAccountingUnitEndDic
        {
            get
            {
                return mReferencedAccountingUnitEndDic;
            }
        }

        /// <summary>
        /// 注册被引用的会计单位结账信息,如注册了会计单位结账之后单据中不能出现单位的期初数据等
        /// </summary>
        public static void RegisterReferencedAccountingUnitEnd(Type billType, Func<Forks.EnterpriseServices.DomainObjects2.IDmoSession, object, long?> func)
        {
            // Dictionary.Add throws when the bill type is already registered, so a second
            // registration of the same type fails.
            mReferencedAccountingUnitEndDic.Add(billType, func);
        }
        #endregion

        /// <summary>
        /// 账套ID
        /// </summary>
        public Int64 Domain_ID { get; set; }

        /// <summary>
        /// 会计单位ID
        /// </summary>
        [DbColumn(Index = IndexType.Normal)]
        public Int64 AccountingUnit_ID { get; set; }

        /// <summary>
        /// 会计单位名称
        /// </summary>
        [JoinAttribute("AccountingUnit_ID", "ID")]
        [ReferenceTo(typeof(AccountingUnit), "Name")]
        [DFPrompt("会计单位")]
        public string AccountingUnit_Name { get; set; }

        /// <summary>
        /// 结账日期
        /// </summary>
        [DbColumn(AllowNull = false)]
        [DFNotEmpty]
        [LogicName("结帐日期")]
        public DateTime? Date { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [LogicName("创建时间")]
        public DateTime? CreateTime { get; set; }

        /// <summary>
        /// 创建人标识
        /// </summary>
        [LogicName("创建人ID")]
        [DFPrompt("创建人")]
        public long? CreateUser_ID { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [Join("CreateUser_ID" , "ID")]
        [LogicName("创建人")]
        [ReferenceTo(typeof(WpfUser) , "Name")]
        public string CreateUser_Name { get; set; }
    }
}
