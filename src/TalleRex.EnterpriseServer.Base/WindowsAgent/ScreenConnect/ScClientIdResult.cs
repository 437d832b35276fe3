namespace TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect;

/// <summary>
/// The ScreenConnect session id found for a device's client name; null when none was found.
/// </summary>
public class ScClientIdResult : ScResult
{
    public string ClientId { get; set; }
}
