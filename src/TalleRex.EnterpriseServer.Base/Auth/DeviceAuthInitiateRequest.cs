using System;

namespace TalleRex.EnterpriseServer.Base.Auth;

/// <summary>
/// The agent's request to start a browser sign-in for its device, with the user it suggests (if any).
/// </summary>
public class DeviceAuthInitiateRequest
{
    public Guid DeviceGuid { get; set; }
    public string? LoginHint { get; set; }
}
