/*
 * Accounting unit record. It extends the organization-limited base info, so each unit sits on a
 * permission tree node and also carries full name, its spelling initials, address, contact, phone,
 * fax and code. Every property is a plain field-backed getter and setter with no checks. The
 * column and form behaviour comes from the attributes: Code is required and unique, and
 * FullNameSpell is a variable-length text column of at most 200 characters. The type's data kind,
 * "授权会计单位", is the same kind that AccountingUnitBill uses to pick a unit.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using System.Windows;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using Forks.Utils;
using QUASALIA.B3Frameworks;
using System.ComponentModel;
using QUASALIA.B3Frameworks.Utils;
using QUASALIA.B3Frameworks.Attributes;
using System.Data;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// The type ID pair and the data kind name register this class with the domain object and form
    /// layers. The data kind string must match the one the bill classes request, or their unit
    /// picker will not find this type.
    /// </summary>
    [LogicName("会计单位")]
    [Serializable]
    [DmoTypeID(128, 10)]
    [BOTypeDataKind("授权会计单位")]
    [BOClass]
    [DFClass]
    public class AccountingUnit : OrganizationBaseInfo, IWithCodeBaseInfo
    {
        #region 特性字段
        private string _fullName;
        /// <summary>
        /// Stores the initials of the full name as plain text. Nothing in this class fills it, so
        /// any caller that changes FullName must set it as well.
        /// </summary>
        private string _fullNameSpell;
        private string _address;
        private string _linkManName;
        private string _tel;
        private string _fax;
        /// <summary>
        /// Backs Code, the only property here declared non-null and unique.
        /// </summary>
        private string _code;
        #endregion

        #region 数据表的列属性
        /// <summary>
        /// 全称
        /// </summary>
        [LogicName("全称")]
        public string FullName
        {
            get
            {
                return this._fullName;
            }
            set
            {
                this._fullName = value;
            }
        }

        /// <summary>
        /// 全称拼音首字
        /// </summary>
        [LogicName("全称拼音首字")]
        [DbColumn(Length = 200, DbType = SqlDbType.VarChar)]
        public string FullNameSpell
        {
            get
            {
                return this._fullNameSpell;
            }
            set
            {
                this._fullNameSpell = value;
            }
        }

        /// <summary>
        /// 地址
        /// </summary>
        [LogicName("地址")]
        public string Address
        {
            get
            {
                return this._address;
            }
            set
            {
                this._address = value;
            }
        }

        /// <summary>
        /// 联系人姓名
        /// </summary>
        [LogicName("联系人")]
        public string LinkManName
        {
            get
            {
                return this._linkManName;
            }
            set
            {
                this._linkManName = value;
            }
        }

        /// <summary>
        /// 电话
        /// </summary>
        [LogicName("电话")]
        public string Tel
        {
            get
            {
                return this._tel;
            }
            set
            {
                this._tel = value;
            }
        }

        /// <summary>
        /// 传真
        /// </summary>
        [LogicName("传真")]
        public string Fax
        {
            get
            {
                return this._fax;
            }
            set
            {
                this._fax = value;
            }
        }

        /// <summary>
        /// 编码
        /// </summary>
        [LogicName("编码")]
        [DbColumn(AllowNull = false, Unique = true, DefaultValue = "")]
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
        #endregion
    }
}
