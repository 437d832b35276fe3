namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>
/// ConnectWise API: connect wise api board status info (a result of esBotService; no caller reads its members yet).
/// </summary>
public class ConnectWiseApiBoardStatusInfo
{
}
