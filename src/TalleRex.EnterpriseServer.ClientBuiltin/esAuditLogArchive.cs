/*
 * Exposes archived audit-log queries, lookups and deletion as awaitable methods that run the
 * matching synchronous call of an internally built archive controller on a pool thread. That
 * controller is created once from the security context and archive controller given to the
 * constructor, and all methods share it. Arguments pass through unchanged and are not checked
 * here. Unlike the live log wrapper, filters arrive as separate parameters, not as filter objects.
 */
namespace TalleRex.EnterpriseServer.ClientBuiltin;

public class esAuditLogArchive
{
    private readonly Controllers.esAuditLogArchiveController _base;
    
    public esAuditLogArchive(Code.Common.SecurityContext securityContext, Code.Log.IAuditLogArchiveController auditLogArchiveController)
    {
        _base = new Controllers.esAuditLogArchiveController(securityContext, auditLogArchiveController);
    }
    
    /// <summary>
    /// All seventeen arguments are passed in declaration order. Several neighbours share a type,
    /// such as startRow and maximumRows (both int) or the four bool flags, so a call site that
    /// swaps two of them still compiles and is passed on unnoticed.
    /// </summary>
    public async Task<System.Data.DataSet> GetAuditLogRecordsPagedAsync(int userId, int packageId, int itemId, string itemName, DateTime startDate, DateTime endDate, string sourceName, string taskName, int customerId, int customerOrganizationId, string sortColumn, int startRow, int maximumRows, bool isInformation, bool isWarning, bool isError, bool withExecutionLog)
    {
        return await Task.Run(() =>
        {
            return _base.GetAuditLogRecordsPaged(userId, packageId, itemId, itemName, startDate, endDate, sourceName, taskName, customerId, customerOrganizationId, sortColumn, startRow, maximumRows, isInformation, isWarning, isError, withExecutionLog);
        });
    }
    
    public async Task<System.Data.DataSet> GetAuditLogSourcesAsync()
    {
        return await Task.Run(() =>
        {
            return _base.GetAuditLogSources();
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
    
    /// <summary>
    /// Archive records are looked up by a string id here, while the live log wrapper uses a long,
    /// so ids from one cannot be passed to the other.
    /// </summary>
    public async Task<Base.Log.LogRecordArchive> GetAuditLogRecordAsync(string recordId)
    {
        return await Task.Run(() =>
        {
            return _base.GetAuditLogRecord(recordId);
        });
    }
    
    /// <summary>
    /// Severity is one int here, while the paged query takes three separate severity flags, so a
    /// query filter cannot be reused as-is for deletion.
    /// </summary>
    public async Task<int> DeleteAuditLogRecordsAsync(int userId, int itemId, string itemName, DateTime startDate, DateTime endDate, int severityId, string sourceName, string taskName)
    {
        return await Task.Run(() =>
        {
            return _base.DeleteAuditLogRecords(userId, itemId, itemName, startDate, endDate, severityId, sourceName, taskName);
        });
    }
}
