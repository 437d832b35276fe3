using System;
using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Base.Bot;

/// <summary>
/// Bot: one logged conversation exchange of a user with the bot, with its prompt usage and token totals.
/// </summary>
public class BotConversationHistoryItem
{
    public int Id { get; set; }
    public string AadObjectId { get; set; }
    public string UserMessage { get; set; }
    public string BotMessage { get; set; }
    public string UsedPrompts { get; set; }
    public List<string> Exceptions { get; set; }
    public List<PromptUsageInfo>? PromptUsageInfos { get; set; }
    public int? TotalCompletionTokens { get; set; }
    public int? TotalPromptTokens { get; set; }
    public bool IsExceptionExists { get; set; }
    public DateTime? DateTime { get; set; }
}
