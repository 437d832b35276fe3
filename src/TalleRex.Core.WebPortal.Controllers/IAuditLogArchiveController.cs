namespace TalleRex.Core.WebPortal.Controllers
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.AuditLog;
    using TalleRex.Core.WebPortal.Dto.Common;

    /// <summary>
    /// Actions of the WebPortal server's AuditLogArchiveController, called by the client through its proxy.
    /// </summary>
    public interface IAuditLogArchiveController
    {
        Task<int> DeleteAuditLogRecords(AuditLogArchiveClearFilter filter);

        Task<TablePagedDataUi<AuditLogArchiveRow>> GetAuditLogRecordsPaged(AuditLogArchiveTablePagedFilter filter);

        Task<AuditLogSourceRow[]> GetAuditLogSources();

        Task<AuditLogTaskRow[]> GetAuditLogTasksWithSource(string sourceName);

        Task<AuditLogCustomerRows> GetAuditLogCustomers(int userId);

        Task<AuditLogCustomerOrganizationRow[]> GetAuditLogCustomerOrganizations(int userId);

        Task<AuditLogArchiveRow?> GetAuditLogRecord(string recordId);

        Task<AuditLogItemUi[]> GetAuditLogItems(string sourceName, string taskName);
    }
}
