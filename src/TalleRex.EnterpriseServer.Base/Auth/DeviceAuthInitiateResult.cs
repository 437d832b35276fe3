namespace TalleRex.EnterpriseServer.Base.Auth;

/// <summary>
/// A started device sign-in: the session the agent polls and the portal login URL it opens in the browser.
/// </summary>
public class DeviceAuthInitiateResult
{
    public string? SessionId { get; set; }
    public string? LoginUrl { get; set; }
}
