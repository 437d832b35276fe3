namespace TalleRex.EnterpriseServer.Base.Bot;

/// <summary>
/// Bot: user logs (a result of esBotService; no caller reads its members yet).
/// </summary>
public class UserLogs
{
}
