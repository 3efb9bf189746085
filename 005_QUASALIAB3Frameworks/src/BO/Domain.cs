/*
 * Models a domain that carries a code and a list of subsystem names; SystemIsUsing reports whether
 * a given subsystem is enabled for it.
 */
using System;
using System.Data;
using System.Linq;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices;
using FendaVan.WebPluginFramework;
using QUASALIA.B3System;

namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 板块
    /// </summary>
    [Serializable]
    [LogicName("板块")]
    public class Domain : BaseInfo, IWithCodeBaseInfo
    {

        #region Propertys
        /// <summary>
        /// 系统名称列表以;隔开
        /// </summary>
        [LogicName("使用系统")]
        [DbColumn(Length = 1000, DbType=SqlDbType.VarChar)]
        public String UsingSystemNames { get; set; }

        public bool SystemIsUsing(String systemName)
        {
            // The debug subsystem passes for every domain, even one that lists no names.
            if (systemName == SubSystem.DEBUGSYSTEM.Name)
            {
                return true;
            }
            if (String.IsNullOrEmpty(UsingSystemNames))
                return false;
            // Split entries are matched by string equality; with the ';' separator named in the
            // summary, "A;B" and "B" give true.
            return this.UsingSystemNames.ESplit().Contains(systemName);
        }
        #endregion

        #region IWithCodeBaseInfo Members
        /// <summary>
        /// This Code sets no length or uniqueness, unlike the Code in WithCodeBaseInfo.
        /// </summary>
        [LogicName("编号")]
        [DbColumn(DbType = SqlDbType.NVarChar,
            AllowNull = false )]
        public String Code { get; set; }
        #endregion
    }
}
