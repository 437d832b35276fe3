namespace TalleRex.Core.WebPortal.Controllers.Settings.Servers
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Settings.Servers;

    /// <summary>
    /// Actions of the WebPortal server's SystemServicesController, called by the client through its proxy.
    /// </summary>
    public interface ISystemServicesController
    {
        Task<TablePagedDataUi<SystemServicesEntryUi>> GetSystemServices(int serverId);

        Task ChangeSystemServiceStatus(int serverId, string id, SystemServiceStatusEntryUi status);
    }
}
