/*
 * Client-side proxy for the package addon controller interface that maps each call onto a POST to
 * an Account/PackageAddons route through ProxyBase. Each operation has a short overload that
 * passes a null token and timeout and a long one that forwards the caller's, both reaching the
 * same route with the same payload. A lone id goes as the raw body, paired ids travel in an
 * anonymous object named after the parameters, and the parameterless check sends an empty object.
 * Reads return lists, arrays or a single addon, add and update return a PackageResultUi, and the
 * deletes and the quota task return nothing.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Packages;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Account;

/// <summary>
/// Synchronize PackageAddonsController with proxy PackageAddonsProxy
/// </summary>
public class PackageAddonsProxy : ProxyBase<IPackageAddonsController>, IPackageAddonsController
{
    /// <summary>
    /// No state is kept; the factory and the navigation manager go straight to ProxyBase.
    /// </summary>
    public PackageAddonsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager)
    {
    }

    ///<inheritdoc/>
    public async Task<List<HostingPlanInfoUi>> GetUserAvailableHostingPlans(int userId, int ownerId)
    {
        // userId and ownerId are sent together as members named after the parameters; because both
        // are int, swapping the two arguments at a call site would compile without complaint.
        return await Post<List<HostingPlanInfoUi>>("Account/PackageAddons/GetUserAvailableHostingPlans", new { userId, ownerId }, null, null);
    }

    ///<inheritdoc/>
    public async Task<List<HostingPlanInfoUi>> GetUserAvailableHostingPlans(int userId, int ownerId, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<List<HostingPlanInfoUi>>("Account/PackageAddons/GetUserAvailableHostingPlans", new { userId, ownerId }, cancellationToken, timeout);
    }

    ///<inheritdoc/>
    public async Task<List<HostingPlanInfoUi>> GetUserAvailableHostingAddons(int userId)
    {
        // Sends the user id as a bare number, unlike the plan query above, which wraps two ids in
        // an object.
        return await Post<List<HostingPlanInfoUi>>("Account/PackageAddons/GetUserAvailableHostingAddons", userId, null, null);
    }

    ///<inheritdoc/>
    public async Task<List<HostingPlanInfoUi>> GetUserAvailableHostingAddons(int userId, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<List<HostingPlanInfoUi>>("Account/PackageAddons/GetUserAvailableHostingAddons", userId, cancellationToken, timeout);
    }

    ///<inheritdoc/>
    public async Task<PackageAddonInfoUi[]> GetPackageAddons(int packageId)
    {
        // Returns every addon of a package as an array, while GetPackageAddon below fetches one
        // addon by its own addon id, not by package id.
        return await Post<PackageAddonInfoUi[]>("Account/PackageAddons/GetPackageAddons", packageId, null, null);
    }

    ///<inheritdoc/>
    public async Task<PackageAddonInfoUi[]> GetPackageAddons(int packageId, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<PackageAddonInfoUi[]>("Account/PackageAddons/GetPackageAddons", packageId, cancellationToken, timeout);
    }

    ///<inheritdoc/>
    public async Task<PackageAddonInfoUi> GetPackageAddon(int packageAddonId)
    {
        return await Post<PackageAddonInfoUi>("Account/PackageAddons/GetPackageAddon", packageAddonId, null, null);
    }

    ///<inheritdoc/>
    public async Task<PackageAddonInfoUi> GetPackageAddon(int packageAddonId, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<PackageAddonInfoUi>("Account/PackageAddons/GetPackageAddon", packageAddonId, cancellationToken, timeout);
    }

    ///<inheritdoc/>
    public async Task<PackageResultUi> UpdatePackageAddon(PackageAddonInfoUi packageAddonUi)
    {
        // Update and add post the same addon object and both read back a PackageResultUi; only the
        // route tells the server which action to take.
        return await Post<PackageResultUi>("Account/PackageAddons/UpdatePackageAddon", packageAddonUi, null, null);
    }

    ///<inheritdoc/>
    public async Task<PackageResultUi> UpdatePackageAddon(PackageAddonInfoUi packageAddonUi, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<PackageResultUi>("Account/PackageAddons/UpdatePackageAddon", packageAddonUi, cancellationToken, timeout);
    }

    ///<inheritdoc/>
    public async Task<PackageResultUi> AddPackageAddon(PackageAddonInfoUi packageAddonUi)
    {
        return await Post<PackageResultUi>("Account/PackageAddons/AddPackageAddon", packageAddonUi, null, null);
    }

    ///<inheritdoc/>
    public async Task<PackageResultUi> AddPackageAddon(PackageAddonInfoUi packageAddonUi, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<PackageResultUi>("Account/PackageAddons/AddPackageAddon", packageAddonUi, cancellationToken, timeout);
    }

    ///<inheritdoc/>
    public async Task DeletePackageAddonWithUserId(int packageAddonId, int deletedByUserId)
    {
        // deletedByUserId rides in the same payload as the addon id, so the server learns who
        // performed the delete from this one request.
        await Post("Account/PackageAddons/DeletePackageAddonWithUserId", new { packageAddonId, deletedByUserId }, null, null);
    }

    ///<inheritdoc/>
    public async Task DeletePackageAddonWithUserId(int packageAddonId, int deletedByUserId, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        await Post("Account/PackageAddons/DeletePackageAddonWithUserId", new { packageAddonId, deletedByUserId }, cancellationToken, timeout);
    }

    ///<inheritdoc/>
    public async Task DeleteSimilarPackageAddonsWithUserId(int packageAddonId, int deletedByUserId)
    {
        // Same payload as DeletePackageAddonWithUserId; only the route string separates the two
        // delete actions, so the routes must not be swapped.
        await Post("Account/PackageAddons/DeleteSimilarPackageAddonsWithUserId", new { packageAddonId, deletedByUserId }, null, null);
    }

    ///<inheritdoc/>
    public async Task DeleteSimilarPackageAddonsWithUserId(int packageAddonId, int deletedByUserId, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        await Post("Account/PackageAddons/DeleteSimilarPackageAddonsWithUserId", new { packageAddonId, deletedByUserId }, cancellationToken, timeout);
    }

    ///<inheritdoc/>
    public async Task StartSetFullQuotaTask(int packageId)
    {
        // Non-generic Post, so nothing is read back; the package id alone is the body.
        await Post("Account/PackageAddons/StartSetFullQuotaTask", packageId, null, null);
    }

    ///<inheritdoc/>
    public async Task StartSetFullQuotaTask(int packageId, System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        await Post("Account/PackageAddons/StartSetFullQuotaTask", packageId, cancellationToken, timeout);
    }

    ///<inheritdoc/>
    public async Task<bool> IsAddonTicketRequired()
    {
        // There are no arguments, so an empty anonymous object is sent as the body instead of
        // null.
        return await Post<bool>("Account/PackageAddons/IsAddonTicketRequired", new { }, null, null);
    }

    ///<inheritdoc/>
    public async Task<bool> IsAddonTicketRequired(System.Threading.CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<bool>("Account/PackageAddons/IsAddonTicketRequired", new { }, cancellationToken, timeout);
    }
}
