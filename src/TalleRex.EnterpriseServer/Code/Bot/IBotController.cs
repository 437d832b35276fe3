namespace TalleRex.EnterpriseServer.Code.Bot;

/// <summary>
/// Runs the AI bot and its policies.
/// </summary>
public interface IBotController
{
}
