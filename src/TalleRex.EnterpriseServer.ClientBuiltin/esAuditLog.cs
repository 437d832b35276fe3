/*
 * Exposes audit-log operations as awaitable methods by running each synchronous call of an
 * internally built controller on a thread-pool thread. The constructor builds that controller once
 * from the task manager and audit-log controller it receives. Every method then passes its
 * arguments on unchanged and returns the controller's result, so callers get the same values and
 * exceptions as a direct call, delivered through the awaited task. No state other than the
 * controller is kept, and the methods need no particular call order.
 */
namespace TalleRex.EnterpriseServer.ClientBuiltin;

public class esAuditLog
{
    /// <summary>
    /// Assigned once in the constructor and never replaced, so every method of one wrapper
    /// instance, including calls running at the same time on different pool threads, reaches the
    /// same controller.
    /// </summary>
    private readonly Controllers.esAuditLogController _base;
    
    public esAuditLog(Code.Tasks.ITaskManager taskManager, Code.Log.IAuditLogController auditLogController)
    {
        _base = new Controllers.esAuditLogController(taskManager, auditLogController);
    }
    
    /// <summary>
    /// The task from Task.Run is awaited, so an exception from the write is rethrown to the caller
    /// at its own await. The work still blocks a pool thread while it runs; it is only moved off
    /// the calling thread.
    /// </summary>
    public async Task WriteInfoAsync(string source, string taskName, string itemName, string parameters)
    {
        await Task.Run(() =>
        {
            _base.WriteInfo(source, taskName, itemName, parameters);
        });
    }
    
    public async Task WriteWarningAsync(string source, string taskName, string itemName, string warningText, string parameters)
    {
        await Task.Run(() =>
        {
            _base.WriteWarning(source, taskName, itemName, warningText, parameters);
        });
    }
    
    public async Task<Base.Log.AuditLogRecordsPaged> GetAuditLogRecordsPagedAsync(Base.Log.AuditLogTablePagedFilter filter)
    {
        return await Task.Run(() =>
        {
            return _base.GetAuditLogRecordsPaged(filter);
        });
    }
    
    /// <summary>
    /// The byte array is handed back exactly as the controller returns it, with no copy or length
    /// check in this wrapper.
    /// </summary>
    public async Task<byte[]> GenerateAuditLogXlsxAsync(Base.Log.AuditLogTablePagedFilter filter)
    {
        return await Task.Run(() =>
        {
            return _base.GenerateAuditLogXlsx(filter);
        });
    }
    
    public async Task<System.Data.DataSet> GetAuditLogSourcesAsync()
    {
        return await Task.Run(() =>
        {
            return _base.GetAuditLogSources();
        });
    }
    
    public async Task<System.Data.DataSet> GetAuditLogTasksAsync(string sourceName)
    {
        return await Task.Run(() =>
        {
            return _base.GetAuditLogTasks(sourceName);
        });
    }
    
    public async Task<System.Data.DataSet> GetAuditLogTasksWithSourceAsync(string sourceName)
    {
        return await Task.Run(() =>
        {
            return _base.GetAuditLogTasksWithSource(sourceName);
        });
    }
    
    public async Task<System.Data.DataSet> GetAuditLogItemsAsync(string sourceName, string taskName)
    {
        return await Task.Run(() =>
        {
            return _base.GetAuditLogItems(sourceName, taskName);
        });
    }
    
    public async Task<System.Data.DataSet> GetAuditLogCustomersAsync(int userId)
    {
        return await Task.Run(() =>
        {
            return _base.GetAuditLogCustomers(userId);
        });
    }
    
    public async Task<System.Data.DataSet> GetAuditLogCustomerOrganizationsAsync(int userId)
    {
        return await Task.Run(() =>
        {
            return _base.GetAuditLogCustomerOrganizations(userId);
        });
    }
    
    public async Task<Base.Log.LogRecord> GetAuditLogRecordAsync(long logId)
    {
        return await Task.Run(() =>
        {
            return _base.GetAuditLogRecord(logId);
        });
    }
    
    public async Task<int> DeleteAuditLogRecordsAsync(Base.Log.AuditLogClearFilter filter)
    {
        return await Task.Run(() =>
        {
            return _base.DeleteAuditLogRecords(filter);
        });
    }
    
    /// <summary>
    /// Nothing here links this count to a later DeleteAuditLogRecordsForUserAsync call with the
    /// same filter; they are separate tasks, so the number counted need not equal the number later
    /// deleted.
    /// </summary>
    public async Task<int> CountAuditLogRecordsForUserAsync(Base.Log.AuditLogUserClearFilter filter)
    {
        return await Task.Run(() =>
        {
            return _base.CountAuditLogRecordsForUser(filter);
        });
    }
    
    public async Task<int> DeleteAuditLogRecordsForUserAsync(Base.Log.AuditLogUserClearFilter filter)
    {
        return await Task.Run(() =>
        {
            return _base.DeleteAuditLogRecordsForUser(filter);
        });
    }
    
    /// <summary>
    /// No filter is passed, so the controller alone decides which records this removes.
    /// </summary>
    public async Task<int> DeleteAuditLogRecordsCompleteAsync()
    {
        return await Task.Run(() =>
        {
            return _base.DeleteAuditLogRecordsComplete();
        });
    }
}
