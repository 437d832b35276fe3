namespace TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect;

/// <summary>
/// The ScreenConnect client name ("{organizationId}-{deviceName}") and group name ("{organizationId} - {settingName}")
/// of a device; both unset for an unknown device.
/// </summary>
public class ScClientGroupNameResult
{
    public string ClientName { get; set; }
    public string GroupName { get; set; }
}
