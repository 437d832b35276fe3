namespace TalleRex.EnterpriseServer.Controllers
{
    /// <summary>
    /// Controller behind esAuditLog: writes info and warning records through the task manager and passes
    /// the audit log queries and clean-ups on to the audit log service.
    /// </summary>
    public class esAuditLogController
    {
        private readonly Code.Tasks.ITaskManager _taskManager;
        private readonly Code.Log.IAuditLogController _auditLogController;

        public esAuditLogController(Code.Tasks.ITaskManager taskManager, Code.Log.IAuditLogController auditLogController)
        {
            _taskManager = taskManager;
            _auditLogController = auditLogController;
        }

        public void WriteInfo(string source, string taskName, string itemName, string parameters) => _taskManager.WriteInfo(source, taskName, itemName, parameters);

        public void WriteWarning(string source, string taskName, string itemName, string warningText, string parameters) => _taskManager.WriteWarning(source, taskName, itemName, warningText, parameters);

        public Base.Log.AuditLogRecordsPaged GetAuditLogRecordsPaged(Base.Log.AuditLogTablePagedFilter filter) => _auditLogController.GetAuditLogRecordsPaged(filter);

        public byte[] GenerateAuditLogXlsx(Base.Log.AuditLogTablePagedFilter filter) => _auditLogController.GenerateAuditLogXlsx(filter);

        public System.Data.DataSet GetAuditLogSources() => _auditLogController.GetAuditLogSources();

        public System.Data.DataSet GetAuditLogTasks(string sourceName) => _auditLogController.GetAuditLogTasks(sourceName);

        public System.Data.DataSet GetAuditLogTasksWithSource(string sourceName) => _auditLogController.GetAuditLogTasksWithSource(sourceName);

        public System.Data.DataSet GetAuditLogItems(string sourceName, string taskName) => _auditLogController.GetAuditLogItems(sourceName, taskName);

        public System.Data.DataSet GetAuditLogCustomers(int userId) => _auditLogController.GetAuditLogCustomers(userId);

        public System.Data.DataSet GetAuditLogCustomerOrganizations(int userId) => _auditLogController.GetAuditLogCustomerOrganizations(userId);

        public Base.Log.LogRecord GetAuditLogRecord(long logId) => _auditLogController.GetAuditLogRecord(logId);

        public int DeleteAuditLogRecords(Base.Log.AuditLogClearFilter filter) => _auditLogController.DeleteAuditLogRecords(filter);

        public int CountAuditLogRecordsForUser(Base.Log.AuditLogUserClearFilter filter) => _auditLogController.CountAuditLogRecordsForUser(filter);

        public int DeleteAuditLogRecordsForUser(Base.Log.AuditLogUserClearFilter filter) => _auditLogController.DeleteAuditLogRecordsForUser(filter);

        public int DeleteAuditLogRecordsComplete() => _auditLogController.DeleteAuditLogRecordsComplete();
    }
}
