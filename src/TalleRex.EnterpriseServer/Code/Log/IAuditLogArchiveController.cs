

namespace TalleRex.EnterpriseServer.Code.Log
{
    public interface IAuditLogArchiveController
    {
        global::System.Data.DataSet GetAuditLogRecordsPaged(int userId, int packageId, int itemId, string itemName, DateTime startDate, DateTime endDate, string sourceName, string taskName, int customerId, int customerOrganizationId, string sortColumn, int startRow, int maximumRows, bool isInformation, bool isWarning, bool isError, bool withExecutionLog);
        global::System.Data.DataSet GetAuditLogSources();
        global::System.Data.DataSet GetAuditLogTasksWithSource(string sourceName);
        global::System.Data.DataSet GetAuditLogItems(string sourceName, string taskName);
        global::System.Data.DataSet GetAuditLogCustomers(int userId);
        global::System.Data.DataSet GetAuditLogCustomerOrganizations(int userId);
        Base.Log.LogRecordArchive GetAuditLogRecord(string recordId);
        int DeleteAuditLogRecords(int userId, int itemId, string itemName, DateTime startDate, DateTime endDate, int severityId, string sourceName, string taskName);
    }
}
