using System;
using System.Web.UI;

namespace QUASALIA.B3Frameworks.BO
{
	/// <summary>
	/// 消息结构
	/// </summary>
    public interface IUserMessageStruct
    {
		/// <summary>
		/// 依赖于的关系
		/// </summary>
        String GetDependOn();

		/// <summary>
		/// 创建信息内容显示控件
		/// </summary>
        Control CreateDisplayControl();

		/// <summary>
		/// 概述
		/// 显示在消息概览列表中
		/// </summary>
        String GetOverview();
    }
}
