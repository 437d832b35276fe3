using TalleRex.EnterpriseServer.Base.Log;

namespace TalleRex.EnterpriseServer.Code.Log
{
    /// <summary>
    /// Reads, exports and clears the audit log. The DataSet lists hold the sources, tasks, items, customers
    /// and customer organizations the log can be filtered by.
    /// </summary>
    public interface IAuditLogController
    {
        AuditLogRecordsPaged GetAuditLogRecordsPaged(AuditLogTablePagedFilter filter);
        byte[] GenerateAuditLogXlsx(AuditLogTablePagedFilter filter);
        global::System.Data.DataSet GetAuditLogSources();
        global::System.Data.DataSet GetAuditLogTasks(string sourceName);
        global::System.Data.DataSet GetAuditLogTasksWithSource(string sourceName);
        global::System.Data.DataSet GetAuditLogItems(string sourceName, string taskName);
        global::System.Data.DataSet GetAuditLogCustomers(int userId);
        global::System.Data.DataSet GetAuditLogCustomerOrganizations(int userId);
        LogRecord GetAuditLogRecord(long logId);
        int DeleteAuditLogRecords(AuditLogClearFilter filter);
        int CountAuditLogRecordsForUser(AuditLogUserClearFilter filter);
        int DeleteAuditLogRecordsForUser(AuditLogUserClearFilter filter);
        int DeleteAuditLogRecordsComplete();
    }
}
