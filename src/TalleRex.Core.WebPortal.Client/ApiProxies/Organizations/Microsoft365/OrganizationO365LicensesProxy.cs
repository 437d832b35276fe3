/*
 * Fetches Microsoft 365 license statistics for an organization by posting its org item id to the
 * server, with one overload that passes a cancellation token and a timeout and one that leaves
 * them out.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Microsoft365;

public class OrganizationO365LicensesProxy(
    IHttpClientFactory httpClientFactory,
    NavigationManager navigationManager)
    : ProxyBase<IOrganizationO365LicensesController>(httpClientFactory, navigationManager),
        IOrganizationO365LicensesController
{
    private const string Route = "Organizations/Microsoft365/OrganizationO365Licenses";

    public async Task<O365LicenseStatisticsUi> GetO365LicenseStatistics(int orgItemId)
    {
        // Posts to Organizations/Microsoft365/OrganizationO365Licenses/GetO365LicenseStatistics
        // with the org item id as a bare int, and reads the response as a statistics model.
        return await Post<O365LicenseStatisticsUi>(
            $"{Route}/{nameof(IOrganizationO365LicensesController.GetO365LicenseStatistics)}", orgItemId);
    }

    public async Task<O365LicenseStatisticsUi> GetO365LicenseStatistics(int orgItemId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<O365LicenseStatisticsUi>(
            $"{Route}/{nameof(IOrganizationO365LicensesController.GetO365LicenseStatistics)}", orgItemId, cancellationToken,
            timeout);
    }
}
