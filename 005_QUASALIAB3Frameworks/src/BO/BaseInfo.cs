/*
 * Abstract base for master data records. On top of Entity it adds a stop flag with a reason, a
 * required name, and a pinyin-initials field of up to 200 characters.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;


namespace QUASALIA.B3Frameworks.BO
{
    [Serializable]
    public abstract class BaseInfo : Entity
    {
        /// <summary>
        /// Holds the Stopped property's name as a string, for code that refers to the property by
        /// name.
        /// </summary>
        public const string StoppedProperty = "Stopped";
        /// <summary>
        /// 停用原因
        /// </summary>
        [LogicName("停用原因")]
        public string StopReason { get; set; }

        /// <summary>
        /// 停用
        /// </summary>
        [DFBoolDisplayFormatter("是", "否")]
        [LogicName("停用")]
        public bool Stopped { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [LogicName("名称")]
        [DFNotEmpty]
        public string Name { get; set; }

        /// <summary>
        /// 拼音首字
        /// </summary>
        [LogicName("拼音首字"), DbColumn(Length = 200)]
        public string Spell { get; set; }
    }
}
