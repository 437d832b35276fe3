/*
 * Implements IAzureConsentApprovalsController on the client. Each call becomes a POST to a path
 * under Settings/AzureConsentApprovals, sent through the Post helpers inherited from ProxyBase.
 * Every operation has a short overload and one that forwards a nullable cancellation token and
 * timeout unchanged. Ids are sent as bare payloads, and approve or deny decisions are sent as an
 * anonymous object holding the id and the comment.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

/// <summary>
/// The class is not abstract and implements the interface it passes to ProxyBase, so every member
/// of IAzureConsentApprovalsController must have a proxy method here.
/// </summary>
public class AzureConsentApprovalsProxy(
    IHttpClientFactory httpClientFactory,
    NavigationManager navigationManager)
    : ProxyBase<IAzureConsentApprovalsController>(httpClientFactory, navigationManager),
        IAzureConsentApprovalsController
{
    public async Task<TablePagedDataUi<AzureConsentApprovalUi>> GetPendingApprovalsPaged(
        TableSearchPagedFilter filter)
    {
        // Reads the list of pending approvals one page at a time, using the same
        // TableSearchPagedFilter type as the application-group listing.
        return await Post<TablePagedDataUi<AzureConsentApprovalUi>>(
            "Settings/AzureConsentApprovals/GetPendingApprovalsPaged", filter);
    }

    public async Task<TablePagedDataUi<AzureConsentApprovalUi>> GetPendingApprovalsPaged(
        TableSearchPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<AzureConsentApprovalUi>>(
            "Settings/AzureConsentApprovals/GetPendingApprovalsPaged", filter, cancellationToken, timeout);
    }

    public async Task<AzureConsentApprovalUi> GetApprovalDetail(int id)
    {
        return await Post<AzureConsentApprovalUi>("Settings/AzureConsentApprovals/GetApprovalDetail", id);
    }

    public async Task<AzureConsentApprovalUi> GetApprovalDetail(int id, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<AzureConsentApprovalUi>("Settings/AzureConsentApprovals/GetApprovalDetail", id,
            cancellationToken, timeout);
    }

    public async Task<bool> CanApprove(int id)
    {
        // Returns the bool exactly as Post yields it, so this check is a separate round trip from
        // GetApprovalDetail.
        return await Post<bool>("Settings/AzureConsentApprovals/CanApprove", id);
    }

    public async Task<bool> CanApprove(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Settings/AzureConsentApprovals/CanApprove", id, cancellationToken, timeout);
    }

    public async Task Approve(int id, string comment)
    {
        // The payload properties id and comment take their names from the parameters. The comment
        // string is sent as passed, null or empty included.
        await Post("Settings/AzureConsentApprovals/Approve", new { id, comment });
    }

    public async Task Approve(int id, string comment, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/AzureConsentApprovals/Approve", new { id, comment }, cancellationToken, timeout);
    }

    public async Task Deny(int id, string comment)
    {
        // Deny sends the same payload shape as Approve and differs only in its route.
        await Post("Settings/AzureConsentApprovals/Deny", new { id, comment });
    }

    /// <summary>
    /// The token and timeout are passed to Post as given.
    /// </summary>
    public async Task Deny(int id, string comment, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/AzureConsentApprovals/Deny", new { id, comment }, cancellationToken, timeout);
    }
}
