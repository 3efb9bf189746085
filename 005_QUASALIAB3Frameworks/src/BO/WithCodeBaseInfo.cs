/*
 * Base class for records that carry a code: required, unique, at most 50 characters, and marked
 * DFNotEmpty for forms.
 */
using System;
using System.Data;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebPluginFramework;
namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// Domain implements the same interface with its own Code instead of deriving from this class.
    /// </summary>
    [Serializable]
    public abstract class WithCodeBaseInfo:BaseInfo, IWithCodeBaseInfo
    {
        #region Propertys
        /// <summary>
        /// 编码
        /// </summary>
        [LogicName("编码")]
        [DbColumn(DbType = SqlDbType.NVarChar,
            AllowNull = false,
            Length = 50,
            Unique = true)]
        [DFNotEmpty]
        public String Code { get; set; }

        #endregion
    }
}
