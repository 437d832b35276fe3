

namespace TalleRex.EnterpriseServer.Controllers
{
    public class esAuditLogArchiveController
    {
        private readonly Code.Common.SecurityContext _securityContext;
        private readonly Code.Log.IAuditLogArchiveController _auditLogArchiveController;

        public esAuditLogArchiveController(Code.Common.SecurityContext securityContext, Code.Log.IAuditLogArchiveController auditLogArchiveController)
        {
            _securityContext = securityContext;
            _auditLogArchiveController = auditLogArchiveController;
        }

        public System.Data.DataSet GetAuditLogRecordsPaged(int userId, int packageId, int itemId, string itemName, DateTime startDate, DateTime endDate, string sourceName, string taskName, int customerId, int customerOrganizationId, string sortColumn, int startRow, int maximumRows, bool isInformation, bool isWarning, bool isError, bool withExecutionLog) => _auditLogArchiveController.GetAuditLogRecordsPaged(userId, packageId, itemId, itemName, startDate, endDate, sourceName, taskName, customerId, customerOrganizationId, sortColumn, startRow, maximumRows, isInformation, isWarning, isError, withExecutionLog);

        public System.Data.DataSet GetAuditLogSources() => _auditLogArchiveController.GetAuditLogSources();

        public System.Data.DataSet GetAuditLogTasksWithSource(string sourceName) => _auditLogArchiveController.GetAuditLogTasksWithSource(sourceName);

        public System.Data.DataSet GetAuditLogItems(string sourceName, string taskName) => _auditLogArchiveController.GetAuditLogItems(sourceName, taskName);

        public System.Data.DataSet GetAuditLogCustomers(int userId) => _auditLogArchiveController.GetAuditLogCustomers(userId);

        public System.Data.DataSet GetAuditLogCustomerOrganizations(int userId) => _auditLogArchiveController.GetAuditLogCustomerOrganizations(userId);

        public Base.Log.LogRecordArchive GetAuditLogRecord(string recordId) => _auditLogArchiveController.GetAuditLogRecord(recordId);

        public int DeleteAuditLogRecords(int userId, int itemId, string itemName, DateTime startDate, DateTime endDate, int severityId, string sourceName, string taskName) => _auditLogArchiveController.DeleteAuditLogRecords(userId, itemId, itemName, startDate, endDate, severityId, sourceName, taskName);
    }
}
