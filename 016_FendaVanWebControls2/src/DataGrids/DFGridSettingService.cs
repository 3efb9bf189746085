/*
 * Static entry point for loading and saving grid column settings through one IDFGridSettingService
 * registered by Init. Init may run once, until the reset hook it registers with ResetUtil clears
 * the service. Loads and saves before Init fail the initialization check. SaveSetting drops the
 * cached DFGridSet for the key before storing. CreateGridSettingLink builds a link that opens a
 * settings dialog, posts the chosen string back in a hidden field and saves it.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Forks.Utils;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace FendaVan.WebControls2.DataGrids
{
    /// <summary>
    /// 列表设置功能的激活服务
    /// </summary>
    public static class DFGridSettingService
    {
        private static IDFGridSettingService mService;

        /// <summary>
        /// 初始服务
        /// </summary>
        /// <param name="service"></param>
        public static void Init(IDFGridSettingService service)
        {
            // A second Init fails unless Reset has cleared the service first.
            PCheck.IsNull(mService, "DFGridSettingService已经初始化了");
            mService = service;
            // Registering Reset lets ResetUtil clear the service, which allows Init to run again.
            ResetUtil.Add(Reset);
            
        }



        /// <summary>
        /// 加载设置
        /// </summary>
        /// <param name="url">表示对象的地址</param>
        /// <returns>设置串</returns>
        public static string LoadSetting(string url)
        {

            return Service.LoadSetting(url);
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        /// <param name="url">表示对象的地址</param>
        /// <param name="setting">设置串</param>
        public static void SaveSetting(string url, string setting)
        {
            //清除缓存
            CacheManager.Remove(GetCacheKey(url));

            // The cache entry was removed first, so the next DFGridSet.Load rereads the stored
            // string.
            Service.SaveSetting(url, setting);
        }


        internal static string GetCacheKey(string url)
        {
            // For example, key "orders" becomes "DFGridSetting_orders"; DFGridSet.Load uses the
            // same key.
            return "DFGridSetting_" + url;
        }


        internal static IDFGridSettingService Service
        {
            get
            {

                PCheck.IsNotNull(mService, "DFGridSettingService还没有初始化");
                return mService;
            }
        }


        private static void Reset()
        {
            mService = null;
        }





        /// <summary>
        /// 创建一个设置列表的链接
        /// </summary>
        /// <param name="grid"></param>
        /// <returns></returns>
        public static Control CreateGridSettingLink(IGridWithSet grid)
        {
            LinkButton setLink = new LinkButton() { Text = " 列设置 " };//隔开和后边label的距离
            // The hidden field carries the dialog's result to the server on postback.
            grid.Page.ClientScript.RegisterHiddenField("DFGridSetting", string.Empty);

            // Passes the prompts and the current settings string to the dialog. If the dialog
            // returns null, the click returns false and no postback happens. Otherwise the value
            // goes into the hidden field and the postback proceeds.
            string script = @"
var args = new Array();args[0] = '{prompts}';args[1] = '{setStr}';
var value = ShowDialog('{url}',args,500,600);if(value == null){return false;}document.all.DFGridSetting.value = value ;return true;";

            // JavaScriptStringEncode escapes quotes so both values fit inside single-quoted
            // literals; with no saved set, an empty string is passed.
            setLink.OnClientClick = script
                .Replace("{prompts}", HttpUtility.JavaScriptStringEncode(grid.Prompts))
                .Replace("{setStr}", grid.Set == null ? string.Empty : HttpUtility.JavaScriptStringEncode(grid.Set.SetStr))
                .Replace("{url}", AspUtil.ToGlobal("~/DFGridSettingDialog.aspx"));

           
            // Save runs before ReloadSet; saving clears the cache, so the reload sees the new
            // settings before the grid rebinds.
            setLink.Click += delegate
            {
                //保存列表设置
                string setStr = grid.Page.Request.Form["DFGridSetting"];
                DFGridSettingService.SaveSetting(grid.GridKey, setStr);
                grid.ReloadSet();
                grid.DataBind();
            };

            return setLink;
        }
    }
}
