/*
 * Forwards every server-settings operation of the IServerController contract to the web portal
 * over HTTP, so client pages can depend on the interface and call the server without knowing it is
 * remote. Each interface method maps to one route under "Settings/Servers/Server/", named after
 * the action, and hands its arguments to the Post helper inherited from ProxyBase. Most actions
 * come in two overloads: a short one, and one that also forwards an optional cancellation token
 * and timeout. Methods hold no state between calls, so they can be called in any order; the HTTP
 * client factory and navigation manager are only passed on to the base class.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Server;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Shared;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Servers
{
    /// <summary>
    /// Implements IServerController by deriving from ProxyBase typed on the same interface, so any
    /// new controller action needs a matching pair of methods here with the route string spelled
    /// exactly as the server action.
    /// </summary>
    public class ServerProxy : ProxyBase<IServerController>, IServerController
    {
        /// <summary>
        /// The constructor only hands both services to ProxyBase, which owns them; this class adds
        /// no fields of its own.
        /// </summary>
        public ServerProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// A single scalar argument is posted as the request body itself, not wrapped in an object,
        /// so the server action must accept a bare int. The awaited result is returned as the typed
        /// array that Post produces.
        /// </summary>
        public async Task<GlobalDnsRecordUi[]> GetGlobalDnsRecordsByServerId(int serverId)
        {
            return await Post<GlobalDnsRecordUi[]>("Settings/Servers/Server/GetGlobalDnsRecordsByServerId", serverId);
        }

        /// <summary>
        /// Same route and body as the short overload; cancellation and timeout are nullable, so
        /// passing null leaves both choices to the base Post.
        /// </summary>
        public async Task<GlobalDnsRecordUi[]> GetGlobalDnsRecordsByServerId(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<GlobalDnsRecordUi[]>("Settings/Servers/Server/GetGlobalDnsRecordsByServerId", serverId, cancellationToken, timeout);
        }

        public async Task<GlobalDnsRecordUi[]> GetGlobalDnsRecordsByServiceId(int serviceId)
        {
            return await Post<GlobalDnsRecordUi[]>("Settings/Servers/Server/GetGlobalDnsRecordsByServiceId", serviceId);
        }

        /// <summary>
        /// Posts to the service route, not the server one, so the int here is read as a service id.
        /// </summary>
        public async Task<GlobalDnsRecordUi[]> GetGlobalDnsRecordsByServiceId(int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<GlobalDnsRecordUi[]>("Settings/Servers/Server/GetGlobalDnsRecordsByServiceId", serviceId, cancellationToken, timeout);
        }

        public async Task<GlobalDnsRecordUi[]> GetGlobalDnsRecordsByPackageId(int packageId)
        {
            return await Post<GlobalDnsRecordUi[]>("Settings/Servers/Server/GetGlobalDnsRecordsByPackageId", packageId);
        }

        public async Task<GlobalDnsRecordUi[]> GetGlobalDnsRecordsByPackageId(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<GlobalDnsRecordUi[]>("Settings/Servers/Server/GetGlobalDnsRecordsByPackageId", packageId, cancellationToken, timeout);
        }

        /// <summary>
        /// Two arguments travel together in an anonymous object whose property names come from the
        /// parameter names (packageId, resourceGroupUi). Renaming a parameter therefore renames the
        /// posted field and can break binding on the server.
        /// </summary>
        public async Task<GlobalDnsRecordUi[]> GetServiceDnsRecordsByPackageId(int packageId, ResourceGroupsUi resourceGroupUi)
        {
            return await Post<GlobalDnsRecordUi[]>("Settings/Servers/Server/GetServiceDnsRecordsByPackageId", new { packageId, resourceGroupUi });
        }

        public async Task<GlobalDnsRecordUi[]> GetServiceDnsRecordsByPackageId(int packageId, ResourceGroupsUi resourceGroupUi, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<GlobalDnsRecordUi[]>("Settings/Servers/Server/GetServiceDnsRecordsByPackageId", new { packageId, resourceGroupUi }, cancellationToken, timeout);
        }

        /// <summary>
        /// Uses the Post overload without a type argument, so no response body is read; the awaited
        /// task only shows that the call finished.
        /// </summary>
        public async Task DeleteDnsRecord(int recordId)
        {
            await Post("Settings/Servers/Server/DeleteDnsRecord", recordId);
        }

        public async Task DeleteDnsRecord(int recordId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/Servers/Server/DeleteDnsRecord", recordId, cancellationToken, timeout);
        }

        /// <summary>
        /// The optional serverId defaults to -1 and is always sent inside the body, so the server
        /// receives -1 whenever a caller leaves it out.
        /// </summary>
        public async Task<IPAddressInfoUi[]> GetIPAddresses(IPAddressPoolUi ipAddressPoolUi, int serverId = -1)
        {
            return await Post<IPAddressInfoUi[]>("Settings/Servers/Server/GetIPAddresses", new { ipAddressPoolUi, serverId });
        }

        /// <summary>
        /// Unlike the short overload, serverId has no default here, because optional parameters
        /// must follow the required ones and this overload is meant for callers that pass the token
        /// and timeout as well.
        /// </summary>
        public async Task<IPAddressInfoUi[]> GetIPAddresses(IPAddressPoolUi ipAddressPoolUi, int serverId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<IPAddressInfoUi[]>("Settings/Servers/Server/GetIPAddresses", new { ipAddressPoolUi, serverId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Posts the pool together with a package id under its own route, so the server can filter
        /// addresses by package rather than by server.
        /// </summary>
        public async Task<IPAddressInfoUi[]> GetIPAddressesByPackageId(IPAddressPoolUi ipAddressPoolUi, int packageId)
        {
            return await Post<IPAddressInfoUi[]>("Settings/Servers/Server/GetIPAddressesByPackageId", new { ipAddressPoolUi, packageId });
        }

        public async Task<IPAddressInfoUi[]> GetIPAddressesByPackageId(IPAddressPoolUi ipAddressPoolUi, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<IPAddressInfoUi[]>("Settings/Servers/Server/GetIPAddressesByPackageId", new { ipAddressPoolUi, packageId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Returns a single address object rather than an array, though it takes the same kind of
        /// server id as the list methods.
        /// </summary>
        public async Task<IPAddressInfoUi> GetIpAddress(int serverId)
        {
            return await Post<IPAddressInfoUi>("Settings/Servers/Server/GetIpAddress", serverId);
        }

        public async Task<IPAddressInfoUi> GetIpAddress(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<IPAddressInfoUi>("Settings/Servers/Server/GetIpAddress", serverId, cancellationToken, timeout);
        }

        /// <summary>
        /// changeServiceIdByPackageId defaults to false and is always included in the body next to
        /// the record, so omitting it sends an explicit false.
        /// </summary>
        public async Task AddDnsRecord(GlobalDnsRecordUi dnsRecordUi, bool changeServiceIdByPackageId = false)
        {
            await Post("Settings/Servers/Server/AddDnsRecord", new { dnsRecordUi, changeServiceIdByPackageId });
        }

        public async Task AddDnsRecord(GlobalDnsRecordUi dnsRecordUi, bool changeServiceIdByPackageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/Servers/Server/AddDnsRecord", new { dnsRecordUi, changeServiceIdByPackageId }, cancellationToken, timeout);
        }

        /// <summary>
        /// The whole record object is posted as the body, so the server receives every field the
        /// caller set on it.
        /// </summary>
        public async Task UpdateDnsRecord(GlobalDnsRecordUi dnsRecordUi)
        {
            await Post("Settings/Servers/Server/UpdateDnsRecord", dnsRecordUi);
        }

        public async Task UpdateDnsRecord(GlobalDnsRecordUi dnsRecordUi, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/Servers/Server/UpdateDnsRecord", dnsRecordUi, cancellationToken, timeout);
        }

        /// <summary>
        /// Returns plain strings instead of a DTO type; the server decides what the array holds for
        /// the given package.
        /// </summary>
        public async Task<string[]> GetHostingAllowedDomains(int packageId)
        {
            return await Post<string[]>("Settings/Servers/Server/GetHostingAllowedDomains", packageId);
        }

        public async Task<string[]> GetHostingAllowedDomains(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<string[]>("Settings/Servers/Server/GetHostingAllowedDomains", packageId, cancellationToken, timeout);
        }

        /// <summary>
        /// The entry DTO is posted unchanged, and nothing from the response is returned to the
        /// caller.
        /// </summary>
        public async Task AddServer(AddServerEntryUi server)
        {
            await Post("Settings/Servers/Server/AddServer", server);
        }

        public async Task AddServer(AddServerEntryUi server, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/Servers/Server/AddServer", server, cancellationToken, timeout);
        }

        /// <summary>
        /// The resource group value alone forms the body, in the same way as the single-int
        /// actions.
        /// </summary>
        public async Task<ServerShortInfoUi[]> GetServersByResourceGroup(ResourceGroupsUi resourceGroup)
        {
            return await Post<ServerShortInfoUi[]>("Settings/Servers/Server/GetServersByResourceGroup", resourceGroup);
        }

        public async Task<ServerShortInfoUi[]> GetServersByResourceGroup(ResourceGroupsUi resourceGroup, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ServerShortInfoUi[]>("Settings/Servers/Server/GetServersByResourceGroup", resourceGroup, cancellationToken, timeout);
        }

        /// <summary>
        /// This action takes no input, yet an empty anonymous object is still posted so that the
        /// call goes through the same Post signature as every other method.
        /// </summary>
        public async Task<ServerShortInfoUi[]> GetVirtualServersList()
        {
            return await Post<ServerShortInfoUi[]>("Settings/Servers/Server/GetVirtualServersList", new { });
        }

        public async Task<ServerShortInfoUi[]> GetVirtualServersList(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ServerShortInfoUi[]>("Settings/Servers/Server/GetVirtualServersList", new { }, cancellationToken, timeout);
        }

        /// <summary>
        /// Returns the full ServerInfoEntryUi, the same type that UpdateServer later posts back.
        /// </summary>
        public async Task<ServerInfoEntryUi> GetServerById(int serverId)
        {
            return await Post<ServerInfoEntryUi>("Settings/Servers/Server/GetServerById", serverId);
        }

        public async Task<ServerInfoEntryUi> GetServerById(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ServerInfoEntryUi>("Settings/Servers/Server/GetServerById", serverId, cancellationToken, timeout);
        }

        /// <summary>
        /// Server id and password are bundled into one anonymous object, so both are sent in the
        /// request body rather than in the route.
        /// </summary>
        public async Task UpdateServerConnectionPassword(int serverId, string password)
        {
            await Post("Settings/Servers/Server/UpdateServerConnectionPassword", new { serverId, password });
        }

        public async Task UpdateServerConnectionPassword(int serverId, string password, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/Servers/Server/UpdateServerConnectionPassword", new { serverId, password }, cancellationToken, timeout);
        }

        /// <summary>
        /// No result is returned, so the caller learns only whether the awaited Post finished or
        /// threw.
        /// </summary>
        public async Task CheckHealth(int serverId)
        {
            await Post("Settings/Servers/Server/CheckHealth", serverId);
        }

        public async Task CheckHealth(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/Servers/Server/CheckHealth", serverId, cancellationToken, timeout);
        }

        /// <summary>
        /// Same body shape as UpdateServerConnectionPassword; only the route differs, so a wrong
        /// route string here would update the other password.
        /// </summary>
        public async Task UpdateServerAdPassword(int serverId, string password)
        {
            await Post("Settings/Servers/Server/UpdateServerAdPassword", new { serverId, password });
        }

        public async Task UpdateServerAdPassword(int serverId, string password, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/Servers/Server/UpdateServerAdPassword", new { serverId, password }, cancellationToken, timeout);
        }

        /// <summary>
        /// Posts the full server info object, so a caller usually first loads it with
        /// GetServerById, changes fields, then sends it back here.
        /// </summary>
        public async Task UpdateServer(ServerInfoEntryUi serverInfo)
        {
            await Post("Settings/Servers/Server/UpdateServer", serverInfo);
        }

        public async Task UpdateServer(ServerInfoEntryUi serverInfo, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/Servers/Server/UpdateServer", serverInfo, cancellationToken, timeout);
        }

        /// <summary>
        /// Sends only the id, and no response body is read.
        /// </summary>
        public async Task DeleteServer(int serverId)
        {
            await Post("Settings/Servers/Server/DeleteServer", serverId);
        }

        public async Task DeleteServer(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/Servers/Server/DeleteServer", serverId, cancellationToken, timeout);
        }

        /// <summary>
        /// Returns one widget info object for the given package, read from the last route in this
        /// proxy.
        /// </summary>
        public async Task<DomainsWidgetInfoUi> GetDomainsWidgetInfo(int packageId)
        {
            return await Post<DomainsWidgetInfoUi>("Settings/Servers/Server/GetDomainsWidgetInfo", packageId);
        }

        public async Task<DomainsWidgetInfoUi> GetDomainsWidgetInfo(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<DomainsWidgetInfoUi>("Settings/Servers/Server/GetDomainsWidgetInfo", packageId, cancellationToken, timeout);
        }
    }
}
