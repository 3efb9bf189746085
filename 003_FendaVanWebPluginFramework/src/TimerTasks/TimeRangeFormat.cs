namespace FendaVan.WebPluginFramework.TimerTasks
{
    /// <summary>
    /// 时间格式类型
    /// </summary>
    public enum TimeRangeFormat
    {
        /// <summary>
        /// 全部
        /// <example>00-23</example>
        /// </summary>
        All,
        /// <summary>
        /// 仅数字
        /// <example>2,8,9,12,17,21,23</example>
        /// </summary>
        OnlyNum,
        /// <summary>
        /// 范围
        /// <example>0-23</example>
        /// </summary>
        Range,
        /// <summary>
        /// 范围有间隔
        /// <example>0-23/2</example>
        /// </summary>
        RangeHasInterval,
        /// <summary>
        /// ALL有间隔
        /// <example>*/5</example>
        /// </summary>
        AllHasInterval,
        /// <summary>
        /// 无效格式
        /// </summary>
        Invalid
    }
}
