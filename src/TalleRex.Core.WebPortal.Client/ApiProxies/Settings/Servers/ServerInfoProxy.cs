/*
 * Client-side implementation of the server info controller interface, covering a server's name,
 * connection info and platform check, the server list, reboot and restore from a backup path. Each
 * call becomes a POST to Settings/Servers/ServerInfo/ plus the method name through the base class,
 * with a plain overload and one that adds an optional cancellation token and timeout.
 * GetServerName is the one call here that goes through PostNullable instead of Post.
 */
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Servers
{
    public class ServerInfoProxy :
        ProxyBase<IServerInfoController>,
        IServerInfoController
    {
        public ServerInfoProxy(
            IHttpClientFactory httpClientFactory,
            NavigationManager navigationManager
            ):
            base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// Unlike the other typed calls in this class, the name is fetched through PostNullable
        /// rather than Post&lt;string&gt;; both overloads use the same helper and should stay
        /// matched.
        /// </summary>
        public async Task<string> GetServerName(int serverId) =>
            await PostNullable<string>("Settings/Servers/ServerInfo/GetServerName", serverId);
        
        public async Task<string> GetServerName(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await PostNullable<string>("Settings/Servers/ServerInfo/GetServerName", serverId, cancellationToken, timeout);

        /// <summary>
        /// Untyped Post with the bare server id as body; no value is read back.
        /// </summary>
        public async Task RebootServer(int serverId) =>
            await Post("Settings/Servers/ServerInfo/RebootServer", serverId);
        
        public async Task RebootServer(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post("Settings/Servers/ServerInfo/RebootServer", serverId, cancellationToken, timeout);

        /// <summary>
        /// The backup path is sent as given alongside the server id in one anonymous object; its
        /// property names follow the parameter names.
        /// </summary>
        public async Task ServerRestore(int serverId, string storeServerBackupPath) =>
            await Post("Settings/Servers/ServerInfo/ServerRestore",
                new
                {
                    serverId,
                    storeServerBackupPath
                });
        
        public async Task ServerRestore(int serverId, string storeServerBackupPath, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post("Settings/Servers/ServerInfo/ServerRestore",
                new
                {
                    serverId,
                    storeServerBackupPath
                }, cancellationToken, timeout);

        /// <summary>
        /// The call takes no input, so an empty anonymous object is posted as the body.
        /// </summary>
        public async Task<List<ServerInfoForListEntryUi>> GetServersList() =>
            await Post<List<ServerInfoForListEntryUi>>("Settings/Servers/ServerInfo/GetServersList", new { });
        
        public async Task<List<ServerInfoForListEntryUi>> GetServersList(CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<List<ServerInfoForListEntryUi>>("Settings/Servers/ServerInfo/GetServersList", new { }, cancellationToken, timeout);

        /// <summary>
        /// The bare server id is posted and the reply is read as a single
        /// ServerConnectionInfoEntryUi.
        /// </summary>
        public async Task<ServerConnectionInfoEntryUi> GetServerConnectionInfo(int serverId) =>
            await Post<ServerConnectionInfoEntryUi>("Settings/Servers/ServerInfo/GetServerConnectionInfo", serverId);
        
        public async Task<ServerConnectionInfoEntryUi> GetServerConnectionInfo(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<ServerConnectionInfoEntryUi>("Settings/Servers/ServerInfo/GetServerConnectionInfo", serverId, cancellationToken, timeout);

        /// <summary>
        /// The bool comes straight back from Post&lt;bool&gt; with no extra handling here.
        /// </summary>
        public async Task<bool> IsWindowPlatformServer(int serverId) =>
            await Post<bool>("Settings/Servers/ServerInfo/IsWindowPlatformServer", serverId);
        
        public async Task<bool> IsWindowPlatformServer(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<bool>("Settings/Servers/ServerInfo/IsWindowPlatformServer", serverId, cancellationToken, timeout);
    }
}
