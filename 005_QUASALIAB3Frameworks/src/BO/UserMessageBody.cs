/*
 * Holds a message's content once: a short Overview limited to OVERVIEWLENGTH characters, the full
 * Text, a type ID and a time, under an identity key that UserMessage rows point to.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebPluginFramework;
using System.Data;

namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// UserMessage的Body
    /// </summary>
    [BOClass]
    [DFClass]
    [KeyField("ID", KeyGenType.Identity)]
    public class UserMessageBody
    {
        public static class _ { public const string ID = "ID", Text = "Text", MessageTypeID = "MessageTypeID"; }
        /// <summary>
        /// The column length comes from OVERVIEWLENGTH, so changing the constant also changes the
        /// schema.
        /// </summary>
        [DbColumn(Length=OVERVIEWLENGTH, AllowNull=false )]
        [LogicName("消息")]
        public string Overview { get; set; }

        [DmoTypeIDFormat]
        [LogicName("类型")]
        public Int16 MessageTypeID { get; set; }

        public long ID { get; set; }

        [LogicName("时间")]public DateTime Time { get; set; }

        /// <summary>
        /// Declared as NText, so the full body text has no length limit.
        /// </summary>
        [DbColumn(DbType = SqlDbType.NText)]
        public string Text{ get; set; }

        /// <summary>
        /// 概括的最大长度
        /// </summary>
        public const int OVERVIEWLENGTH = 100;
    }
}
