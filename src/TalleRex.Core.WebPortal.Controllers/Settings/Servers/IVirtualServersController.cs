namespace TalleRex.Core.WebPortal.Controllers.Settings.Servers
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Settings.VirtualServers;

    /// <summary>
    /// Actions of the WebPortal server's VirtualServersController, called by the client through its proxy.
    /// </summary>
    public interface IVirtualServersController
    {
        Task<AddServicesEntryUi> GetAvailableVirtualServices(int serverId);

        Task AddVirtualServices(int serverId, int[] servicesIds);

        Task<VirtualServerInfoEntryUi?> GetVirtualServerInfo(int serverId);

        Task DeleteVirtualServices(int serverId, int[] servicesIds);

        Task DeleteVirtualServer(int serverId);

        Task UpdateVirtualServer(VirtualServerInfoEntryUi infoEntry);

        Task<int> AddVirtualServer(AddVirtualServerEntryUi infoVirtualServerEntry);

        Task<List<VirtualServerInfoEntryUi>> GetVirtualServers();
    }
}
