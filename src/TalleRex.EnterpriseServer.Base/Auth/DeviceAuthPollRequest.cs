namespace TalleRex.EnterpriseServer.Base.Auth;

/// <summary>
/// The agent's poll of a device sign-in session.
/// </summary>
public class DeviceAuthPollRequest
{
    public string? SessionId { get; set; }
}
