namespace TalleRex.EnterpriseServer.Base.Bot;

/// <summary>
/// Bot: ai flagged note (a result of esBotService; no caller reads its members yet).
/// </summary>
public class AIFlaggedNote
{
}
