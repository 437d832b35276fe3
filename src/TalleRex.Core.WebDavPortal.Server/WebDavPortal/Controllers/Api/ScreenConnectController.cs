/*
 * Exposes POST endpoints that let an authenticated agent get a remote-access installer for its
 * device, look up its session ID and end its sessions. Each action first checks service-level
 * access, then resolves the device's host interface through the shared manager. GetInstaller
 * reuses GetClientGroupName to build the client and group names, ends existing sessions under that
 * client name, and only then creates the installer. Missing interfaces and caught errors are
 * reported as text in the result's TextLog, except in GetClientId, which returns null when no
 * interface is found.
 */
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Controllers.Api.Base;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect;
using TalleRex.Providers.Base.Common;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.WebDavPortal.Controllers.Api
{
    public class ScreenConnectController : BaseApiController
    {
        private readonly ScreenConnectManager _screenConnect;

        public ScreenConnectController(IProxyProvider proxyProvider, ApiAuthManager authenticationService, ScreenConnectManager screenConnect)
            : base(proxyProvider, authenticationService)
        {
            _screenConnect = screenConnect;
        }

        [HttpPost]
        public async Task<ScInstallerResult> GetInstaller(AgentAccount model)
        {
            await AuthenticationService.CheckAccessAllowServiceLevel(model);

            var result = new ScInstallerResult();

            var log = new ExternalLog();

            try
            {
                SCHostInterface sc = await _screenConnect.GetScreenConnectInterface(model.DeviceGuid);

                if (sc is not null)
                {
                    // Calling the action directly repeats the access check and returns empty names
                    // when the device cannot be found.
                    var clientGroupName = await GetClientGroupName(model);

                    // Runs before installer creation, even when the client name is empty.
                    ScreenConnectManager.EndSession(log, clientGroupName.ClientName, sc);

                    result.ClientName = clientGroupName.ClientName;
                    result.GroupName = clientGroupName.GroupName;

                    // An empty client name means GetClientGroupName found no device, so no
                    // installer is built, though the names are still returned.
                    if (!string.IsNullOrEmpty(clientGroupName.ClientName))
                    {
                        result.Installer = await Task.Run(() => sc.CreateAccessSessionMSI(clientGroupName.ClientName, [clientGroupName.GroupName]));
                    }
                    else
                    {
                        log.Info(@"Client id is null or empty.");
                    }
                }
                else
                {
                    log.Info(@"ScreenConnectInterface is null.");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged, not rethrown, so the caller always receives a result
                // carrying the log.
                log.Error(ex.ToString());
            }

            result.TextLog = log.ToString();

            return result;
        }

        [HttpPost]
        public async Task<ScClientIdResult> GetClientId(AgentAccount model)
        {
            await AuthenticationService.CheckAccessAllowServiceLevel(model);

            var result = new ScClientIdResult();

            var sc = await _screenConnect.GetScreenConnectInterface(model.DeviceGuid);

            if (sc is null)
            {
                return null;
            }

            var sessions = ScreenConnectManager.GetScreenConnectSessions(sc);

            // Sessions are grouped by client name; only the first session's ID is returned, and
            // ClientId keeps its default when the name is absent.
            if (sessions.ContainsKey(model.Arg))
            {
                result.ClientId = sessions[model.Arg].First().SessionID;
            }

            return result;
        }

        [HttpPost]
        public async Task<ScClientGroupNameResult> GetClientGroupName(AgentAccount model)
        {
            await AuthenticationService.CheckAccessAllowServiceLevel(model);

            var result = new ScClientGroupNameResult();

            var device = await ProxyProvider.WindowsAgent.GetDeviceLiteAsync(model.DeviceGuid, false);

            // Both lookups must succeed; a missing lite device skips the second call and yields
            // empty names.
            var deviceItem = device is null ? null : await ProxyProvider.WindowsAgent.GetDeviceByIdAsync(device.Id, false);

            if (deviceItem is null)
            {
                return result;
            }

            var organization = await ProxyProvider.ExchangeServer.GetOrganizationAsync(deviceItem.ItemID);

            var organizationId = organization?.OrganizationId;

            var uniqueDeviceName = await ProxyProvider.WindowsAgent.GetUniqueDeviceNameAsync(deviceItem.ID);

            result.ClientName = ScreenConnectManager.GetClientName(organizationId, uniqueDeviceName);
            // For organization "acme" and setting "Default" this gives "acme - Default"; with no
            // organization it becomes " - Default".
            result.GroupName = $"{organizationId} - {deviceItem.SettingName}";

            return result;
        }


        [HttpPost]
        public async Task<ScResult> EndSession(AgentAccount model)
        {
            await AuthenticationService.CheckAccessAllowServiceLevel(model);

            var result = new ScResult();

            var log = new ExternalLog();

            var sc = await _screenConnect.GetScreenConnectInterface(model.DeviceGuid);

            if (sc is null)
            {
                log.Info(@"ScreenConnectInterface is null.");
            }
            else if (Guid.TryParse(model.Arg, out _))
            {
                var session = sc.GetHostSessionInfo(model.Arg);

                // Nothing is logged when the session does not exist.
                if (session.Exists())
                {
                    session.EndSession();

                    log.Info("EndSession: session - " + session?.SessionID + " " + session?.Name);
                }
            }
            else
            {
                var sessions = ScreenConnectManager.GetScreenConnectSessions(sc);

                if (sessions.ContainsKey(model.Arg))
                {
                    foreach (var session in sessions[model.Arg])
                    {
                        session.EndSession();

                        log.Info("EndSession: session - " + session?.SessionID + " " + session?.Name);
                    }
                }
            }

            result.TextLog = log.ToString();

            return result;
        }

    }
}
