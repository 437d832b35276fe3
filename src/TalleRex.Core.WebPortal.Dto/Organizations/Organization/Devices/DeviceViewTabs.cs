namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// The tabs of a device's details page, in the order they are shown; the server lists those that the
/// package's documentation settings allow.
/// </summary>
public enum DeviceViewTabs
{
    General = 0,
    Notes,
    Photos,
    Passwords,
    Certificates,
    Documents,
    FileSharing,
    RemoteAccess
}
