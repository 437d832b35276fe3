using System;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// What the agent posts on each heartbeat: the signed-in user and device, and (when it sends it) its full system
/// report.
/// </summary>
public class HeartbeatModel
{
    public Guid Guid { get; set; }
    public string? UserName { get; set; }
    public string? DeviceName { get; set; }
    public bool IsRemoteAd { get; set; }
    public AgentInfo? Info { get; set; }
    public bool NeedAzureIoT { get; set; }
    public bool FirstHeartbeat { get; set; }
}
