/*
 * Holds a grid's saved column settings: the raw settings string and the DFGridColumnSet entries
 * parsed from it. Load reads through the cache under the key from DFGridSettingService. On a miss,
 * it fetches the string from the settings service and parses it with DFXamlUtil. An empty string,
 * or one that fails to parse, yields null. Each column entry carries a name, a hidden flag, a
 * width and an alias.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Forks.Utils;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils.Caching;
using Forks.EnterpriseServices.DFXaml2;

namespace FendaVan.WebControls2.DataGrids
{
    /// <summary>
    /// 表格设置
    /// </summary>
    [Serializable]
    public class DFGridSet:System.Collections.IEnumerable
    {
        /// <summary>
        /// 设置串
        /// </summary>
        public string SetStr
        {
            get;
            private set;
            
        }

        /// <summary>
        /// 设置
        /// </summary>
        public IList<DFGridColumnSet> Sets
        {get; private set; 
        
        }

        /// <summary>
        /// Private, so instances come only from Load with both properties filled.
        /// </summary>
        private DFGridSet(){}

        #region IEnumerable 成员

        /// <summary>
        /// 枚举器
        /// </summary>
        /// <returns></returns>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return Sets.GetEnumerator();
        }

        #endregion


        /// <summary>
        /// 根据名字数据列集
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public DFGridColumnSet this[string name]
        {
            get
            {

                // Linear search by exact name; with duplicate names the first entry wins.
                foreach (var x in Sets)
                {
                    if (x.Name == name)
                        return x;
                }

                // A missing name gives a fresh default entry instead of null, so callers see
                // InVisible false and a null Width and Alias.
                return new DFGridColumnSet();
            }
        }


        /// <summary>
        /// 加装设置
        /// </summary>
        /// <param name="gridKey"></param>
        /// <returns></returns>
        public static DFGridSet Load(string gridKey)
        {
            // The key comes from DFGridSettingService, whose SaveSetting removes this same entry.
            string cacheKey = DFGridSettingService.GetCacheKey(gridKey);

            return CacheManager.GetOrSet<DFGridSet>(cacheKey, x =>
            {


                string setStr = DFGridSettingService.LoadSetting(gridKey);

                if (string.IsNullOrEmpty(setStr))
                    return null;

                try
                {
                    // The parsed root must be a DFGridColumnSet array. The list is wrapped
                    // read-only because the cached instance is shared.
                    var list = new List<DFGridColumnSet>((DFGridColumnSet[])DFXamlUtil.Load(setStr)).AsReadOnly();
                    return new DFGridSet() { SetStr = setStr, Sets = list};
                }
                catch
                {
                    // Any parse or cast failure is treated the same as having no saved settings.
                    return null;
                }

            });
        }
    }

    /// <summary>
    /// 列设置
    /// </summary>
    [Serializable]
    [DFClass]
    public class DFGridColumnSet
    {

        /// <summary>
        /// 名字
        /// </summary>
        [LogicName("列名")]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// 隐藏
        /// </summary>
        [LogicName("隐藏")]
        public bool InVisible
        {
            get;
            set;
        }

        /// <summary>
        /// 宽度
        /// </summary>
        [LogicName("列宽")]
        public string Width
        {
            get;
            set;
        }

        /// <summary>
        /// 列标
        /// </summary>
        [LogicName("别名")]
        public string Alias
        {
            get;
            set;
        }
    }
}
