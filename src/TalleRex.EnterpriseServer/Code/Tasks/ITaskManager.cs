using System;

namespace TalleRex.EnterpriseServer.Code.Tasks
{
    /// <summary>
    /// Runs and records background tasks: a task is opened with StartTask and closed by
    /// disposing what it returns; Write and WriteError add log records to the open task.
    /// </summary>
    public interface ITaskManager
    {
        IDisposable StartTask(string source, string taskName, string itemName);
        void WriteInfo(string source, string taskName, string itemName, string parameters);
        void WriteWarning(string source, string taskName, string itemName, string warningText, string parameters);
        void Write(string text);
        void WriteError(Exception ex, string text);
    }
}
