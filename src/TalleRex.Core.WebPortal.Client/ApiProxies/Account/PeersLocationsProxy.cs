/*
 * Forwards location-related IPeersLocationsController calls to Account/PeersLocations/ routes, one
 * per method name, using the Post helpers of ProxyBase. The reads post a single id and return a
 * typed result, while SavePeerLocations posts a LocationSubmitModel and returns no value.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Users.PeerLocations;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Account;

public class PeersLocationsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) 
    : ProxyBase<IPeersLocationsController>(httpClientFactory, navigationManager), IPeersLocationsController
{
    private const string ControllerPath = "Account/PeersLocations/";

    public async Task<bool> CheckOrganizationLocationsQuota(int userId)
    {
        // The quota check posts the bare userId and returns the server's bool directly as the task
        // result.
        return await Post<bool>(ControllerPath + nameof(CheckOrganizationLocationsQuota), userId);
    }

    public async Task<bool> CheckOrganizationLocationsQuota(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>(ControllerPath + nameof(CheckOrganizationLocationsQuota), userId, cancellationToken, timeout);
    }

    /// <summary>
    /// This read takes a peerId rather than a userId, and that id alone is the request body.
    /// </summary>
    public async Task<LocationViewModel> GetPeerLocationModel(int peerId)
    {
        return await Post<LocationViewModel>(ControllerPath + nameof(GetPeerLocationModel), peerId);
    }

    public async Task<LocationViewModel> GetPeerLocationModel(int peerId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<LocationViewModel>(ControllerPath + nameof(GetPeerLocationModel), peerId, cancellationToken, timeout);
    }

    public async Task SavePeerLocations(LocationSubmitModel model)
    {
        // The submit model is the whole body; only the task's completion comes back.
        await Post(ControllerPath + nameof(SavePeerLocations), model);
    }

    public async Task SavePeerLocations(LocationSubmitModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(ControllerPath + nameof(SavePeerLocations), model, cancellationToken, timeout);
    }
}
