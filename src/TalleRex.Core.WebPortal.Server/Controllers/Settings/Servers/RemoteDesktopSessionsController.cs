/*
 * Exposes authenticated POST endpoints that list or close the Remote Desktop (terminal services)
 * sessions of one server, passing the ids straight to the inherited Servers proxy.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Servers
{
    /// <summary>
    /// The action name forms the last URL segment, for example
    /// api/Settings/Servers/RemoteDesktopSessions/GetRemoteDesktopSessions.
    /// </summary>
    [Route("api/Settings/Servers/[controller]/[action]")]
    [ApiController]
    [Authorize]
    public class RemoteDesktopSessionsController : ControllerBaseExt, IRemoteDesktopSessionsController
    {
        public RemoteDesktopSessionsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
            : base(proxies, authorizedUser)
        {
        }

        [HttpPost]
        public async Task ResetRemoteDesktopSession(int serverId, int sessionId)
        {
            // Nothing is returned to the caller, and proxy exceptions are not caught here, so they
            // propagate.
            await Proxies.Servers.CloseTerminalServicesSessionAsync(serverId, sessionId);
        }

        [HttpPost]
        public async Task<RemoteDesktopSessionUi[]> GetRemoteDesktopSessions(int serverId)
        {
            var sessions = await Proxies.Servers.GetTerminalServicesSessionsAsync(serverId);

            // Each proxy session is mapped one-to-one into the returned UI array.
            return WebMapper.ToArray(sessions, WebMapper.ToRemoteDesktopSessionUi);
        }
    }
}
