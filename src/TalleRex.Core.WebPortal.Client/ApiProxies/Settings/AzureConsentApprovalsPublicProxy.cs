/*
 * Implements IAzureConsentApprovalsPublicController on the client. An approval is found and
 * decided by a link code instead of a numeric id, with each call posted to a path under
 * Settings/AzureConsentApprovalsPublic through the ProxyBase helpers. Each operation has a short
 * overload and one that forwards a nullable cancellation token and timeout.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

/// <summary>
/// Because the class implements the interface it passes to ProxyBase, every member of
/// IAzureConsentApprovalsPublicController needs a proxy method here.
/// </summary>
public class AzureConsentApprovalsPublicProxy(
    IHttpClientFactory httpClientFactory,
    NavigationManager navigationManager)
    : ProxyBase<IAzureConsentApprovalsPublicController>(httpClientFactory, navigationManager),
        IAzureConsentApprovalsPublicController
{
    public async Task<AzureConsentApprovalUi?> GetByLink(string linkCode)
    {
        // Uses PostNullable, and the return type is AzureConsentApprovalUi?, so callers must allow
        // for no approval being returned for a given link code.
        return await PostNullable<AzureConsentApprovalUi?>("Settings/AzureConsentApprovalsPublic/GetByLink", linkCode);
    }

    public async Task<AzureConsentApprovalUi?> GetByLink(string linkCode, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await PostNullable<AzureConsentApprovalUi?>("Settings/AzureConsentApprovalsPublic/GetByLink", linkCode,
            cancellationToken, timeout);
    }

    public async Task<string> DecideByLink(string linkCode, bool approve, string? comment)
    {
        // One call carries both outcomes: the approve flag chooses between approving and denying,
        // and comment may be null. The string result is returned exactly as Post yields it.
        return await Post<string>("Settings/AzureConsentApprovalsPublic/DecideByLink",
            new { linkCode, approve, comment });
    }

    public async Task<string> DecideByLink(string linkCode, bool approve, string? comment,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string>("Settings/AzureConsentApprovalsPublic/DecideByLink",
            new { linkCode, approve, comment }, cancellationToken, timeout);
    }
}
