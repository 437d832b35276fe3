namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device ticket source. The diagnoses' tickets are ConnectWise service tickets (their status is read
/// there on refresh and by the ticket status task), the one source that the panel keeps.
/// </summary>
public enum DeviceTicketSource
{
    ConnectWise,
}
