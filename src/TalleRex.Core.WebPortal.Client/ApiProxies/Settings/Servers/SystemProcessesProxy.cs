/*
 * Client-side implementation of ISystemProcessesController that lists and terminates processes on
 * a server by POSTing to routes under Settings/Servers/SystemProcesses through ProxyBase. Each
 * call bundles serverId with its other argument into one anonymous object, and each has an
 * overload that forwards a cancellation token and timeout to Post.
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

public class SystemProcessesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) 
    : ProxyBase<ISystemProcessesController>(httpClientFactory, navigationManager), ISystemProcessesController
{
    public async Task<TablePagedDataUi<SystemProcessesEntryUi>> GetSystemProcesses(int serverId, string filterValue)
    {
        // The filterValue string is sent unaltered next to serverId, and the response is
        // deserialized into a TablePagedDataUi of process entries.
        return await Post<TablePagedDataUi<SystemProcessesEntryUi>>($"Settings/Servers/SystemProcesses/{nameof(GetSystemProcesses)}", new { serverId, filterValue });
    }

    public async Task<TablePagedDataUi<SystemProcessesEntryUi>> GetSystemProcesses(int serverId, string filterValue, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<SystemProcessesEntryUi>>($"Settings/Servers/SystemProcesses/{nameof(GetSystemProcesses)}", new { serverId, filterValue },  cancellationToken, timeout);
    }

    public async Task TerminateSystemProcess(int serverId, int pid)
    {
        // Sends serverId and pid as one object through the Post overload without a type argument,
        // so no result value comes back beyond the task completing.
        await Post($"Settings/Servers/SystemProcesses/{nameof(TerminateSystemProcess)}", new { serverId, pid });
    }

    public async Task TerminateSystemProcess(int serverId, int pid, CancellationToken? cancellationToken, TimeSpan? timeout) 
    {
        await Post($"Settings/Servers/SystemProcesses/{nameof(TerminateSystemProcess)}", new { serverId, pid }, cancellationToken, timeout);
    }
}
