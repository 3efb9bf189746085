/*
 * Revisit record storing a creation time, a creator, a satisfaction text, and content of up to
 * 4000 characters, with the creator's name joined from WpfUser.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using FendaVan.WebPluginFramework;
using Forks.Utils;
using System.Data;


namespace QUASALIA.B3Frameworks.BO
{
    [Serializable]
    [LogicName("回访记录")]
    public class RevisitRecord : Base
    {
       

        [LogicName("创建时间")]
        public DateTime CreateTime { set; get; }
        /// <summary>
        /// Creator's user ID, which CreateUser_Name is joined on.
        /// </summary>
        public long CreateUser_ID { set; get; }
        [LogicName("满意度")]
        public string Satisfaction { set; get; }
        [DbColumn(DbType = SqlDbType.NVarChar, Length = 4000)]
        [LogicName("内容")]
        public string Content { set; get; }

        /// <summary>
        /// Read from WpfUser.Name through CreateUser_ID.
        /// </summary>
        [Join("CreateUser_ID", "ID")]
        [LogicName("创建人")]
        [ReferenceTo(typeof(WpfUser), "Name")]
        public string CreateUser_Name { get; set; }
    }
}
