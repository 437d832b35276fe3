namespace TalleRex.EnterpriseServer.Base.Bot;

/// <summary>
/// Bot: bot user by email lite (a result of esBotService; no caller reads its members yet).
/// </summary>
public class BotUserByEmailLite
{
}
