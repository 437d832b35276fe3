namespace TalleRex.EnterpriseServer.Base.Bot;

/// <summary>
/// Token usage of one bot prompt, linked to the function that made the call and the message it
/// answered.
/// </summary>
public class PromptUsageInfo
{
    public string FunctionName { get; set; }

    public string MessageTitle { get; set; }

    public string BotMessage { get; set; }

    public CompletionsUsageData CompletionsUsage { get; set; }
}
