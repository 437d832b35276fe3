namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>
/// ConnectWise API: connect wise api company (a result of esBotService; no caller reads its members yet).
/// </summary>
public class ConnectWiseApiCompany
{
}
