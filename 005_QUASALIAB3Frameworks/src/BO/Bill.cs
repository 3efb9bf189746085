/*
 * Abstract root for bills. It holds a bill state, a code, the times of nullify, check and finish,
 * and for each tracked action the ID of the user who did it. Every user ID has a matching name
 * property that the persistence layer fills by joining the ID to the web user type and reading its
 * Name, so names follow the IDs and are not set by hand. This class contains no logic: every
 * property is a plain field-backed getter and setter, and it does not set any times or users
 * itself. The class attributes label the ID column "单号" on forms and declare a partial-edit
 * feature for the Remark property.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using System.Windows;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices;
using FendaVan.WebControls2;
using Forks.Utils;
using QUASALIA.B3Frameworks;
using QUASALIA.B3Frameworks.Utils;
using QUASALIA.B3Frameworks.Attributes;
using System.Data;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace QUASALIA.B3Frameworks.BO
{
    [Serializable]
    [DFCPrompt("单号", Property="ID")]
    [PartialEditFeature("编辑摘要", "Remark", "")]
    public abstract class Bill : Entity
    {
        /// <summary>
        /// Property names kept as string constants so that queries and conditions can refer to
        /// these columns without writing literals. Each value must stay equal to the name of its
        /// property.
        /// </summary>
        public const string BillStateProperty = "BillState", CreateUser_NameProperty = "CreateUser_Name", CheckTimeProperty = "CheckTime", CheckUser_NameProperty = "CheckUser_Name";
        #region 特性字段
        /// <summary>
        /// Kept in memory only: both attributes on RelatedSource keep it out of the stored columns
        /// and out of generated forms.
        /// </summary>
        private Forks.EnterpriseServices.EntityKey _relatedSource;
        /// <summary>
        /// Typed by the named-value template for bill states. Its form mask, "一般单据", limits which
        /// states are offered.
        /// </summary>
        private NamedValue<NamedValueTemplate.单据状态> _billState;
        private DateTime? _nullifyTime;
        private string _nullifyReason;
        private DateTime? _checkTime;
        private DateTime? _finishTime;
        /// <summary>
        /// Each user ID field from here to _finishUser_ID pairs with a *_Name field below that is
        /// resolved by a join.
        /// </summary>
        private long? _createUser_ID;
        private long? _modifyUser_ID;
        private long? _nullifyUser_ID;
        private long? _checkUser_ID;
        private long? _finishUser_ID;
        /// <summary>
        /// Unlike the code on AccountingUnit, this Code has no column constraints here, so nothing
        /// in this class makes it required or unique.
        /// </summary>
        private string _code;
        /// <summary>
        /// Filled from the join on CreateUser_ID and not written back as the user reference.
        /// </summary>
        private string _createUser_Name;
        private string _modifyUser_Name;
        private string _nullifyUser_Name;
        private string _checkUser_Name;
        private string _finishUser_Name;
        #endregion

        #region 数据表的列属性
        /// <summary>
        /// 源EntityKey
        /// </summary>
        [NonDmoProperty]
        [NonDFProperty]
        public Forks.EnterpriseServices.EntityKey RelatedSource
        {
            get
            {
                return this._relatedSource;
            }
            set
            {
                this._relatedSource = value;
            }
        }

        /// <summary>
        /// 单据状态
        /// </summary>
        [DFExtProperty("NamedValueMask", "一般单据")]
        [LogicName("单据状态")]
        public NamedValue<NamedValueTemplate.单据状态> BillState
        {
            get
            {
                return this._billState;
            }
            set
            {
                this._billState = value;
            }
        }

        /// <summary>
        /// 作废时间
        /// </summary>
        [LogicName("作废时间")]
        public DateTime? NullifyTime
        {
            get
            {
                return this._nullifyTime;
            }
            set
            {
                this._nullifyTime = value;
            }
        }

        /// <summary>
        /// 作废原因
        /// </summary>
        [LogicName("作废原因")]
        public string NullifyReason
        {
            get
            {
                return this._nullifyReason;
            }
            set
            {
                this._nullifyReason = value;
            }
        }

        /// <summary>
        /// 审核时间
        /// </summary>
        [LogicName("审核时间")]
        public DateTime? CheckTime
        {
            get
            {
                return this._checkTime;
            }
            set
            {
                this._checkTime = value;
            }
        }

        /// <summary>
        /// 完毕时间
        /// </summary>
        [LogicName("完毕时间")]
        public DateTime? FinishTime
        {
            get
            {
                return this._finishTime;
            }
            set
            {
                this._finishTime = value;
            }
        }

        /// <summary>
        /// 创建人
        /// </summary>
        [LogicName("创建人ID")]
        [DFPrompt("创建人")]
        public long? CreateUser_ID
        {
            get
            {
                return this._createUser_ID;
            }
            set
            {
                this._createUser_ID = value;
            }
        }

        /// <summary>
        /// 最后修改人
        /// </summary>
        [DFPrompt("最后修改人")]
        [LogicName("最后修改人ID")]
        public long? ModifyUser_ID
        {
            get
            {
                return this._modifyUser_ID;
            }
            set
            {
                this._modifyUser_ID = value;
            }
        }

        /// <summary>
        /// 作废操作人
        /// </summary>
        [LogicName("作废人ID")]
        [DFPrompt("作废操作人")]
        public long? NullifyUser_ID
        {
            get
            {
                return this._nullifyUser_ID;
            }
            set
            {
                this._nullifyUser_ID = value;
            }
        }

        /// <summary>
        /// 审核人
        /// </summary>
        [LogicName("审核人ID")]
        [DFPrompt("审核人")]
        public long? CheckUser_ID
        {
            get
            {
                return this._checkUser_ID;
            }
            set
            {
                this._checkUser_ID = value;
            }
        }

        /// <summary>
        /// 完毕操作人
        /// </summary>
        [LogicName("完毕人ID")]
        [DFPrompt("完毕人")]
        public long? FinishUser_ID
        {
            get
            {
                return this._finishUser_ID;
            }
            set
            {
                this._finishUser_ID = value;
            }
        }

        /// <summary>
        /// 编号
        /// </summary>
        [LogicName("编号")]
        public string Code
        {
            get
            {
                return this._code;
            }
            set
            {
                this._code = value;
            }
        }

        /// <summary>
        /// Joins CreateUser_ID to the user type's ID and reads Name. A null CreateUser_ID leaves
        /// the name unresolved.
        /// </summary>
        [JoinAttribute("CreateUser_ID", "ID")]
        [LogicName("创建人")]
        [ReferenceTo(typeof(FendaVan.WebPluginFramework.WpfUser), "Name")]
        public string CreateUser_Name
        {
            get
            {
                return this._createUser_Name;
            }
            set
            {
                this._createUser_Name = value;
            }
        }


        /// <summary>
        /// Same join pattern for the last modifier, keyed by ModifyUser_ID.
        /// </summary>
        [JoinAttribute("ModifyUser_ID", "ID")]
        [LogicName("最后修改人")]
        [ReferenceTo(typeof(FendaVan.WebPluginFramework.WpfUser), "Name")]
        public string ModifyUser_Name
        {
            get
            {
                return this._modifyUser_Name;
            }
            set
            {
                this._modifyUser_Name = value;
            }
        }


        /// <summary>
        /// Resolved from NullifyUser_ID through the user type's Name.
        /// </summary>
        [JoinAttribute("NullifyUser_ID", "ID")]
        [LogicName("作废操作人")]
        [ReferenceTo(typeof(FendaVan.WebPluginFramework.WpfUser), "Name")]
        public string NullifyUser_Name
        {
            get
            {
                return this._nullifyUser_Name;
            }
            set
            {
                this._nullifyUser_Name = value;
            }
        }

        /// <summary>
        /// 审核人
        /// </summary>
        [JoinAttribute("CheckUser_ID", "ID")]
        [LogicName("审核人")]
        [ReferenceTo(typeof(FendaVan.WebPluginFramework.WpfUser), "Name")]
        public string CheckUser_Name
        {
            get
            {
                return this._checkUser_Name;
            }
            set
            {
                this._checkUser_Name = value;
            }
        }


        /// <summary>
        /// Joined from FinishUser_ID, in the same way as the other user names.
        /// </summary>
        [JoinAttribute("FinishUser_ID", "ID")]
        [LogicName("完毕操作人")]
        [ReferenceTo(typeof(FendaVan.WebPluginFramework.WpfUser), "Name")]
        public string FinishUser_Name
        {
            get
            {
                return this._finishUser_Name;
            }
            set
            {
                this._finishUser_Name = value;
            }
        }
        #endregion
    }
}
