using System;
using TalleRex.EnterpriseServer.Base.Security;

namespace TalleRex.EnterpriseServer.Base.Auth;

/// <summary>
/// A pending device sign-in: the device that asked, the user it hinted at, and its state
/// ("pending", "success" with the user and token, or "failed" with the error).
/// </summary>
public class DeviceAuthSession
{
    public Guid DeviceGuid { get; set; }
    public string? LoginHint { get; set; }
    public string? Status { get; set; }
    public string? Username { get; set; }
    public JwtCynedexToken? Token { get; set; }
    public string? Error { get; set; }
}
