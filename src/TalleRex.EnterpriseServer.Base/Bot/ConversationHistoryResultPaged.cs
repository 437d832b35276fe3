namespace TalleRex.EnterpriseServer.Base.Bot;

/// <summary>
/// Bot: conversation history result paged (a result of esBotService; no caller reads its members yet).
/// </summary>
public class ConversationHistoryResultPaged
{
}
