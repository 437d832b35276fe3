using System;

namespace TalleRex.EnterpriseServer.Base.Auth;

/// <summary>
/// The agent's request for a new JWT for its device in exchange for its refresh token.
/// </summary>
public class RefreshAgentTokenRequest
{
    public string? RefreshToken { get; set; }
    public Guid DeviceGuid { get; set; }
}
