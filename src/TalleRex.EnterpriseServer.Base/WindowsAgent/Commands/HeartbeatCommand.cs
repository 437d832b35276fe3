using System;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Commands;

/// <summary>
/// A heartbeat of the first agent API, which carries the agent's credentials in the body (the second API takes them
/// from its token): the login and password (or a userless registration's), or the device guid and its API key.
/// </summary>
public class HeartbeatCommand : HeartbeatModel
{
    public string? Login { get; set; }
    public string? Password { get; set; }
    public Guid DeviceGuid { get; set; }
    public string? ApiKey { get; set; }

    /// <summary>Null when the agent does not send it (a Windows device).</summary>
    public DeviceType? DeviceType { get; set; }
}
