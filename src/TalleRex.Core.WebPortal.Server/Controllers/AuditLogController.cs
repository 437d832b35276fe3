/*
 * Exposes audit-log operations as authorized POST endpoints under api/AuditLog/{action}, each
 * forwarding to the AuditLog service proxy from the base class and shaping the reply for the web
 * client. Filter DTOs are first converted by WebMapper into the proxy's filter types, then the
 * proxy result is mapped back into UI rows or returned as is. The two delete endpoints pass the
 * returned count through ApiExceptionHelper, so a result it flags as an error reaches the caller
 * as a thrown exception. Paged listing and XLSX export substitute the signed-in effective user
 * when the filter names no user, and the lookup endpoints read DataSet tables by column name.
 */
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using Microsoft.AspNetCore.Mvc;
using System.Data;

namespace TalleRex.Core.WebPortal.Server.Controllers;

[ApiController]
[Route("api/[controller]/[action]")]
[Microsoft.AspNetCore.Authorization.Authorize]
public class AuditLogController : ControllerBaseExt, IAuditLogController
{
    public AuditLogController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
        : base(proxies, authorizedUser)
    {
    }

    [HttpPost]
    public async Task<int> DeleteAuditLogRecords(AuditLogClearFilter filter)
    {
        var esFilter = WebMapper.ToAuditLogClearFilterEs(filter);
        var result = await Proxies.AuditLog.DeleteAuditLogRecordsAsync(esFilter);

        // ApiExceptionHelper decides whether the count is an error result; only when it is, the
        // request fails with the exception it creates.
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }

        return result;
    }

    [HttpPost]
    public async Task<int> CountAuditLogRecordsForUser(AuditLogUserClearFilter filter)
    {
        var esFilter = WebMapper.ToAuditLogUserClearFilterEs(filter);
        var result = await Proxies.AuditLog.CountAuditLogRecordsForUserAsync(esFilter);
        return result;
    }

    [HttpPost]
    public async Task<int> DeleteAuditLogRecordsForUser(AuditLogUserClearFilter filter)
    {
        var esFilter = WebMapper.ToAuditLogUserClearFilterEs(filter);
        var result = await Proxies.AuditLog.DeleteAuditLogRecordsForUserAsync(esFilter);

        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }

        return result;
    }

    [HttpPost]
    public async Task<TablePagedDataUi<AuditLogRow>> GetAuditLogRecordsPaged(AuditLogTablePagedFilter filter)
    {
        // A UserId of 0 means no user was chosen, so the effective user's id is written into the
        // filter before mapping; the mapped filter therefore always carries a non-zero id taken
        // either from the caller or from the session.
        if (filter.UserId == 0)
        {
            var user = await AuthorizedUser.GetEffectiveUser();
            var userId = user?.UserId;
            if (userId == null)
            {
                // Having no effective user, or one without an id, rejects the request instead of
                // querying with user 0.
                throw new UnauthorizedAccessException();
            }
            filter.UserId = userId.Value;
        }
        
        var filterEs = WebMapper.ToAuditLogTablePagedFilterEs(filter);
        var result = await Proxies.AuditLog.GetAuditLogRecordsPagedAsync(filterEs);

        // Total is the proxy's full match count, while Data holds only the records of the
        // requested page.
        return new TablePagedDataUi<AuditLogRow>
        {
            Data = result.Records.Select(record => record.ToAuditLogRow()).ToArray(),
            Total = result.TotalCount
        };
    }

    [HttpPost]
    public async Task<byte[]> GenerateAuditLogXlsx(AuditLogTablePagedFilter filter)
    {
        // Same user resolution as the paged listing, so the export covers the same records the
        // table would show for this filter.
        if (filter.UserId == 0)
        {
            var user = await AuthorizedUser.GetEffectiveUser();
            var userId = user?.UserId;
            if (userId == null)
            {
                throw new UnauthorizedAccessException();
            }
            filter.UserId = userId.Value;
        }
        
        var filterEs = WebMapper.ToAuditLogTablePagedFilterEs(filter);
        var result = await Proxies.AuditLog.GenerateAuditLogXlsxAsync(filterEs);
        return result;
    }

    [HttpPost]
    public async Task<AuditLogRow> GetAuditLogRecord(long logId)
    {
        var record = await Proxies.AuditLog.GetAuditLogRecordAsync(logId);
        // A missing record yields an empty row, so the client always receives an object rather
        // than null.
        if (record == null)
        {
            return new AuditLogRow();
        }

        return record.ToAuditLogRow();
    }

    [HttpPost]
    public async Task<AuditLogSourceRow[]> GetAuditLogSources()
    {
        var result = await Proxies.AuditLog.GetAuditLogSourcesAsync();

        // Only the first table of the returned DataSet is read, one AuditLogSourceRow per data
        // row.
        return result.Tables[0].Rows.Cast<DataRow>()
            .Select(row => new AuditLogSourceRow
            {
                SourceName = row["SourceName"].ToString()!
            })
            .ToArray();
    }

    [HttpPost]
    public async Task<AuditLogTaskRow[]> GetAuditLogTasksWithSource(string sourceName)
    {        
        var result = await Proxies.AuditLog.GetAuditLogTasksWithSourceAsync(sourceName);

        return result.Tables[0].Rows.Cast<DataRow>()
            .Select(row => new AuditLogTaskRow
            {
                TaskName = row["TaskName"].ToString()!,
                SourceName = row["SourceName"].ToString()!
            })
            .ToArray();
    }

    [HttpPost]
    public async Task<AuditLogCustomerRows> GetAuditLogCustomers(int userId)
    {
        var result = await Proxies.AuditLog.GetAuditLogCustomersAsync(userId);

        // The DataSet is expected to hold two tables: a single-row table whose first row carries
        // the IsAdmin flag, and a customer table. A missing row, DBNull or a non-boolean value
        // makes this cast or index throw.
        var isAdmin = (bool)result.Tables[0].Rows[0]["IsAdmin"];

        var customers = result.Tables[1].Rows.Cast<DataRow>()
            .Select(row => new AuditLogCustomerRow
            {
                UserId = (int)row["UserID"],
                DisplayName = row["DisplayName"].ToString()!,
                IsPeer = (bool)row["IsPeer"]
            })
            .ToArray();

        return new AuditLogCustomerRows
        {
            IsAdmin = isAdmin,
            Customers = customers
        };
    }

    [HttpPost]
    public async Task<AuditLogCustomerOrganizationRow[]> GetAuditLogCustomerOrganizations(int userId)
    {
        var result = await Proxies.AuditLog.GetAuditLogCustomerOrganizationsAsync(userId);

        return result.Tables[0].Rows.Cast<DataRow>()
            .Select(row => new AuditLogCustomerOrganizationRow
            {
                ItemId = (int)row["ItemID"],
                ItemName = row["ItemName"].ToString()!
            })
            .ToArray();
    }

    [HttpPost]
    public async Task<AuditLogItemUi[]> GetAuditLogItems(string sourceName, string taskName)
    {
        var result = await Proxies.AuditLog.GetAuditLogItemsAsync(sourceName, taskName);

        return result.Tables[0].Rows.Cast<DataRow>()
            .Select(row => new AuditLogItemUi
            {
                ItemName = row["ItemName"].ToString()!
            })
            .ToArray();
    }

    /// <summary>
    /// Turns DBNull into default(T), otherwise casts the value directly, so a value of another type
    /// throws InvalidCastException rather than converting.
    /// </summary>
    private static T? ConvertFromDbVal<T>(object obj)
    {
        if (obj == DBNull.Value)
            return default;
        else
            return (T)obj;
    }
}
