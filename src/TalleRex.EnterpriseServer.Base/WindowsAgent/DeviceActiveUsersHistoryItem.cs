namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device active users history item.
/// </summary>
public class DeviceActiveUsersHistoryItem
{
}
