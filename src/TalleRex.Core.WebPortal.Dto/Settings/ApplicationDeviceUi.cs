/*
 * Describes one device that runs an application. It brings together the device's connection
 * status, its identity ids, the software it reports, its last heartbeat and the users seen on it.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;

namespace TalleRex.Core.WebPortal.Dto.Settings;

public class ApplicationDeviceUi
{
    public int DeviceId { get; set; }
    public DeviceConnectStatusUi DeviceConnectStatus { get; set; }
    public string OrganizationId { get; set; }
    public string DeviceName { get; set; }
    public string FriendlyName { get; set; }
    public string OperatingSystem { get; set; }
    public string AppVersion { get; set; }
    /// <summary>
    /// A non-nullable DateTime, so a heartbeat that was never set reads as DateTime.MinValue rather
    /// than null.
    /// </summary>
    public DateTime LastHeartbeat { get; set; }
    public Guid DeviceGuid { get; set; }
    public int OrgItemId { get; set; }
    public int PackageId { get; set; }
    public int UserId { get; set; }
    public string CurrentUser { get; set; }
    /// <summary>
    /// Has no default, so it stays null until assigned; CurrentUser is a separate plain string.
    /// </summary>
    public LoadedUserUi[] LoadedUsers { get; set; }
}
