namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>
/// ConnectWise: connect wise ticket dashboard data (a result of esBotService; no caller reads its members yet).
/// </summary>
public class ConnectWiseTicketDashboardData
{
}
