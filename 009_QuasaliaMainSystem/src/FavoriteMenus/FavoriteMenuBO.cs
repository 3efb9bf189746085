/*
 * Persistent favorite-menu record mapped to table MainSystem_FavoriteMenu, with a native identity
 * key and an index on UserID. Path, Url and Name are limited to 500 characters, Url is stored
 * non-null with an empty default, and Name must not be empty. Implicit conversions move its data
 * to and from FavoriteMenuStruct.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataDictionary;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.CommonStructs;


namespace Quasalia.MainSystem.FavoriteMenus
{
    [BOClass]
    [DFClass]
    [MapToTable("MainSystem_FavoriteMenu")]
    [LogicName("收藏夹")]
    [KeyField("ID", KeyGenType.NativeIdentity)]
    public class FavoriteMenuBO
    {
        /// <summary>
        /// 标识
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 用户ＩＤ
        /// </summary>
        [DbColumn(Index = IndexType.Index)]
        public long UserID { get; set; }

        /// <summary>
        /// 子系统
        /// </summary>
        [LogicName("系统")]
        public string SubSystem { get; set; }

        /// <summary>
        /// 菜单路径．
        /// </summary>
        /// <remarks>只有在自定义菜单时才有Path的概念</remarks>
        [LogicName("菜单")]
        [DbColumn(Length=500)]
        public string Path { get; set; }

        /// <summary>
        /// 菜单URL
        /// </summary>
        [DbColumn(Length = 500, AllowNull = false, DefaultValue = "")]
        public string Url { get; set; }

        /// <summary>
        /// 菜单名称.
        /// </summary>
        [LogicName("名称")]
        [DFNotEmpty]
        [DbColumn(Length=500)]
        public string Name { get; set; }

        /// <summary>
        /// 排序值
        /// </summary>
        [LogicName("排序值")]
        public int Sequence { get; set; }

        /// <summary>
        /// Copies six of the seven properties; ID is not copied into the struct.
        /// </summary>
        public static implicit operator FavoriteMenuStruct(FavoriteMenuBO bo)
        {
            return new FavoriteMenuStruct
            {
                Name = bo.Name,
                Path = bo.Path,
                SubSystem = bo.SubSystem,
                Url = bo.Url,
                UserID = bo.UserID,
                Sequence = bo.Sequence,
            };
        }

        /// <summary>
        /// Builds a new BO whose ID keeps the default 0, since the struct's fields do not include
        /// it; Url is taken as given, without the formatting FavoriteMenuBL.Insert applies.
        /// </summary>
        public static implicit operator FavoriteMenuBO(FavoriteMenuStruct boStruct)
        {
            return new FavoriteMenuBO
            {
                Name = boStruct.Name,
                Path = boStruct.Path,
                SubSystem = boStruct.SubSystem,
                Url = boStruct.Url,
                UserID = boStruct.UserID,
                Sequence = boStruct.Sequence,
            };            
        }
    }
}
