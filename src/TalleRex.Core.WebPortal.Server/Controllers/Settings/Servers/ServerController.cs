/*
 * Exposes authorized POST endpoints under api/Settings/Servers/Server/{action}, where ASP.NET
 * fills the controller token from the class name without its Controller suffix; they pass server,
 * DNS record, IP address and domain requests to the Servers and Packages proxies held by the base
 * class. Incoming UI DTOs are converted to proxy types by mapper extension methods, and proxy
 * results are converted back to UI DTOs before returning. Most write operations get an integer
 * result code, which ApiExceptionHelper turns into a thrown ApiException, so a failed backend call
 * reaches the client as an error. Several actions first resolve a package to the id of its "Web"
 * service and then query by that service or by the server hosting it.
 */
using System.Linq;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Servers;

[Route("api/Settings/Servers/[controller]/[action]")]
[ApiController]
[Authorize]
public class ServerController : ControllerBaseExt, IServerController
{
    public ServerController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
    { }

    [HttpPost]
    public async Task<TalleRex.Core.WebPortal.Dto.Server.GlobalDnsRecordUi[]> GetGlobalDnsRecordsByServerId(int serverId)
    {
        var records = await Proxies.Servers.GetDnsRecordsByServerAsync(serverId);
        return records.ToArray(WebMapper.ToGlobalDnsRecordUi);
    }

    [HttpPost]
    public async Task<TalleRex.Core.WebPortal.Dto.Server.GlobalDnsRecordUi[]> GetGlobalDnsRecordsByServiceId(int serviceId)
    {
        var records = await Proxies.Servers.GetDnsRecordsByServiceAsync(serviceId);
        return records.ToArray(WebMapper.ToGlobalDnsRecordUi);
    }

    [HttpPost]
    public async Task<TalleRex.Core.WebPortal.Dto.Server.GlobalDnsRecordUi[]> GetGlobalDnsRecordsByPackageId(int packageId)
    {
        var records = await Proxies.Servers.GetDnsRecordsByPackageAsync(packageId);
        return records.ToArray(WebMapper.ToGlobalDnsRecordUi);
    }

    /// <summary>
    /// Turns the resource group enum into its string name, finds the package's service for that
    /// group, and returns the DNS records of that service.
    /// </summary>
    public async Task<TalleRex.Core.WebPortal.Dto.Server.GlobalDnsRecordUi[]> GetServiceDnsRecordsByPackageId(int packageId,
		TalleRex.Core.WebPortal.Dto.Packages.ResourceGroupsUi resourceGroupUi)
    {
        var serviceName = resourceGroupUi.ToStringValue();
        var serviceId = await Proxies.Packages.GetPackageServiceIdAsync(packageId, serviceName);
        var records = await Proxies.Servers.GetDnsRecordsByServiceAsync(serviceId);
        return records.ToArray(WebMapper.ToGlobalDnsRecordUi);
    }

    [HttpPost]
    public async Task DeleteDnsRecord(int recordId)
    {
        var result = await Proxies.Servers.DeleteDnsRecordAsync(recordId);
        // The proxy reports failure through the returned code and does not throw, so the code has
        // to be checked here or a failed delete would look like success to the caller.
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task<TalleRex.Core.WebPortal.Dto.Shared.IPAddressInfoUi[]> GetIPAddresses(TalleRex.Core.WebPortal.Dto.Shared.IPAddressPoolUi ipAddressPoolUi, int serverId = -1)
    {
        // The pool and serverId, which defaults to -1 when the client omits it, are passed to the
        // proxy as they are.
        var addresses = await Proxies.Servers.GetIPAddressesAsync(ipAddressPoolUi, serverId);

        return addresses.ToArray(WebMapper.ToIPAddressInfoUi);
    }

    [HttpPost]
    public async Task<TalleRex.Core.WebPortal.Dto.Shared.IPAddressInfoUi> GetIpAddress(int serverId)
    {
        var address = await Proxies.Servers.GetIPAddressAsync(serverId);

        return address.ToIPAddressInfoUi();
    }

    [HttpPost]
    public async Task<TalleRex.Core.WebPortal.Dto.Shared.IPAddressInfoUi[]> GetIPAddressesByPackageId(
	    TalleRex.Core.WebPortal.Dto.Shared.IPAddressPoolUi ipAddressPoolUi,
        int packageId)
    {
        // The package's Web service leads to the server that hosts it, and that server's id
        // becomes the address filter. The two awaits must run in this order because the second
        // needs the first's result.
        var serviceId = await Proxies.Packages.GetPackageServiceIdAsync(packageId, "Web");
        var service = await Proxies.Servers.GetServiceInfoAsync(serviceId);

        var addresses = await Proxies.Servers.GetIPAddressesAsync(ipAddressPoolUi, service.ServerId);

        return addresses.ToArray(WebMapper.ToIPAddressInfoUi);
    }

    [HttpPost]
    public async Task AddDnsRecord(TalleRex.Core.WebPortal.Dto.Server.GlobalDnsRecordUi dnsRecordUi, bool changeServiceIdByPackageId = false)
    {
        // When the flag is set, the record is moved from the package to the package's Web service,
        // and PackageId is cleared to 0. This must happen before the conversion below so the
        // mapped record has the new ids.
        if (changeServiceIdByPackageId)
        {
            var serviceId = await Proxies.Packages.GetPackageServiceIdAsync(dnsRecordUi.PackageId, "Web");
            dnsRecordUi.ServiceId = serviceId;
            dnsRecordUi.PackageId = 0;
        }

        var record = dnsRecordUi.ToGlobalDnsRecord();
        int result = await Proxies.Servers.AddDnsRecordAsync(record);

        ApiExceptionHelper.ThrowApiExceptionIfError(result);
    }

    [HttpPost]
    public async Task UpdateDnsRecord(TalleRex.Core.WebPortal.Dto.Server.GlobalDnsRecordUi dnsRecordUi)
    {
        var record = dnsRecordUi.ToGlobalDnsRecord();
        int result = await Proxies.Servers.UpdateDnsRecordAsync(record);

        ApiExceptionHelper.ThrowApiExceptionIfError(result);
    }

    [HttpPost]
    public async Task<string[]> GetHostingAllowedDomains(int packageId)
    {
        var domains = await Proxies.Servers.GetDomainsForHyperVAsync(packageId);

        // The clients receive only the domain names, not the full domain objects.
        return domains.Select(x => x.DomainName).ToArray();
    }

    [HttpPost]
    public async Task AddServer(TalleRex.Core.WebPortal.Dto.Settings.Servers.AddServerEntryUi server)
    {
        try
        {
            var s = server.ToServerInfo();
            int result = await Proxies.Servers.AddServerAsync(s, server.AutoDiscovery);
            ApiExceptionHelper.ThrowApiExceptionIfError(result);
        }
        catch (Exception ex)
        {
            // Only failures whose message contains "Invalid URI" are replaced with a localized
            // message. Any other exception, including an ApiException thrown for an error code
            // above, is rethrown with "throw;" so its original stack trace is kept.
            if (ex.Message.Contains("Invalid URI", StringComparison.InvariantCulture))
            {
                throw new ApiException(LocalizationHelper.Localize<ServerController>(this, "InvalidUriMessage"));
            }
            throw;
        }
    }

    [HttpPost]
    public async Task<TalleRex.Core.WebPortal.Dto.Packages.ServerShortInfoUi[]> GetServersByResourceGroup(
	    TalleRex.Core.WebPortal.Dto.Packages.ResourceGroupsUi resourceGroup)
    {
        var servers = await Proxies.Servers.GetAllServersAsync();
        var resourceGroups = await Proxies.Servers.GetResourceGroupsAsync();

        // First throws InvalidOperationException if no resource group has the requested name, so
        // an unknown group fails the request instead of returning an empty list.
        var webGroup = resourceGroups.First(x => x.GroupName == resourceGroup.ToStringValue());

        var providers = await Proxies.Servers.GetProvidersByGroupIdAsync(webGroup.GroupId);

        // Collects the proxy-level servers that match, and they are mapped to UI DTOs only once at
        // the end.
        List<TalleRex.EnterpriseServer.Base.Servers.ServerInfo> serversResult = new List<TalleRex.EnterpriseServer.Base.Servers.ServerInfo>();

        foreach (var server in servers)
        {
            // Makes one proxy call per server, so the number of calls grows with the number of
            // servers.
            var services = await Proxies.Servers.GetServicesByServerIdAsync(server.ServerId);
            // A server is kept if any of its services uses any provider of the group. For example,
            // services with providers 3 and 7 checked against a group whose providers are {7}
            // include the server, while a server with no services is left out.
            if (services.ToList().Exists(x => providers.ToList().Exists(p => p.ProviderId == x.ProviderId)))
            {
                serversResult.Add(server);
            }
        }

        return serversResult.ToArray(WebMapper.ToServerShortInfoUi);
    }

	[HttpPost]
	public async Task<TalleRex.Core.WebPortal.Dto.Packages.ServerShortInfoUi[]> GetVirtualServersList()
	{
		var servers = await Proxies.Servers.GetVirtualServersListAsync();

		return servers.ToArray(WebMapper.ToServerShortInfoUi);
	}

    [HttpPost]
    public async Task<TalleRex.Core.WebPortal.Dto.Settings.Servers.ServerInfoEntryUi> GetServerById(int serverId)
    {
        var server = await Proxies.Servers.GetServerByIdAsync(serverId);

        return server.ToServerInfoEntryUi();
    }

    [HttpPost]
    public async Task UpdateServerConnectionPassword(int serverId, string password)
    {
        var result = await Proxies.Servers.UpdateServerConnectionPasswordAsync(serverId, password);
        ApiExceptionHelper.ThrowApiExceptionIfError(result);
    }

    [HttpPost]
    public async Task CheckHealth(int serverId)
    {
        await Proxies.Servers.CheckHealthAsync(serverId);
    }

    [HttpPost]
    public async Task UpdateServerAdPassword(int serverId, string password)
    {
        var result = await Proxies.Servers.UpdateServerADPasswordAsync(serverId, password);
        ApiExceptionHelper.ThrowApiExceptionIfError(result);
    }

    [HttpPost]
    public async Task UpdateServer(TalleRex.Core.WebPortal.Dto.Settings.Servers.ServerInfoEntryUi serverInfo)
    {
        // The edited UI entry is converted back to the proxy's server type before the update, and
        // a nonzero error code is turned into an exception.
        var site = serverInfo.ToServerInfo();
        int result = await Proxies.Servers.UpdateServerAsync(site);
        ApiExceptionHelper.ThrowApiExceptionIfError(result);
    }

    [HttpPost]
    public async Task DeleteServer(int serverId)
    {
        int result = await Proxies.Servers.DeleteServerAsync(serverId);
        ApiExceptionHelper.ThrowApiExceptionIfError(result);
    }

    [HttpPost]
    public async Task<TalleRex.Core.WebPortal.Dto.Server.DomainsWidgetInfoUi> GetDomainsWidgetInfo(int packageId)
    {
        var info = await Proxies.Servers.GetDomainsWidgetInfoAsync(packageId);
        return info.ToDomainsWidgetInfoUi();
    }
}
