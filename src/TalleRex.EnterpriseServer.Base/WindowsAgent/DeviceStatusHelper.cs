using System;
using Newtonsoft.Json;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Works out a device's status from what its agent last sent.
/// </summary>
public class DeviceStatusHelper
{
    /// <summary>
    /// How long after its last heartbeat a device still counts as online (the portal's device page uses the same 600
    /// seconds).
    /// </summary>
    private static readonly TimeSpan OnlineWindow = TimeSpan.FromSeconds(600);

    /// <summary>
    /// True while the last heartbeat (UTC) is at most 600 seconds old; a heartbeat at 12:00:00 keeps the device
    /// online through 12:10:00 inclusive.
    /// </summary>
    public static bool IsDeviceOnline(DateTime lastHeartbeat)
    {
        return lastHeartbeat.Add(OnlineWindow) >= DateTime.UtcNow;
    }

    /// <summary>
    /// What the device's agent last sent (its Info), once read by DeserializeDeviceInfo.
    /// </summary>
    private AgentInfo _agentInfo;

    /// <summary>
    /// Reads a device's Info as the agent's report (AgentInfo); empty Info reads as none. Info that is not such a
    /// report throws, so callers can tell usable info from unusable.
    /// </summary>
    public void DeserializeDeviceInfo(string jsonInfo)
    {
        _agentInfo = string.IsNullOrEmpty(jsonInfo) ? null : JsonConvert.DeserializeObject<AgentInfo>(jsonInfo);
    }
}
