namespace TalleRex.EnterpriseServer.Base.Bot;

/// <summary>
/// Bot: one page of a user's conversation history (a result of esBotService), with the count of all items that
/// the filter matches (the portal's BotSettingsController reads both).
/// </summary>
public class ConversationHistoryResultPaged
{
    public BotConversationHistoryItem[] Items { get; set; }
    public int TotalCount { get; set; }
}
