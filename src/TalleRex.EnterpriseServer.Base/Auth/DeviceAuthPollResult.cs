using TalleRex.EnterpriseServer.Base.Security;

namespace TalleRex.EnterpriseServer.Base.Auth;

/// <summary>
/// State of a device sign-in session ("pending", "complete", "failed" or "expired"), with the user and token once
/// complete or the error once failed.
/// </summary>
public class DeviceAuthPollResult
{
    public string? Status { get; set; }
    public string? Username { get; set; }
    public JwtCynedexToken? Token { get; set; }
    public string? Error { get; set; }
}
