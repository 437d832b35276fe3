namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// One sign-in session of a device's local user; LogoutDate is null while the session is open.
/// </summary>
public class DeviceActiveUsersHistoryItemUi
{
    public DateTime LoginDate { get; set; }
    public DateTime? LogoutDate { get; set; }
}
