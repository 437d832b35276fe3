namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: one sign-in of a user on a device (LogoutDate is null while the session is open or not known).
/// </summary>
public class DeviceActiveUsersHistoryItem
{
    public DateTime LoginDate { get; set; }
    public DateTime? LogoutDate { get; set; }
}
