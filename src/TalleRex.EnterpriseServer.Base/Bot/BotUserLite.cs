namespace TalleRex.EnterpriseServer.Base.Bot;

/// <summary>
/// Bot: bot user lite (a result of esBotService; no caller reads its members yet).
/// </summary>
public class BotUserLite
{
}
