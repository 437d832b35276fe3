namespace TalleRex.Core.WebPortal.Controllers.Settings.Servers
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Settings.Servers;

    /// <summary>
    /// Actions of the WebPortal server's ServerInfoController, called by the client through its proxy.
    /// </summary>
    public interface IServerInfoController
    {
        Task<string> GetServerName(int serverId);

        Task RebootServer(int serverId);

        Task ServerRestore(int serverId, string storeServerBackupPath);

        Task<List<ServerInfoForListEntryUi>> GetServersList();

        Task<ServerConnectionInfoEntryUi> GetServerConnectionInfo(int serverId);

        Task<bool> IsWindowPlatformServer(int serverId);
    }
}
