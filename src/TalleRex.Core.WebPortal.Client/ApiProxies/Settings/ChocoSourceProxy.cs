/*
 * Implements IChocoSourceController on the client. Calls to list, read, create, update and delete
 * package sources, and to list packages and change their status, become POSTs to paths under
 * Settings/ChocoSource through the ProxyBase helpers. Each operation has a short overload and one
 * that forwards a nullable cancellation token and timeout unchanged. Single values are sent as
 * bare payloads, and the bulk status change is sent as an anonymous object.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

/// <summary>
/// The class is not abstract and implements the same interface it passes to ProxyBase, so each
/// interface member needs a matching method here.
/// </summary>
public class ChocoSourceProxy(
    IHttpClientFactory httpClientFactory,
    NavigationManager navigationManager)
    : ProxyBase<IChocoSourceController>(httpClientFactory, navigationManager),
        IChocoSourceController
{
    public async Task<TablePagedDataUi<ChocoSourceUi>> GetChocoSourcePaged(ChocoSourceTableFilter filter)
    {
        // The source listing takes its own ChocoSourceTableFilter type and returns a
        // TablePagedDataUi page of ChocoSourceUi.
        return await Post<TablePagedDataUi<ChocoSourceUi>>("Settings/ChocoSource/GetChocoSourcePaged", filter);
    }

    public async Task<TablePagedDataUi<ChocoSourceUi>> GetChocoSourcePaged(
        ChocoSourceTableFilter filter,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<ChocoSourceUi>>("Settings/ChocoSource/GetChocoSourcePaged",
            filter, cancellationToken, timeout);
    }

    public async Task<TablePagedDataUi<ChocoPackageUi>> GetChocoPackagesPaged(
        ChocoPackagesTableFilter filter)
    {
        // Packages are paged with a separate ChocoPackagesTableFilter, so filtering sources and
        // filtering packages stay independent.
        return await Post<TablePagedDataUi<ChocoPackageUi>>("Settings/ChocoSource/GetChocoPackagesPaged",
            filter);
    }

    public async Task<TablePagedDataUi<ChocoPackageUi>> GetChocoPackagesPaged(
        ChocoPackagesTableFilter filter,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<ChocoPackageUi>>("Settings/ChocoSource/GetChocoPackagesPaged",
            filter, cancellationToken, timeout);
    }

    public async Task<ChocoSourceUi> GetChocoSourceById(int id)
    {
        // The id is the bare payload, and the ChocoSourceUi comes back exactly as Post yields it.
        return await Post<ChocoSourceUi>("Settings/ChocoSource/GetChocoSourceById", id);
    }

    public async Task<ChocoSourceUi> GetChocoSourceById(int id, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<ChocoSourceUi>("Settings/ChocoSource/GetChocoSourceById", id, cancellationToken,
            timeout);
    }

    public async Task<int> CreateChocoSource(ChocoSourceUi chocoSource)
    {
        // The whole ChocoSourceUi object is the payload, and the int result is returned unchanged.
        return await Post<int>("Settings/ChocoSource/CreateChocoSource", chocoSource);
    }

    public async Task<int> CreateChocoSource(ChocoSourceUi chocoSource, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<int>("Settings/ChocoSource/CreateChocoSource", chocoSource, cancellationToken,
            timeout);
    }

    public async Task UpdateChocoSource(ChocoSourceUi chocoSource)
    {
        // Sends the same ChocoSourceUi payload as CreateChocoSource but reads no result.
        await Post("Settings/ChocoSource/UpdateChocoSource", chocoSource);
    }

    public async Task UpdateChocoSource(ChocoSourceUi chocoSource, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Settings/ChocoSource/UpdateChocoSource", chocoSource, cancellationToken, timeout);
    }

    public async Task DeleteChocoSource(int chocoId)
    {
        // The parameter is named chocoId, but like the other ids it is sent as the bare payload.
        await Post("Settings/ChocoSource/DeleteChocoSource", chocoId);
    }

    public async Task DeleteChocoSource(int chocoId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/ChocoSource/DeleteChocoSource", chocoId, cancellationToken, timeout);
    }

    public async Task UpdateChocoPackages(int[] packageIds, ChocoPackageStatusUi status)
    {
        // All the given package ids share one status in a single request. The payload property
        // names, packageIds and status, come from the parameter names, and an empty array is still
        // sent.
        await Post("Settings/ChocoSource/UpdateChocoPackages", new { packageIds, status });
    }

    public async Task UpdateChocoPackages(int[] packageIds, ChocoPackageStatusUi status,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/ChocoSource/UpdateChocoPackages", new { packageIds, status }, cancellationToken,
            timeout);
    }
}
