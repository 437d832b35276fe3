namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// Written from its callers (the server's DevicesService): a device's free-space state over its selected disks.
/// </summary>
public enum DeviceSpaceStatusUi
{
    Unknown,
    Success,
    Warning,
    Error,
}
