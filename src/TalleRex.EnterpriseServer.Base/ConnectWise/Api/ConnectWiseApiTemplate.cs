namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>
/// ConnectWise API: connect wise api template (a result of esBotService; no caller reads its members yet).
/// </summary>
public class ConnectWiseApiTemplate
{
}
