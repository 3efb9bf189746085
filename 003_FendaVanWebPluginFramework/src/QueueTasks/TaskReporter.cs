/*
 * A reporter that receives success and failure messages, plus an interface for objects that expose
 * such a reporter.
 */
namespace FendaVan.WebPluginFramework.QueueTasks
{
    public interface ITaskReporter
    {
        void TaskSuccessReport(string message);
        void TaskFailReport(string message);
    }

    public interface IEnableTaskReport
    {
        ITaskReporter TaskReporter { get; }
    }
}
