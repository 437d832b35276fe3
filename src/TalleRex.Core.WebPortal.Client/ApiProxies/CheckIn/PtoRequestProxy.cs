/*
 * Client-side implementation of IPtoRequestController that sends each time-off request operation
 * as a POST to a CheckIn/PtoRequest route and returns the deserialized reply. Some calls wrap
 * their arguments in an anonymous object, while others send a single value as the whole body, such
 * as a request DTO, query options or an id array. The paged list calls share TablePagedDataUi and
 * DataQueryOptionsUi, and approve, decline and cancel act on many requests in one call. Every call
 * also has an overload that passes a nullable cancellation token and timeout.
 */
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Dto.CheckIn.Pto;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.CheckIn;

public class PtoRequestProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) 
    : ProxyBase<IPtoRequestController>(httpClientFactory, navigationManager), IPtoRequestController
{
    /// <summary>
    /// No arguments, so an empty anonymous object is posted as the body.
    /// </summary>
    public async Task<RoleAccessTypeUi> GetRoleAccessToPtoRequest()
    {
        return (await Post<RoleAccessTypeUi>($"CheckIn/PtoRequest/GetRoleAccessToPtoRequest",
            new { }));
    }
    
    public async Task<RoleAccessTypeUi> GetRoleAccessToPtoRequest(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return (await Post<RoleAccessTypeUi>($"CheckIn/PtoRequest/GetRoleAccessToPtoRequest",
            new { }, cancellationToken, timeout));
    }

    /// <summary>
    /// The request DTO is the whole body, not nested under a property.
    /// </summary>
    public async Task CreatePtoRequest(PtoRequestCreateUi request)
    {
        await Post($"CheckIn/PtoRequest/CreatePtoRequest", request);
    }
    
    public async Task CreatePtoRequest(PtoRequestCreateUi request, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"CheckIn/PtoRequest/CreatePtoRequest", request, cancellationToken, timeout);
    }

    /// <summary>
    /// loadPersonalRequests defaults to true here but has no default in the overload below, so
    /// callers passing a token or timeout must give it explicitly.
    /// </summary>
    public async Task<TablePagedDataUi<PtoRequestUi>> GetPtoRequests(DataQueryOptionsUi queryOptions, bool loadPersonalRequests = true)
    {
        return (await Post<TablePagedDataUi<PtoRequestUi>>($"CheckIn/PtoRequest/GetPtoRequests",
            new { queryOptions, loadPersonalRequests }));
    }
    
    /// <summary>
    /// The body nests the options under queryOptions next to the flag, the same shape as the short
    /// overload.
    /// </summary>
    public async Task<TablePagedDataUi<PtoRequestUi>> GetPtoRequests(DataQueryOptionsUi queryOptions, bool loadPersonalRequests, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return (await Post<TablePagedDataUi<PtoRequestUi>>($"CheckIn/PtoRequest/GetPtoRequests",
            new { queryOptions, loadPersonalRequests }, cancellationToken, timeout));
    }

    /// <summary>
    /// Unlike GetPtoRequests, the query options are the whole body, not nested under a queryOptions
    /// property.
    /// </summary>
    public async Task<TablePagedDataUi<PtoRequestUi>> GetEmployeesPtoRequests(DataQueryOptionsUi queryOptions)
    {
        return (await Post<TablePagedDataUi<PtoRequestUi>>($"CheckIn/PtoRequest/GetEmployeesPtoRequests", queryOptions ));
    }
    
    public async Task<TablePagedDataUi<PtoRequestUi>> GetEmployeesPtoRequests(DataQueryOptionsUi queryOptions, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return (await Post<TablePagedDataUi<PtoRequestUi>>($"CheckIn/PtoRequest/GetEmployeesPtoRequests", queryOptions, cancellationToken, timeout));
    }

    /// <summary>
    /// The id array is posted directly as the body; the proxy does not check for an empty array or
    /// duplicate ids.
    /// </summary>
    public async Task<PtoApproveResultUi> ApprovePtoRequests(int[] ids)
    {
        return (await Post<PtoApproveResultUi>($"CheckIn/PtoRequest/ApprovePtoRequests", ids));
    }
    
    public async Task<PtoApproveResultUi> ApprovePtoRequests(int[] ids, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return (await Post<PtoApproveResultUi>($"CheckIn/PtoRequest/ApprovePtoRequests", ids, cancellationToken, timeout));
    }

    /// <summary>
    /// Same bare id array body as approval, but no result is returned.
    /// </summary>
    public async Task DeclinePtoRequests(int[] ids)
    {
        await Post($"CheckIn/PtoRequest/DeclinePtoRequests", ids);
    }
    
    public async Task DeclinePtoRequests(int[] ids, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"CheckIn/PtoRequest/DeclinePtoRequests", ids, cancellationToken, timeout);
    }

    /// <summary>
    /// Takes a DTO instead of an id array, so its body shape differs from approve and decline.
    /// </summary>
    public async Task CancelPtoRequests(CancelPtoRequestsUi request)
    {
        await Post($"CheckIn/PtoRequest/CancelPtoRequests", request);
    }
    
    public async Task CancelPtoRequests(CancelPtoRequestsUi request, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"CheckIn/PtoRequest/CancelPtoRequests", request, cancellationToken, timeout);
    }

    /// <summary>
    /// excludeRequestId defaults to null and is sent along with both dates, which are DateTime
    /// values with no offset, unlike the DateTimeOffset of the lunch calls.
    /// </summary>
    public async Task<bool> HasPtoDateConflict(DateTime dateFrom, DateTime dateTo, int? excludeRequestId = null)
    {
        return (await Post<bool>($"CheckIn/PtoRequest/HasPtoDateConflict", new { dateFrom, dateTo, excludeRequestId }));
    }
    
    public async Task<bool> HasPtoDateConflict(DateTime dateFrom, DateTime dateTo, int? excludeRequestId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return (await Post<bool>($"CheckIn/PtoRequest/HasPtoDateConflict", new { dateFrom, dateTo, excludeRequestId }, cancellationToken, timeout));
    }

    /// <summary>
    /// Like the role access call, it posts an empty object and reads back a bool.
    /// </summary>
    public async Task<bool> IsCurrentUserPtoAuthorizer()
    {
        return (await Post<bool>($"CheckIn/PtoRequest/IsCurrentUserPtoAuthorizer", new { }));
    }
    
    public async Task<bool> IsCurrentUserPtoAuthorizer(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return (await Post<bool>($"CheckIn/PtoRequest/IsCurrentUserPtoAuthorizer", new { }, cancellationToken, timeout));
    }
}
