/*
 * Client-side implementation of the server event viewer controller interface: listing log names,
 * reading a filtered page of log entries and clearing a log, each as a POST to a route under
 * Settings/Servers/ServerEventViewer. Each operation is a pair of overloads posting the same route
 * and body, and the longer one also passes an optional cancellation token and timeout on to the
 * base helper.
 */
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using Microsoft.AspNetCore.Components;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Servers
{
    public class ServerEventViewerProxy :
        ProxyBase<IServerEventViewerController>,
        IServerEventViewerController
    {
        public ServerEventViewerProxy(
            IHttpClientFactory httpClientFactory,
            NavigationManager navigationManager
            ):
            base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// Server id and filter travel together in one anonymous object whose property names come
        /// from the parameter names; the reply is one page of entries wrapped in TablePagedDataUi.
        /// </summary>
        public async Task<TablePagedDataUi<SystemLogEntryUi>> GetSystemLogEntries(int serverId, EventViewerTablePagedFilter filter) =>
            await Post<TablePagedDataUi<SystemLogEntryUi>>("Settings/Servers/ServerEventViewer/GetSystemLogEntries",
                new
                {
                    serverId,
                    filter
                });
        
        public async Task<TablePagedDataUi<SystemLogEntryUi>> GetSystemLogEntries(int serverId, EventViewerTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<TablePagedDataUi<SystemLogEntryUi>>("Settings/Servers/ServerEventViewer/GetSystemLogEntries",
                new
                {
                    serverId,
                    filter
                }, cancellationToken, timeout);

        /// <summary>
        /// Here the server id alone is the body, not wrapped in an object as in the other calls of
        /// this class.
        /// </summary>
        public async Task<string[]> GetLogNames(int serverId) =>
            await Post<string[]>("Settings/Servers/ServerEventViewer/GetLogNames", serverId);
        
        public async Task<string[]> GetLogNames(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<string[]>("Settings/Servers/ServerEventViewer/GetLogNames", serverId, cancellationToken, timeout);

        public async Task ClearEventLog(int serverId, string logName) =>
            await Post("Settings/Servers/ServerEventViewer/ClearEventLog",
                new
                {
                    serverId,
                    logName
                });
        
        /// <summary>
        /// Uses the untyped Post, so nothing is read back; the token and timeout are passed through
        /// unchanged, null included.
        /// </summary>
        public async Task ClearEventLog(int serverId, string logName, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post("Settings/Servers/ServerEventViewer/ClearEventLog",
                new
                {
                    serverId,
                    logName
                }, cancellationToken, timeout);
    }
}
