namespace TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect;

/// <summary>
/// The ScreenConnect client installer built for a device, with the client and group names it was built under.
/// </summary>
public class ScInstallerResult : ScResult
{
    public string ClientName { get; set; }
    public string GroupName { get; set; }
    public byte[] Installer { get; set; }
}
