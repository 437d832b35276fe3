namespace TalleRex.Core.WebPortal.Controllers
{

    using TalleRex.Core.WebPortal.Dto.AuditLog;
    using TalleRex.Core.WebPortal.Dto.Common;

    /// <summary>
    /// Actions of the WebPortal server's AuditLogController, called by the client through its proxy.
    /// </summary>
    public interface IAuditLogController
    {
        Task<int> DeleteAuditLogRecords(AuditLogClearFilter filter);

        Task<int> CountAuditLogRecordsForUser(AuditLogUserClearFilter filter);

        Task<int> DeleteAuditLogRecordsForUser(AuditLogUserClearFilter filter);

        Task<TablePagedDataUi<AuditLogRow>> GetAuditLogRecordsPaged(AuditLogTablePagedFilter filter);

        Task<byte[]> GenerateAuditLogXlsx(AuditLogTablePagedFilter filter);

        Task<AuditLogSourceRow[]> GetAuditLogSources();

        Task<AuditLogTaskRow[]> GetAuditLogTasksWithSource(string sourceName);

        Task<AuditLogCustomerRows> GetAuditLogCustomers(int userId);

        Task<AuditLogCustomerOrganizationRow[]> GetAuditLogCustomerOrganizations(int userId);

        Task<AuditLogRow> GetAuditLogRecord(long logId);

        Task<AuditLogItemUi[]> GetAuditLogItems(string sourceName, string taskName);
    }
}
