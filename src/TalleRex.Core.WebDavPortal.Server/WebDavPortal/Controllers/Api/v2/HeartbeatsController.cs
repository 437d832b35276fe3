/*
 * Receives device-agent heartbeats and command acknowledgements from callers holding a user or
 * API-key role. Device and organization identity come from the base controller, not the request
 * body. The light heartbeat forwards only those ids. The full heartbeat wraps them in an
 * AgentAccount for DeviceManager. Command acknowledgement first checks the command against the
 * device's stored heartbeat flag set.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Controllers.Api.Base;
using TalleRex.Core.WebDavPortal.Server.CustomAttributes;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using Log = TalleRex.Base.Log;

namespace TalleRex.WebDavPortal.Controllers.Api.v2;

public class HeartbeatsController : BaseApi2Controller
{
    private readonly DeviceManager _deviceManager;
    private readonly IProxyProvider _proxyProvider;

    public HeartbeatsController(DeviceManager deviceManager, IProxyProvider proxyProvider)
    {
        _deviceManager = deviceManager;
        _proxyProvider = proxyProvider;
    }

    [HttpPost]
    [JwtAuthorize(AgentRoles.UserOrApiKey)]
    public async Task LightHeartbeat(Guid? userGuid)
    {
        await _deviceManager.LightHeartbeat(DeviceGuid, userGuid, OrgItemId);
    }

    [HttpPost]
    [JwtAuthorize(AgentRoles.UserOrApiKey)]
    public async Task<AgentResult> Heartbeat(HeartbeatModel model)
    {
        var agentAccount = new AgentAccount
        {
            Login = UserName,
            DeviceGuid = DeviceGuid,
            DeviceType = DeviceType,
            OrgItemId = OrgItemId
        };

        // Password and ApiKey are set to a fixed non-empty string so that the account reflects
        // which roles the caller holds; both are set when the caller has both roles.
        if (HasUserRole)
        {
            agentAccount.Password = "AnyValue";
        }
        if (HasServiceRole)
        {
            agentAccount.ApiKey = "AnyValue";
        }

        var result = await _deviceManager.Heartbeat(agentAccount,
            model.Guid,
            model.UserName,
            model.DeviceName,
            model.IsRemoteAd,
            model.Info,
            model.NeedAzureIoT,
            model.FirstHeartbeat);
        return result;
    }

    [HttpPost]
    [JwtAuthorize(AgentRoles.UserOrApiKey)]
    public async Task CommandExecuted(int commandId)
    {
        var command = await _proxyProvider.WindowsAgent.GetHeartbeatCommandFlagByGuidAsync(DeviceGuid);
        // The stored flags form a bitmask. With flags 6 (binary 110), commandId 2 passes because 6
        // & 2 == 2, while 3 fails because 6 & 3 == 2. A commandId of 0 always passes.
        if (((int)command & commandId) == commandId)
        {
            await _deviceManager.CommandExecuted(DeviceGuid, commandId);
        }
        else
        {
            Log.Log.WriteWarning($"Command {commandId} does not belong to device {DeviceGuid}. Skip it if you are using IoT, commands working on Azure then.");
        }
    }
}
