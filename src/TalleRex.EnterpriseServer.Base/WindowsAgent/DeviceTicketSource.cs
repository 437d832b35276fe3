namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device ticket source.
/// </summary>
public enum DeviceTicketSource
{
}
