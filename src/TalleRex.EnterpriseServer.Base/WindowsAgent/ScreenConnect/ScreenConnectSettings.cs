namespace TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect;

/// <summary>
/// Where and as whom the portal reaches a device's ScreenConnect server (from the device's agent settings).
/// </summary>
public class ScreenConnectSettings
{
    public string Url { get; set; }
    public string Login { get; set; }
    public string Password { get; set; }
}
