/*
 * Client-side implementation of ISystemServicesController that reads and changes the state of
 * services on a server by POSTing to routes under Settings/Servers/SystemServices through
 * ProxyBase. Each operation has a second overload that hands a cancellation token and timeout to
 * Post along the same route.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Servers;

public class SystemServicesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<ISystemServicesController>(httpClientFactory, navigationManager), ISystemServicesController
{
    public async Task<TablePagedDataUi<SystemServicesEntryUi>> GetSystemServices(int serverId)
    {
        // Only serverId is sent, as the bare body value; the listing comes back as a
        // TablePagedDataUi of service entries.
        return await Post<TablePagedDataUi<SystemServicesEntryUi>>($"Settings/Servers/SystemServices/{nameof(GetSystemServices)}", serverId);
    }

    public async Task<TablePagedDataUi<SystemServicesEntryUi>> GetSystemServices(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<SystemServicesEntryUi>>($"Settings/Servers/SystemServices/{nameof(GetSystemServices)}", serverId,  cancellationToken, timeout);
    }

    public async Task ChangeSystemServiceStatus(int serverId, string id, SystemServiceStatusEntryUi status)
    {
        // The service is addressed by a string id rather than an int, and is sent with serverId
        // and the target status in one anonymous object whose property names follow the parameter
        // names.
        await Post($"Settings/Servers/SystemServices/{nameof(ChangeSystemServiceStatus)}", new { serverId, id, status });
    }

    public async Task ChangeSystemServiceStatus(int serverId, string id, SystemServiceStatusEntryUi status,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Settings/Servers/SystemServices/{nameof(ChangeSystemServiceStatus)}", new { serverId, id, status}, cancellationToken, timeout);
    }
}
