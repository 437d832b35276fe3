namespace TalleRex.Core.WebPortal.Controllers.Settings.Servers
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Settings.Servers;

    /// <summary>
    /// Actions of the WebPortal server's RemoteDesktopSessionsController, called by the client through its proxy.
    /// </summary>
    public interface IRemoteDesktopSessionsController
    {
        Task ResetRemoteDesktopSession(int serverId, int sessionId);

        Task<RemoteDesktopSessionUi[]> GetRemoteDesktopSessions(int serverId);
    }
}
