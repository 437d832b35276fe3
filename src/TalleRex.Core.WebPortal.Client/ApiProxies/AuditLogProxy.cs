/*
 * Forwards each client-side audit-log call to a server route of the same name under "AuditLog/"
 * through the Post helper inherited from ProxyBase. The class implements IAuditLogController
 * itself, so client code can depend on the interface while every call becomes a Post with a route
 * and one payload. Each operation has two overloads. The short one calls Post without a
 * cancellation token or timeout, and the long one passes both through unchanged. The payload shape
 * differs per operation: a filter object, a bare value, an empty object or an anonymous wrapper.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Client.ApiProxies
{
    /// <summary>
    /// Both injected dependencies go straight to ProxyBase, and this class keeps no state of its
    /// own, so every request depends only on its arguments.
    /// </summary>
    public class AuditLogProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : ProxyBase<IAuditLogController>(httpClientFactory, navigationManager), IAuditLogController
    {
        /// <summary>
        /// The route string is repeated in both overloads, so renaming a server route means editing
        /// each pair of methods.
        /// </summary>
        public async Task<int> DeleteAuditLogRecords(AuditLogClearFilter filter)
        {
            return await Post<int>("AuditLog/DeleteAuditLogRecords", filter);
        }
        
        /// <summary>
        /// Nullable cancellation token and timeout reach Post as given, so passing null leaves the
        /// choice to the helper rather than to this proxy.
        /// </summary>
        public async Task<int> DeleteAuditLogRecords(AuditLogClearFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int>("AuditLog/DeleteAuditLogRecords", filter, cancellationToken, timeout);
        }
        
        /// <summary>
        /// This takes the same AuditLogUserClearFilter type as DeleteAuditLogRecordsForUser, so one
        /// filter instance can be sent to both the count route and the delete route.
        /// </summary>
        public async Task<int> CountAuditLogRecordsForUser(AuditLogUserClearFilter filter)
        {
            return await Post<int>("AuditLog/CountAuditLogRecordsForUser", filter);
        }
        
        public async Task<int> CountAuditLogRecordsForUser(AuditLogUserClearFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int>("AuditLog/CountAuditLogRecordsForUser", filter, cancellationToken, timeout);
        }
        
        public async Task<int> DeleteAuditLogRecordsForUser(AuditLogUserClearFilter filter)
        {
            return await Post<int>("AuditLog/DeleteAuditLogRecordsForUser", filter);
        }
        
        public async Task<int> DeleteAuditLogRecordsForUser(AuditLogUserClearFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int>("AuditLog/DeleteAuditLogRecordsForUser", filter, cancellationToken, timeout);
        }
        
        /// <summary>
        /// Even read operations send their filter as a Post payload, and the paged result type is
        /// simply passed through from the helper.
        /// </summary>
        public async Task<TablePagedDataUi<AuditLogRow>> GetAuditLogRecordsPaged(AuditLogTablePagedFilter filter)
        {
            return await Post<TablePagedDataUi<AuditLogRow>>("AuditLog/GetAuditLogRecordsPaged", filter);
        }
        
        public async Task<TablePagedDataUi<AuditLogRow>> GetAuditLogRecordsPaged(AuditLogTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TablePagedDataUi<AuditLogRow>>("AuditLog/GetAuditLogRecordsPaged", filter, cancellationToken, timeout);
        }
        
        /// <summary>
        /// The spreadsheet comes back as a raw byte array. It uses the same filter type as
        /// GetAuditLogRecordsPaged, so an export can reuse the filter behind the table on screen.
        /// </summary>
        public async Task<byte[]> GenerateAuditLogXlsx(AuditLogTablePagedFilter filter)
        {
            return await Post<byte[]>("AuditLog/GenerateAuditLogXlsx", filter);
        }
        
        public async Task<byte[]> GenerateAuditLogXlsx(AuditLogTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<byte[]>("AuditLog/GenerateAuditLogXlsx", filter, cancellationToken, timeout);
        }
        
        /// <summary>
        /// No arguments are needed, but Post takes a payload, so an empty anonymous object fills
        /// that slot.
        /// </summary>
        public async Task<AuditLogSourceRow[]> GetAuditLogSources()
        {
            return await Post<AuditLogSourceRow[]>("AuditLog/GetAuditLogSources", new { });
        }
        
        public async Task<AuditLogSourceRow[]> GetAuditLogSources(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AuditLogSourceRow[]>("AuditLog/GetAuditLogSources", new { }, cancellationToken, timeout);
        }
        
        /// <summary>
        /// The source name is sent as a bare string rather than wrapped in an object, unlike
        /// GetAuditLogItems.
        /// </summary>
        public async Task<AuditLogTaskRow[]> GetAuditLogTasksWithSource(string sourceName)
        {
            return await Post<AuditLogTaskRow[]>("AuditLog/GetAuditLogTasksWithSource", sourceName);
        }
        
        public async Task<AuditLogTaskRow[]> GetAuditLogTasksWithSource(string sourceName, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AuditLogTaskRow[]>("AuditLog/GetAuditLogTasksWithSource", sourceName, cancellationToken, timeout);
        }
        
        /// <summary>
        /// The user id is posted as a bare int, and the same shape is used by
        /// GetAuditLogCustomerOrganizations.
        /// </summary>
        public async Task<AuditLogCustomerRows> GetAuditLogCustomers(int userId)
        {
            return await Post<AuditLogCustomerRows>("AuditLog/GetAuditLogCustomers", userId);
        }
        
        public async Task<AuditLogCustomerRows> GetAuditLogCustomers(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AuditLogCustomerRows>("AuditLog/GetAuditLogCustomers", userId, cancellationToken, timeout);
        }
        
        public async Task<AuditLogCustomerOrganizationRow[]> GetAuditLogCustomerOrganizations(int userId)
        {
            return await Post<AuditLogCustomerOrganizationRow[]>("AuditLog/GetAuditLogCustomerOrganizations", userId);
        }
        
        public async Task<AuditLogCustomerOrganizationRow[]> GetAuditLogCustomerOrganizations(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AuditLogCustomerOrganizationRow[]>("AuditLog/GetAuditLogCustomerOrganizations", userId, cancellationToken, timeout);
        }
        
        /// <summary>
        /// The id is a long here, while the user-based lookups take an int.
        /// </summary>
        public async Task<AuditLogRow> GetAuditLogRecord(long logId)
        {
            return await Post<AuditLogRow>("AuditLog/GetAuditLogRecord", logId);
        }
        
        public async Task<AuditLogRow> GetAuditLogRecord(long logId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AuditLogRow>("AuditLog/GetAuditLogRecord", logId, cancellationToken, timeout);
        }
        
        /// <summary>
        /// Post accepts a single payload, so the two strings are bundled into one anonymous object
        /// with properties sourceName and taskName.
        /// </summary>
        public async Task<AuditLogItemUi[]> GetAuditLogItems(string sourceName, string taskName)
        {
            return await Post<AuditLogItemUi[]>("AuditLog/GetAuditLogItems", new { sourceName, taskName });
        }
        
        public async Task<AuditLogItemUi[]> GetAuditLogItems(string sourceName, string taskName, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AuditLogItemUi[]>("AuditLog/GetAuditLogItems", new { sourceName, taskName }, cancellationToken, timeout);
        }
    }
}
