/*
 * Client-side proxy for the package statistics controller interface, forwarding each call as a
 * POST to an Account/PackageStatistics route via ProxyBase. Every operation is a pair of
 * overloads: the short one passes a null token and timeout, and the long one passes the caller's.
 * Every call except the Office 365 quota query sends the package id alone as the body; that query
 * wraps the settings array and the package id in one anonymous object. The class holds no state of
 * its own.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Account;

/// <summary>
/// Synchronize PackageStatisticsController with proxy PackageStatisticsProxy
/// </summary>
public class PackageStatisticsProxy : ProxyBase<IPackageStatisticsController>, IPackageStatisticsController
{
    /// <summary>
    /// Passes its dependencies straight to ProxyBase and stores nothing.
    /// </summary>
    public PackageStatisticsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager)
    {
    }

    /// <inheritdoc />
    public async Task<bool> HasExch17IsConsumerQuota(int packageId)
    {
        // The package id alone is the body, and a bool is read back.
        return await Post<bool>("Account/PackageStatistics/HasExch17IsConsumerQuota", packageId, null, null);
    }

    /// <inheritdoc />
    public async Task<bool> HasExch17IsConsumerQuota(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Account/PackageStatistics/HasExch17IsConsumerQuota", packageId, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<List<QuotaValueInfoUi>> GetQuotas(int packageId)
    {
        // Quota values come back as a List; the return type is fixed by the interface this class
        // implements, so it must change there first.
        return await Post<List<QuotaValueInfoUi>>("Account/PackageStatistics/GetQuotas", packageId, null, null);
    }

    /// <inheritdoc />
    public async Task<List<QuotaValueInfoUi>> GetQuotas(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<List<QuotaValueInfoUi>>("Account/PackageStatistics/GetQuotas", packageId, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<List<int>> GetOrtItemIds(int packageId)
    {
        // Returns plain ids rather than quota objects, with the package id again as the only
        // input.
        return await Post<List<int>>("Account/PackageStatistics/GetOrtItemIds", packageId, null, null);
    }

    /// <inheritdoc />
    public async Task<List<int>> GetOrtItemIds(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<List<int>>("Account/PackageStatistics/GetOrtItemIds", packageId, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<List<QuotaValueInfoUi>> GetOffice365OffersQuotas(OrganizationO365SettingsUi[] settings, int packageId)
    {
        // The only call here with more than one input: the settings array and the package id are
        // wrapped together under the member names settings and packageId, which come from the
        // parameters.
        return await Post<List<QuotaValueInfoUi>>("Account/PackageStatistics/GetOffice365OffersQuotas", new { settings, packageId }, null, null);
    }

    /// <inheritdoc />
    public async Task<List<QuotaValueInfoUi>> GetOffice365OffersQuotas(OrganizationO365SettingsUi[] settings, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<List<QuotaValueInfoUi>>("Account/PackageStatistics/GetOffice365OffersQuotas", new { settings, packageId }, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<PackageNestedSummaryUi> GetPackageNestedSummary(int packageId)
    {
        // Reads one nested summary object for the package, again sending only the package id.
        return await Post<PackageNestedSummaryUi>("Account/PackageStatistics/GetPackageNestedSummary", packageId, null, null);
    }

    /// <inheritdoc />
    public async Task<PackageNestedSummaryUi> GetPackageNestedSummary(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<PackageNestedSummaryUi>("Account/PackageStatistics/GetPackageNestedSummary", packageId, cancellationToken, timeout);
    }

    /// <summary>
    /// Shares the package-id-only body and the QuotaValueInfoUi list result of GetQuotas but
    /// reaches a separate route.
    /// </summary>
    public async Task<List<QuotaValueInfoUi>> GetServiceLevelQuotas(int packageId)
    {
        return await Post<List<QuotaValueInfoUi>>("Account/PackageStatistics/GetServiceLevelQuotas", packageId, null, null);
    }

    /// <summary>
    /// Long overload that forwards the caller's token and timeout to the same service-level route.
    /// </summary>
    public async Task<List<QuotaValueInfoUi>> GetServiceLevelQuotas(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<List<QuotaValueInfoUi>>("Account/PackageStatistics/GetServiceLevelQuotas", packageId, cancellationToken, timeout);
    }
}
