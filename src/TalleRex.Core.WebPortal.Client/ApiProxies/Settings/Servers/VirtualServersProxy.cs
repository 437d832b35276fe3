/*
 * Client-side implementation of IVirtualServersController that creates, reads, updates and deletes
 * virtual servers and the services attached to them, each as a POST to a route under
 * Settings/Servers/VirtualServers through ProxyBase. The route's last segment is the method name
 * via nameof, so renaming a method moves its endpoint. Every operation comes in a pair: one
 * without and one with a cancellation token and timeout passed to Post, both on the same route.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualServers;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Servers;

public class VirtualServersProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IVirtualServersController>(httpClientFactory, navigationManager), IVirtualServersController
{
    public async Task<AddServicesEntryUi> GetAvailableVirtualServices(int serverId)
    {
        // This read goes through PostNullable rather than Post, the only call in this file to do
        // so.
        return await PostNullable<AddServicesEntryUi>($"Settings/Servers/VirtualServers/{nameof(GetAvailableVirtualServices)}", serverId);
    }

    public async Task<AddServicesEntryUi> GetAvailableVirtualServices(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<AddServicesEntryUi>($"Settings/Servers/VirtualServers/{nameof(GetAvailableVirtualServices)}", serverId, cancellationToken, timeout);
    }

    public async Task AddVirtualServices(int serverId, int[] servicesIds)
    {
        // Adding and deleting services both send serverId with the servicesIds array in one
        // anonymous object; the array is passed through unchanged, whatever it holds.
        await Post($"Settings/Servers/VirtualServers/{nameof(AddVirtualServices)}", new {serverId, servicesIds});
    }

    public async Task AddVirtualServices(int serverId, int[] servicesIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Settings/Servers/VirtualServers/{nameof(AddVirtualServices)}", new {serverId, servicesIds}, cancellationToken, timeout);
    }

    public async Task<VirtualServerInfoEntryUi?> GetVirtualServerInfo(int serverId)
    {
        // Post is asked for a nullable VirtualServerInfoEntryUi, so callers have to handle a null
        // result.
        return await Post<VirtualServerInfoEntryUi?>($"Settings/Servers/VirtualServers/{nameof(GetVirtualServerInfo)}", serverId);
    }

    public async Task<VirtualServerInfoEntryUi?> GetVirtualServerInfo(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<VirtualServerInfoEntryUi?>($"Settings/Servers/VirtualServers/{nameof(GetVirtualServerInfo)}", serverId, cancellationToken, timeout);
    }

    public async Task DeleteVirtualServices(int serverId, int[] servicesIds)
    {
        await Post($"Settings/Servers/VirtualServers/{nameof(DeleteVirtualServices)}", new { serverId, servicesIds });
    }

    public async Task DeleteVirtualServices(int serverId, int[] servicesIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Settings/Servers/VirtualServers/{nameof(DeleteVirtualServices)}", new { serverId, servicesIds }, cancellationToken, timeout);
    }

    public async Task DeleteVirtualServer(int serverId)
    {
        // Sends only the bare serverId, while DeleteVirtualServices above sends the id together
        // with a servicesIds array.
        await Post($"Settings/Servers/VirtualServers/{nameof(DeleteVirtualServer)}", serverId);
    }

    public async Task DeleteVirtualServer(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Settings/Servers/VirtualServers/{nameof(DeleteVirtualServer)}", serverId, cancellationToken, timeout);
    }

    public async Task UpdateVirtualServer(VirtualServerInfoEntryUi infoEntry)
    {
        // The whole VirtualServerInfoEntryUi is posted as the body; no separate serverId argument
        // is sent alongside it.
        await Post($"Settings/Servers/VirtualServers/{nameof(UpdateVirtualServer)}", infoEntry);
    }

    public async Task UpdateVirtualServer(VirtualServerInfoEntryUi infoEntry, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Settings/Servers/VirtualServers/{nameof(UpdateVirtualServer)}", infoEntry, cancellationToken, timeout);
    }

    public async Task<int> AddVirtualServer(AddVirtualServerEntryUi infoVirtualServerEntry)
    {
        // Returns the int deserialized from the response; nothing in this proxy interprets it.
        return await Post<int>($"Settings/Servers/VirtualServers/{nameof(AddVirtualServer)}", infoVirtualServerEntry);
    }

    public async Task<int> AddVirtualServer(AddVirtualServerEntryUi infoVirtualServerEntry, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<int>($"Settings/Servers/VirtualServers/{nameof(AddVirtualServer)}", infoVirtualServerEntry, cancellationToken, timeout);
    }

    public async Task<List<VirtualServerInfoEntryUi>> GetVirtualServers()
    {
        // With no arguments to send, an empty anonymous object is posted as the body and the route
        // alone selects the operation; the result is a List rather than an array as in the other
        // reads.
        return await Post<List<VirtualServerInfoEntryUi>>($"Settings/Servers/VirtualServers/{nameof(GetVirtualServers)}", new { });
    }

    public async Task<List<VirtualServerInfoEntryUi>> GetVirtualServers(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<List<VirtualServerInfoEntryUi>>($"Settings/Servers/VirtualServers/{nameof(GetVirtualServers)}", new { }, cancellationToken, timeout);
    }
}
