using System;

namespace FendaVan.WebPluginFramework
{
	/// <summary>
	/// 为新的Http地址分配名称的方式
	/// </summary>
	[Flags]
	public enum WrapClassTypes
	{
		/// <summary>
		/// Flags, so Topmost and Inner can be combined. All is exactly their union.
		/// </summary>
		None = 0,
        /// <summary>
        /// 类型包装对象创建HTTP URL
        /// </summary>
		Topmost = 1,
        /// <summary>
        /// 类型变量创建Url
        /// </summary>
		Inner = 2,
		All = 1 | 2
	}
}
