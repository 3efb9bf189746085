/*
 * Stores a grid layout per user and page. UserID and Url are the declared composite key, and
 * Setting holds the layout text.
 */
using System;
using System.Data;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework.Settings;

namespace FendaVan.WebPluginFramework.Settings
{
    [MapToTable("WPF_DFGridSetting")]
    [KeyField("UserID")]
    [KeyField("Url")]
    [BOClass]
    public class DFGridSetting
    {
        private Int64 mUserID;
        /// <summary>
        /// 用户ID
        /// </summary>
        public Int64 UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }
        private string mUrl;
        /// <summary>
        /// 数据表格所显示的页面Url地址
        /// </summary>
        [DbColumn(DbType = SqlDbType.VarChar, Length = 266, AllowNull = false)]
        public string Url
        {
            get { return mUrl; }
            set { mUrl = value; }
        }
        private string mSetting;
        /// <summary>
        /// 数据表格布局设定
        /// </summary>
        [DbColumn(DbType = SqlDbType.NText, AllowNull = false)]
        public string Setting
        {
            get { return mSetting; }
            set { mSetting = value; }
        }
    }
}
