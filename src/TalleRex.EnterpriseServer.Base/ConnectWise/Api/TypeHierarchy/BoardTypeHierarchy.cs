namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api.TypeHierarchy;

/// <summary>
/// ConnectWise API: board type hierarchy (a result of esBotService; no caller reads its members yet).
/// </summary>
public class BoardTypeHierarchy
{
}
