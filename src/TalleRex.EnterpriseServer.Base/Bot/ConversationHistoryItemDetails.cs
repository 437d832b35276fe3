using System;
using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Base.Bot;

/// <summary>
/// Bot: one logged bot conversation turn with the prompts it used and the errors it met.
/// </summary>
public class ConversationHistoryItemDetails
{
    public long Id { get; set; }
    public string UserMessage { get; set; }
    public string BotMessage { get; set; }
    public string UsedPrompts { get; set; }
    public List<string> Exceptions { get; set; }
    public DateTime? DateTime { get; set; }
    public string RecsSingleEntryType { get; set; }
    public string RecsSingleEntryId { get; set; }
    public string RecsSingleEntryDetails { get; set; }
}
