using System.Collections.Generic;
using System.Web;


namespace QUASALIA.B3Frameworks
{
	/// <summary>
	/// 程序集 常量
	/// </summary>
	public class B3FrameworksConsts
	{
        /// <summary>
        /// The class holds only nested constant groups; an instance carries no state.
        /// </summary>
        public B3FrameworksConsts() { }
        /// <summary>
        /// Memo 常量
        /// </summary>
        public class Memos
        {
            /// <summary>
            /// 回访满意度
            /// </summary>
            public const string 回访满意度 = "B3Frameworks.Memos.回访满意度";
        }

       
        /// <summary>
        /// 依赖注入常量类
        /// </summary>
        public class TypeIOCs
        {
            /// <summary>
            /// The nested types below describe extra tabs a page may ask other modules for.
            /// </summary>
            public TypeIOCs()
            {

            }
            /// <summary>
            /// 选项卡对象类
            /// </summary>
            public class Tab
            {
                string mTitle;
                /// <summary>
                /// 选项卡Title
                /// </summary>
                public string Title
                {
                    get { return mTitle; }
                    set { mTitle = value; }
                }
                string mUrl;

                /// <summary>
                /// Url
                /// </summary>
                public string Url
                {
                    get { return mUrl; }
                    set { mUrl = value; }
                }
            }
            /// <summary>
            /// 界面获取自定义选项卡接口
            /// </summary>
            public interface IGetCustomTabs
            {
                /// <summary>
                /// 获取选项卡集合
                /// </summary>
                /// <returns></returns>
                List<Tab> GetTabs();
            }
        }
      
        /// <summary>
        /// 功能点常量
        /// </summary>
        public class Features
        {
            /// <summary>
            /// 先进先出
            /// </summary>
            public const string 先进先出 = "B3Frameworks.0005";
        }
        /// <summary>
        /// 标志常量
        /// </summary>
        public class GlobalFlags
        {
            /// <summary>
            /// 部门工作流的审批人没有部门权限 
            /// </summary>
            public const string 部门工作流的审批人没有部门权限 = "部门工作流的审批人没有部门权限";
        }

        /// <summary>
        /// 页面布局常量
        /// </summary>
        public class PageLayouts
        {
            /// <summary>
            /// BaseProperties
            /// </summary>
            public const string BaseProperties_Name = "BaseProperties";
            /// <summary>
            /// 基本属性
            /// </summary>
            public const string BaseProperties_DisplayName = "基本属性";
            /// <summary>
            /// 查询条件
            /// </summary>
            public const string QueryConditions = "QueryConditions";
            /// <summary>
            /// 查询条件
            /// </summary>
            public const string QueryConditions_DisplayName = "查询条件";
            /// <summary>
            /// 查询结果
            /// </summary>
            public const string QueryResult = "QueryResult";
            /// <summary>
            /// 查询结果
            /// </summary>
            public const string QueryResult_DisplayName = "查询结果";
        }

        /// <summary>
        /// 角色模式常量
        /// </summary>
        public class RoleSchemas
        {
            /// <summary>
            /// 角色类型 employee
            /// </summary>
            public const string employee = "employee";
        }

        /// <summary>
        /// 数据表单字段所需要的扩展属性
        /// </summary>
        public class DFExtProperties
        {
            /// <summary>
            /// 字段的查询数据种类
            /// </summary>
            public const string QueryDataKind = "QueryDataKind";

            /// <summary>
            /// Key for the display field extended property on a data form field.
            /// </summary>
            public const string DisplayField = "DisplayField";
            /// <summary>
            /// Key for the web control type extended property.
            /// </summary>
            public const string WebControlType = "WebControlType";
            /// <summary>
            /// Key for the argument passed along with a data kind.
            /// </summary>
            public const string DataKindArgument = "DataKindArgument";
            /// <summary>
            /// Key for the named value mask extended property.
            /// </summary>
            public const string NamedValueMask = "NamedValueMask";

            /// <summary>
            /// 禁用智能排序
            /// </summary>
            public const string SmartOrderDisabled = "SmartOrderDisabled";
        }
   
     
   
        /// <summary>
        /// 数据源常量
        /// </summary>
        public class DataSources
        {
            /// <summary>
            /// 获得对象可用的工作流选项
            /// </summary>
            public const string 对象可用标签 = "对象可用标签";
            /// <summary>
            /// 获得单据对象的工作流选项
            /// </summary>
            public const string 单据可用工作流 = "单据可用工作流";
            /// <summary>
            /// Wpf 用户
            /// </summary>
            public const string Wpf_Users = "Wpf_Users";
            /// <summary>
            /// 单据类型
            /// </summary>
            public const string 单据类型 = "单据类型";
            /// <summary>
            /// 所有能按要求创建指定对象的类型名
            /// </summary>
            public const string 基本信息类型 = "基本信息类型";

            /// <summary>
            /// 缓存对象类型
            /// </summary>
            public const string 缓存对象类型 = "缓存对象类型";

            /// <summary>
            /// 业务方案主单据类型
            /// </summary>
            public const string 业务方案主单据类型 = "业务方案主单据类型";
            /// <summary>
            /// 业务方案协作单据类型
            /// </summary>
            public const string 业务方案协作单据类型 = "业务方案协作单据类型";

            /// <summary>
            /// 部门
            /// </summary>
            public const string 部门 = "部门";

            /// <summary>
            /// 部门全部
            /// </summary>
            public const string 部门全部 = "部门全部";

            /// <summary>
            /// 授权部门
            /// </summary>
            public const string 授权部门 = "授权部门";

            /// <summary>
            /// 授权部门全部
            /// </summary>
            public const string 授权部门全部 = "授权部门全部";

            /// <summary>
            /// 员工
            /// </summary>
            public const string 员工 = "员工";

            /// <summary>
            /// 员工全部
            /// </summary>
            public const string 员工全部 = "员工全部";

            /// <summary>
            /// 授权员工
            /// </summary>
            public const string 授权员工 = "授权员工";

            /// <summary>
            /// 授权员工全部
            /// </summary>
            public const string 授权员工全部 = "授权员工全部";

            /// <summary>
            /// 授权权限树
            /// </summary>
            public const string 授权权限树 = "授权权限树";

            /// <summary>
            /// 权限树
            /// </summary>
            public const string 权限树 = "权限树";

            /// <summary>
            /// 未绑定的员工类型用户
            /// </summary>
            public const string 未绑定的员工类型用户 = "未绑定的员工类型用户";

            /// <summary>
            /// 未受权限树控制会计单位
            /// </summary>
            public const string 未受权限树控制会计单位 = "未受权限树控制会计单位";
            /// <summary>
            /// 授权权限树会计单位
            /// </summary>
            public const string 授权会计单位 = "授权会计单位";
            /// <summary>
            /// 授权权限树会计单位全部
            /// </summary>
            public const string 授权会计单位全部 = "授权会计单位全部";

            /// <summary>
            /// 板块用户
            /// </summary>
            public const string 板块用户 = "板块用户";

            /// <summary>
            /// 板块用户组
            /// </summary>
            public const string 板块用户组 = "板块用户组";

            /// <summary>
            /// 板块内用户
            /// </summary>
            public const string 板块内用户 = "板块内用户";


            /// <summary>
            /// 权限树节点模板名称
            /// </summary>
            public const string 权限树节点模板名称 = "权限树节点模板名称";

            /// <summary>
            /// 权限树用户模板名称
            /// </summary>
            public const string 权限树用户模板名称 = "权限树用户模板名称";

            /// <summary>
            /// 当前用户切换板块
            /// </summary>
            public const string 当前用户切换板块 = "当前用户切换板块";

            /// <summary>
            /// 授权仓库
            /// </summary>
            public const string 授权仓库 = "授权仓库";

            /// <summary>
            /// 授权仓库全部
            /// </summary>
            public const string 授权仓库全部 = "授权仓库全部";

            /// <summary>
            /// 可用仓库全部
            /// </summary>
            public const string 可用仓库全部 = "可用仓库全部";



            /// <summary>
            /// 物料
            /// </summary>
            public const string 物料 = "物料";

            /// <summary>
            /// 获得所有实现了特定接口的类型名
            /// </summary>
            public const string IOC = "IOC";
            /// <summary>
            /// 获得当前用户可切换的板块子系统
            /// </summary>
            public const string 当前用户切换板块子系统 = "当前用户切换板块子系统";

            /// <summary>
            /// 获得所有BO对象的名称中文名
            /// </summary>
            public const string 所有BO对象 = "所有BO对象";

            /// <summary>
            /// 部门工作流使用的单据类型
            /// </summary>
            public const string 部门工作流单据类型 = "部门工作流单据类型";

            /// <summary>
            /// 货位
            /// </summary>
            public const string 货位 = "货位";

            /// <summary>
            /// 数据文件导入
            /// </summary>
            public const string 数据文件导入 = "数据文件导入";

            /// <summary>
            /// 内容模板
            /// </summary>
            public const string 内容模板 = "内容模板";

            /// <summary>
            /// 自定义查询
            /// </summary>
            public const string 自定义查询 = "自定义查询";

            /// <summary>
            /// 流程状态分类
            /// </summary>
            public const string 流程状态分类 = "流程状态分类";

            /// <summary>
            /// 流程状态分类全部
            /// </summary>
            public const string 流程状态分类全部 = "流程状态分类全部";

            /// <summary>
            /// 部分编辑方案
            /// </summary>
            public const string 部分编辑方案 = "部分编辑方案";
            /// <summary>
            /// 数据文件导出
            /// </summary>
            public const string 数据文件导出 = "数据文件导出";

            /// <summary>
            /// 周次
            /// </summary>
            public const string 周次 = "B3Frameworks_周次";

            /// <summary>
            /// 周次_全部
            /// </summary>
            public const string 周次全部 = "B3Frameworks_周次全部";

            /// <summary>
            /// B3Frameworks_月份
            /// </summary>
            public const string 月份 = "B3Frameworks_月份";

            /// <summary>
            /// B3Frameworks_月份_全部
            /// </summary>
            public const string 月份全部 = "B3Frameworks_月份全部";
        }
      
        /// <summary>
        /// Each base is 64 above the one before it, and the number in each summary is base / 64 -
        /// 1; for example 128 / 64 - 1 = 1 and 3776 / 64 - 1 = 58. A new entry keeps the pattern
        /// with 3840 for 59.
        /// </summary>
        public static class DmoTypeIDBases
        {
            /// <summary>
            /// 0
            /// </summary>
            public const ushort B3System = 64;
            /// <summary>
            /// 1
            /// </summary>
            public const ushort B3Frameworks = 128;  // 通用
            /// <summary>
            /// 2
            /// </summary>
            public const ushort B3UnitedInfos = 192; // 通用类BO
            /// <summary>
            /// 3
            /// </summary>
            public const ushort B3FoodDeepProcess = 256;
            /// <summary>
            /// 4
            /// </summary>
            public const ushort B3PigBreed = 320; // 育种
            /// <summary>
            /// 5
            /// </summary>
            public const ushort B3HR = 384; // 人事
            /// <summary>
            /// 6
            /// </summary>
            public const ushort B3HR_BelmeRex = 448;
            /// <summary>
            /// 7
            /// </summary>
            public const ushort B3Procurement = 512;    // 采购
            /// <summary>
            /// 8
            /// </summary>
            public const ushort B3ExportBase = 576;    // 出口基地
            /// <summary>
            /// 9
            /// </summary>
            public const ushort B3_ElvaVan = 640;
            /// <summary>
            /// 10
            /// </summary>
            public const ushort B3QualityInspection = 704;//质检
            /// <summary>
            /// 11
            /// </summary>
            public const ushort B3Sale = 768;    // 销售
            /// <summary>
            /// 12
            /// </summary>
            public const ushort B3PoultryBreed = 832;    // 禽种
            /// <summary>
            /// 13
            /// </summary>
            public const ushort B3Butchery = 896;    // 屠宰
            /// <summary>
            /// 14
            /// </summary>
            public const ushort B3HR2 = 960;    // 人事
            /// <summary>
            /// 15
            /// </summary>
            public const ushort B3Hatch = 1024; // 孵化
            /// <summary>
            /// 16
            /// </summary>
            public const ushort B3_NorriLio = 1088;
            /// <summary>
            /// 17
            /// </summary>
            public const ushort B3_CalnoVex = 1152;
            /// <summary>
            /// 18
            /// </summary>
            public const ushort B3_ZallaRia = 1216;
            /// <summary>
            /// 19
            /// </summary>
            public const ushort B3SelfBreed = 1280; // 自繁自养
            /// <summary>
            /// 20
            ///分割产品溯源
            /// </summary>
            public const ushort B3PropareaButchery = 1344;
            /// <summary>
            /// 21
            /// </summary>
            //与屠宰的接口
            public const ushort B3ButcheryInterface = 1408;
            /// <summary>
            /// 22
            /// </summary>
            public const ushort B3_VelsaRa = 1472;
            /// <summary>
            /// 23
            /// </summary>
            public const ushort B3_BravoBex = 1536;
            /// <summary>
            /// 24
            /// </summary>
            public const ushort B3_EldeTo = 1600;
            /// <summary>
            /// 25
            /// 基础信息
            /// </summary>
            public const ushort B3ProduceUnitedInfos = 1664; // 通用生产类BO
            /// <summary>
            /// 26
            /// </summary>
            public const ushort B3_Calritix = 1728;
            /// <summary>
            /// 27
            /// </summary>
            public const ushort B3_ZennoTra = 1792;

            /// <summary>
            /// 28
            /// </summary>
            public const ushort B3SaleExportBase = 1856;

            /// <summary>
            /// 29
            /// </summary>
            public const ushort B3_LandeTix = 1920;

            /// <summary>
            /// 30
            /// </summary>
            public const ushort C3BaseApps = 1984;

            /// <summary>
            /// 31
            /// </summary>
            public const ushort B3SelfBreedExportBase = 2048;
            /// <summary>
            /// 32
            /// 溯源
            /// </summary>
            public const ushort B3TraceBack = 2112;
            /// <summary>
            /// 33
            /// </summary>
            public const ushort B3PigSelfBreed = 2176;
            /// <summary>
            /// 34
            /// </summary>
            public const ushort Study = 2240;
            /// <summary>
            /// 35
            /// </summary>
            public const ushort B3SuperCustomerSale = 2304;
            /// <summary>
            /// 36
            /// </summary>
            public const ushort B3PoultryProcurement = 2368;
            /// <summary>
            /// 37
            /// </summary>
            public const ushort B3ButcheryExportBase = 2432;
            /// <summary>
            /// 38
            /// </summary>
            public const ushort B3_DaldaTra = 2496;
            /// <summary>
            /// 39
            /// </summary>
            public const ushort B3OA = 2560;
            /// <summary>
            /// 40
            /// 孵化
            /// </summary>
            public const ushort B3BreedHatch = 2624;
            /// <summary>
            /// 41
            /// </summary>
            public const ushort B3GroupSale = 2688;
            /// <summary>
            /// 42
            /// </summary>
            public const ushort B3ElvoLor = 2752;
            /// <summary>
            /// 43
            /// </summary>
            public const ushort FeedSupplySystem = 2816;
            /// <summary>
            /// 44
            /// </summary>
            public const ushort B3ButcherManage = 2880;
            /// <summary>
            /// 45
            /// </summary>
            public const ushort B3PigBreed2 = 2944;
            /// <summary>
            /// 46
            /// </summary>
            public const ushort B3FenraTix = 3008;
            /// <summary>
            /// 47
            /// </summary>
            public const ushort B3Zenvoria = 3072;
            /// <summary>
            /// 48
            /// </summary>
            public const ushort B3CowButcherManage = 3136;
            /// <summary>
            /// 49
            /// </summary>
            public const ushort B3ProcurementExport = 3200;
            /// <summary>
            /// 50
            /// </summary>
            public const ushort B3_CalviNo = 3264;
            /// <summary>
            /// 51
            /// </summary>
            public const ushort B3Hatch2 = 3328;
            /// <summary>
            /// 52
            /// </summary>
            public const ushort B3MarketPlace = 3392;
            /// <summary>
            /// 53
            /// </summary>
            public const ushort B3EvdaRa = 3456;
            /// <summary>
            /// 54
            /// </summary>
            public const ushort B3ElvoNor = 3520;
            /// <summary>
            /// 55
            /// </summary>
            public const ushort B3SelfBreed2ButcheryInterface = 3584;
            /// <summary>
            /// 56
            /// </summary>
            public const ushort B3ButcherManageExport = 3648;
            /// <summary>
            /// 57
            /// </summary>
            public const ushort B3SaleElectricity = 3712;
            /// <summary>
            /// 58
            /// </summary>
            public const ushort B3_VelnoTro = 3776;

        }

        /// <summary>
        /// These offsets are internal to this assembly and number from 1 to 10 with no gaps; each
        /// needs a distinct value.
        /// </summary>
        internal static class DmoTypeIDOffsets
        {
            /// <summary>
            /// 员工
            /// </summary>
            public const byte Employee = 1;
            /// <summary>
            /// 部门工作流
            /// </summary>
            public const byte DepartmentWorkFlow = 2;
            /// <summary>
            /// 常规
            /// </summary>
            public const byte CommonUserMessage = 3;
            /// <summary>
            /// 待办
            /// </summary>
            public const byte ToDoUserMessage = 4;
            /// <summary>
            /// 库存
            /// </summary>
            public const byte Store = 5;
            /// <summary>
            /// 公告
            /// </summary>
            public const byte Notice = 6;
            /// <summary>
            /// 部门
            /// </summary>
            public const byte Department = 7;
            /// <summary>
            /// 业务提醒
            /// </summary>
            public const byte RemindUserMessage = 8;
            /// <summary>
            /// 月 缓存
            /// </summary>
            public const byte User_Month_CacheTable = 9;
            /// <summary>
            /// 会计单位
            /// </summary>
            public const byte AccountingUnit = 10;
        }


        /// <summary>
        /// 菜单图标路径
        /// </summary>
        public static class Icons
        {
            /// <summary>
            /// 默认文件夹图标
            /// </summary>
            public const string DefaultFolder = "~/Images/MenuIcons/DefaultFolder.png";
            /// <summary>
            /// 默认菜单图标
            /// </summary>
            public const string DefaultMenu = "~/Images/MenuIcons/DefaultMenu.png";
        }
      
      
	}
}
