/*
 * Holds a user's interface-wide preferences: page size, a configurable maximum page size,
 * drop-down smart ordering, showing favorites on entry, print prompting and detailed error
 * display. Both constructors let the field initializers set the defaults first and then call
 * ConfigurationUtil.Fill. Any value Fill assigns therefore replaces those defaults. The boolean
 * settings carry DbColumn attributes with matching defaults, while PageSize has no DbColumn and
 * MaxPageSize is marked NonDFProperty and NonDmoProperty.
 */
using System;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebPluginFramework.Profiles;
using Forks.EnterpriseServices;
using Forks.Utils.Configuration;
using Forks.EnterpriseServices.DomainObjects2;

namespace FendaVan.WebPluginFramework
{
	///<summary>涉及登录后整体界面操作个性化设置。存放在《PluginProfile》对象中</summary>
	[Serializable]
    [DFClass]
    [ConfigurationEnabled]
	public class GlobalProfile : UserProfileBase
	{
		/// <summary>
		/// Defaults to 30 rows per page; nothing here checks it against MaxPageSize.
		/// </summary>
		private Int32 mPageSize = 30;
        /// <summary>
        /// Wrapped in an IntConfigRef that starts at 1000, rather than held as a plain Int32 like
        /// PageSize.
        /// </summary>
        private IntConfigRef mMaxPageSize = new IntConfigRef(1000);
		private Boolean mDropListSmartOrder = true;

		///<summary>构造函数</summary>
		public GlobalProfile() : base()
		{
            ConfigurationUtil.Fill( this );
		}

		///<summary>构造函数</summary>
		///<param name="user">用户</param>
		public GlobalProfile( WpfUser user ) : base( user )
		{
            ConfigurationUtil.Fill( this );
		}

		///<summary> 每页显示记录数。</summary>
		[LogicName( "每页显示记录数" )]
		public Int32 PageSize
		{
			// The accessors carry DebuggerStepThrough so the debugger steps over these one-line
			// getters and setters.
			[System.Diagnostics.DebuggerStepThrough]
			get { return mPageSize; }
			[System.Diagnostics.DebuggerStepThrough]
			set { mPageSize = value; }
		}

		///<summary>每页最大记录条数。</summary>
        [NonDFProperty]
        [NonDmoProperty]
		[LogicName( "每页最大记录条数" )]
		public IntConfigRef MaxPageSize
		{
			[System.Diagnostics.DebuggerStepThrough]
			get{ return mMaxPageSize; }
			[System.Diagnostics.DebuggerStepThrough]
			set { mMaxPageSize = value; }
		}

		///<summary>下拉框是否智能排序。</summary>
		[LogicName( "下拉框智能排序" )]
        [DbColumn(AllowNull = false, DefaultValue = true)]
		public Boolean DropListSmartOrder
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return mDropListSmartOrder; }
			[System.Diagnostics.DebuggerStepThrough]
			set { mDropListSmartOrder = value; }
		}

		private Boolean mDefaultShowFavorite = false;
		///<summary> 进入系统后默认显示收藏夹。</summary>
		[LogicName( "进入系统后默认显示收藏夹" )]
        [DbColumn(AllowNull = false, DefaultValue = false)]
		public Boolean DefaultShowFavorite
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return mDefaultShowFavorite; }
			[System.Diagnostics.DebuggerStepThrough]
			set { mDefaultShowFavorite = value; }
		}

		private Boolean mNoPromptWhenPrint = false;
		///<summary> 打印时不提示。</summary>
		[DbColumn( AllowNull = false, DefaultValue = false )]
		[LogicName( "打印时不提示" )]
		public Boolean NoPromptWhenPrint
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return mNoPromptWhenPrint; }
			[System.Diagnostics.DebuggerStepThrough]
			set { mNoPromptWhenPrint = value; }
		}

		/// <summary>
		/// Unlike the other boolean columns, this one does not set AllowNull = false.
		/// </summary>
		private Boolean mShowDetailedError = false;
		///<summary> 显示详细错误信息。</summary>
		[LogicName( "显示详细错误信息" )]
		[DbColumn( DefaultValue = false )]//个人使用时配置文件会来初始化该值
		public Boolean ShowDetailedError
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return mShowDetailedError; }
			[System.Diagnostics.DebuggerStepThrough]
			set { mShowDetailedError = value; }
		}
	}
}
