namespace TalleRex.EnterpriseServer.Base.Bot.Policy;

/// <summary>
/// Bot policy: bot policy options (a result of esBotService; no caller reads its members yet).
/// </summary>
public class BotPolicyOptions
{
}
