/*
 * Client-side implementation of the remote desktop sessions controller interface that turns each
 * call into an HTTP POST through the base class helpers, one route per operation under
 * Settings/Servers/RemoteDesktopSessions. Each operation comes as a pair of overloads that share
 * route and body, and the longer one also forwards an optional cancellation token and timeout.
 */
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using Microsoft.AspNetCore.Components;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Servers
{
    public class RemoteDesktopSessionsProxy :
        ProxyBase<IRemoteDesktopSessionsController>,
        IRemoteDesktopSessionsController
    {
        /// <summary>
        /// Holds no state of its own; both dependencies go straight to the base class.
        /// </summary>
        public RemoteDesktopSessionsProxy(
            IHttpClientFactory httpClientFactory,
            NavigationManager navigationManager
            ):
            base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// The anonymous object takes its property names from the parameters, so renaming serverId
        /// or sessionId changes the names handed to Post.
        /// </summary>
        public async Task ResetRemoteDesktopSession(int serverId, int sessionId) =>
            await Post("Settings/Servers/RemoteDesktopSessions/ResetRemoteDesktopSession",
                new
                {
                    serverId,
                    sessionId
                });
        
        public async Task ResetRemoteDesktopSession(int serverId, int sessionId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post("Settings/Servers/RemoteDesktopSessions/ResetRemoteDesktopSession",
                new
                {
                    serverId,
                    sessionId
                }, cancellationToken, timeout);

        /// <summary>
        /// The server id alone is the body, passed bare rather than wrapped in an object as in
        /// ResetRemoteDesktopSession.
        /// </summary>
        public async Task<RemoteDesktopSessionUi[]> GetRemoteDesktopSessions(int serverId) =>
            await Post<RemoteDesktopSessionUi[]>("Settings/Servers/RemoteDesktopSessions/GetRemoteDesktopSessions", serverId);
        
        public async Task<RemoteDesktopSessionUi[]> GetRemoteDesktopSessions(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<RemoteDesktopSessionUi[]>("Settings/Servers/RemoteDesktopSessions/GetRemoteDesktopSessions", serverId, cancellationToken, timeout);
    }
}
