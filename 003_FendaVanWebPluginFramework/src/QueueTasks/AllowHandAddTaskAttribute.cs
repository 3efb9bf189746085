using System;

namespace FendaVan.WebPluginFramework.QueueTasks
{
    /// <summary>
    /// 支持用户手动添加的队列任务
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class AllowHandAddTaskAttribute : Attribute
    {
    }
}
