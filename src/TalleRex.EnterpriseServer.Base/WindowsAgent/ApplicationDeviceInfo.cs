namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: application device info.
/// </summary>
public class ApplicationDeviceInfo
{
    public LoadedUser[] LoadedUsers { get; set; }
    public string AppVersion { get; set; }
    public int DeviceId { get; set; }
    public DeviceConnectStatus DeviceConnectStatus { get; set; }
    public string OrganizationId { get; set; }
    public string DeviceName { get; set; }
    public string FriendlyName { get; set; }
    public string OperatingSystem { get; set; }
    public DateTime LastHeartbeat { get; set; }
    public Guid DeviceGuid { get; set; }
    public int OrgItemId { get; set; }
    public int PackageId { get; set; }
    public int UserId { get; set; }
    public string CurrentUser { get; set; }
}
