namespace TalleRex.Core.WebPortal.Controllers.Settings.Servers
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Packages;
    using TalleRex.Core.WebPortal.Dto.Server;
    using TalleRex.Core.WebPortal.Dto.Settings.Servers;
    using TalleRex.Core.WebPortal.Dto.Shared;

    /// <summary>
    /// Actions of the WebPortal server's ServerController, called by the client through its proxy.
    /// </summary>
    public interface IServerController
    {
        Task<GlobalDnsRecordUi[]> GetGlobalDnsRecordsByServerId(int serverId);

        Task<GlobalDnsRecordUi[]> GetGlobalDnsRecordsByServiceId(int serviceId);

        Task<GlobalDnsRecordUi[]> GetGlobalDnsRecordsByPackageId(int packageId);

        Task<GlobalDnsRecordUi[]> GetServiceDnsRecordsByPackageId(int packageId, ResourceGroupsUi resourceGroupUi);

        Task DeleteDnsRecord(int recordId);

        Task<IPAddressInfoUi[]> GetIPAddresses(IPAddressPoolUi ipAddressPoolUi, int serverId = -1);

        Task<IPAddressInfoUi[]> GetIPAddressesByPackageId(IPAddressPoolUi ipAddressPoolUi, int packageId);

        Task<IPAddressInfoUi> GetIpAddress(int serverId);

        Task AddDnsRecord(GlobalDnsRecordUi dnsRecordUi, bool changeServiceIdByPackageId = false);

        Task UpdateDnsRecord(GlobalDnsRecordUi dnsRecordUi);

        Task<string[]> GetHostingAllowedDomains(int packageId);

        Task AddServer(AddServerEntryUi server);

        Task<ServerShortInfoUi[]> GetServersByResourceGroup(ResourceGroupsUi resourceGroup);

        Task<ServerShortInfoUi[]> GetVirtualServersList();

        Task<ServerInfoEntryUi> GetServerById(int serverId);

        Task UpdateServerConnectionPassword(int serverId, string password);

        Task CheckHealth(int serverId);

        Task UpdateServerAdPassword(int serverId, string password);

        Task UpdateServer(ServerInfoEntryUi serverInfo);

        Task DeleteServer(int serverId);

        Task<DomainsWidgetInfoUi> GetDomainsWidgetInfo(int packageId);
    }
}
