/*
 * Manages a device's sessions on a ScreenConnect server for API-key agents. GetClientGroupName
 * derives the device's session name and group from its organization and settings. GetInstaller
 * uses these to build an access-session MSI and ends sessions already bearing that name.
 * GetClientId then polls for the new session, keeps one and stores its id. EndSession ends a
 * session only when its name matches the device's. The ScreenConnect actions catch their own
 * exceptions and report through an ExternalLog returned as TextLog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Controllers.Api.Base;
using TalleRex.Core.WebDavPortal.Server.CustomAttributes;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect;
using TalleRex.Providers.Base.Common;

namespace TalleRex.WebDavPortal.Controllers.Api.v2;

public class ScreenConnectController : BaseApi2Controller
{
    private readonly ScreenConnectManager _screenConnect;
    private readonly IProxyProvider _proxyProvider;

    public ScreenConnectController(ScreenConnectManager screenConnect, IProxyProvider proxyProvider)
    {
        _screenConnect = screenConnect;
        _proxyProvider = proxyProvider;
    }

    [HttpPost]
    [JwtAuthorize(AgentRoles.ApiKey)]
    public async Task<ScInstallerResult> GetInstaller()
    {
        var result = new ScInstallerResult();
        // Log lines collect here and go back in TextLog, so every outcome, including exceptions,
        // arrives in a normal response.
        var log = new ExternalLog();
        try
        {
            var guid = DeviceGuid;
            var sc = await _screenConnect.GetScreenConnectInterface(guid);

            if (sc != null)
            {
                var clientGroupName = await GetClientGroupName();
                result.ClientName = clientGroupName.ClientName;
                result.GroupName = clientGroupName.GroupName;
                // With no client name no installer is built; Installer stays unset and the agent
                // gets only the log.
                if (!string.IsNullOrEmpty(clientGroupName.ClientName))
                {
                    var bytes = await Task.Run(() => sc.CreateAccessSessionMSI(clientGroupName.ClientName, new[] { clientGroupName.GroupName }));
                    result.Installer = bytes;
                }
                else
                {
                    log.Info("Client id is null or empty.");
                }

                try
                {
                    // Existing sessions with exactly this client name (ignoring case) are ended
                    // after the installer is built, leaving none under that name. The Where
                    // filters FindSessions' results down to those exact matches.
                    var sessions = sc.FindSessions(clientGroupName.ClientName).Where(x => x.Name.Equals(clientGroupName.ClientName, StringComparison.InvariantCultureIgnoreCase));
                    foreach (var session in sessions)
                    {
                        log.Info($"EndSession ({session.SessionID})");
                        try
                        {
                            session.EndSession();
                        }
                        catch (Exception ex)
                        {
                            log.Error($"EndSessionError ({session.SessionID}): {ex}");
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error($"EndSessionError: {ex}");
                }
            }
            else
            {
                log.Info("ScreenConnectInterface is null.");
            }
        }
        catch (Exception ex)
        {
            log.Error(ex.ToString());
        }

        result.TextLog = log.ToString();

        return result;
    }

    /// <summary>
    /// Chooses one session to keep from the candidates, ends every other one, and returns the kept
    /// session's id, or null after logging any error.
    /// </summary>
    private static string GetScClientIdResult(ExternalLog log, IEnumerable<SCHostSession> sessions)
    {
        try
        {
            foreach (var session in sessions)
            {
                log.Info($"SessionID: {session.SessionID}, SessionName: {session.Name}, HostConnected: {session.HostConnected}");
                // Event details are logged only when there are several candidates, since those
                // events decide which one is kept.
                if (sessions.Count() > 1)
                {
                    foreach (var evt in session.Details.Events)
                    {
                        log.Info($"SessionID: {session.SessionID}, EventType: {evt.EventType}, Time: {evt.Time}, Host: {evt.Host}, Data: {evt.Data}");
                    }
                }
            }

            // With several sessions, each is ranked by its latest Connected event time, newest
            // first, then with HostConnected true before false. Sessions lacking a Connected event
            // get a null time and sort last. Reverse lets later sessions win full ties. Example: A
            // last connected 10:00 and B at 10:05, so B is kept and A ended.
            var session1 = sessions.Count() == 1
                ? sessions.First()
                : sessions.Reverse().Select(x => new
                {
                    Session = x,
                    Time = x.Details.Events.Where(conn => conn.EventType == SCHostSessionEventType.Connected).OrderByDescending(a => a.Time).FirstOrDefault()?.Time,
                    x.HostConnected
                }).OrderByDescending(x => x.Time).ThenBy(x => x.HostConnected ? 0 : 1).FirstOrDefault()?.Session;
            // With no sessions, session1 is null, so this line throws; the catch below logs it and
            // the method returns null.
            log.Info("ResultSessionId: " + session1.SessionID);
            foreach (var session in sessions.Where(x => x != session1))
            {
                try
                {
                    log.Info("End SessionId: " + session.SessionID);
                    session.EndSession();
                }
                catch (Exception ex)
                {
                    log.Error("EndSession error: " + ex);
                }
            }

            return session1.SessionID;
        }
        catch (Exception ex)
        {
            log.Error("TryGetScClientResult error: " + ex);
        }

        return null;
    }

    [HttpPost]
    [JwtAuthorize(AgentRoles.ApiKey)]
    public async Task<ScClientIdResult> GetClientId([FromBody] string clientName)
    {
        var log = new ExternalLog();
        try
        {
            var guid = DeviceGuid;
            var sc = await _screenConnect.GetScreenConnectInterface(guid);
            IEnumerable<SCHostSession> sessions = null;
            // Polls up to 24 times, waiting 5 seconds after each miss, so the session has about
            // two minutes (24 × 5 s) to appear.
            for (var i = 0; i < 24; i++)
            {
                log.Info($"FindSessions - attempt {i}");
                // If sc is null this throws, and the outer catch returns a result holding only the
                // log.
                sessions = sc.FindSessions(clientName).Where(x => x.Name.Equals(clientName, StringComparison.InvariantCultureIgnoreCase));
                if (sessions.Any())
                {
                    break;
                }

                log.Warning("Can't find session by name " + clientName);
                await Task.Delay(5000);
            }

            // If the last attempt still finds nothing, the id is null, so nothing is stored and
            // ClientId comes back null.
            var clientIdResult = GetScClientIdResult(log, sessions);
            if (!string.IsNullOrEmpty(clientIdResult))
            {
                try
                {
                    // A failure to store the id is only logged; the agent still receives the id
                    // that was found.
                    await _proxyProvider.WindowsAgent.UpdateScreenConnectIdAsync(guid, clientIdResult);
                }
                catch (Exception ex)
                {
                    log.Error("UpdateScreenConnectId: " + ex);
                }
            }

            return new ScClientIdResult
            {
                TextLog = log.ToString(),
                ClientId = clientIdResult
            };
        }
        catch (Exception ex)
        {
            log.Error(ex.ToString());
        }

        return new ScClientIdResult
        {
            TextLog = log.ToString()
        };
    }

    [HttpPost]
    [JwtAuthorize(AgentRoles.ApiKey)]
    public async Task<ScClientGroupNameResult> GetClientGroupName()
    {
        var result = new ScClientGroupNameResult();
        // With a positive OrgItemId the device is first looked up within that organization,
        // falling back to the plain lookup when that returns null.
        var deviceCommon = OrgItemId > 0
            ? await _proxyProvider.WindowsAgent.GetDeviceLiteForOrgAsync(DeviceGuid, OrgItemId) ??
              await _proxyProvider.WindowsAgent.GetDeviceLiteAsync(DeviceGuid, false)
            : await _proxyProvider.WindowsAgent.GetDeviceLiteAsync(DeviceGuid, false);
        var deviceInfo = deviceCommon != null ? await _proxyProvider.WindowsAgent.GetDeviceByIdAsync(deviceCommon.Id, false) : null;
        // For an unknown device both names stay null, which makes GetInstaller skip the MSI.
        if (deviceInfo == null)
        {
            return result;
        }
        var org = await _proxyProvider.ExchangeServer.GetOrganizationAsync(deviceInfo.ItemID);
        var organizationId = org?.OrganizationId;
        var deviceName = await _proxyProvider.WindowsAgent.GetUniqueDeviceNameAsync(deviceInfo.ID);
        result.ClientName = ScreenConnectManager.GetClientName(organizationId, deviceName);
        // For organization id Org1 and setting name Default this gives "Org1 - Default"; with no
        // organization it starts with " - ".
        result.GroupName = organizationId + " - " + deviceInfo.SettingName;
        return result;
    }

    [HttpPost]
    [JwtAuthorize(AgentRoles.ApiKey)]
    public async Task<ScResult> EndSession([FromBody] string sessionId)
    {
        var result = new ScResult();

        var log = new ExternalLog();
        try
        {
            var sc = await _screenConnect.GetScreenConnectInterface(DeviceGuid);
            var hostSessionInfo = sc.GetHostSessionInfo(sessionId);
            if (hostSessionInfo.Exists())
            {
                var clientGroupName = await GetClientGroupName();
                // A session is ended only when its name equals this device's client name, ignoring
                // case, so an agent cannot end another device's session.
                if (!string.IsNullOrEmpty(clientGroupName.ClientName) &&
                    string.Equals(hostSessionInfo.Name, clientGroupName.ClientName, StringComparison.InvariantCultureIgnoreCase))
                {
                    hostSessionInfo.EndSession();

                    log.Info($"EndSession: session - {hostSessionInfo?.SessionID} {hostSessionInfo?.Name}");
                }
                else
                {
                    log.Warning($"EndSession: session {sessionId} does not belong to device {DeviceGuid}.");
                }
            }
        }
        catch (Exception ex)
        {
            log.Error(ex.ToString());
        }

        result.TextLog = log.ToString();

        return result;
    }
}
