namespace TalleRex.EnterpriseServer.Base.Bot;

/// <summary>
/// Token counts of one completion call.
/// </summary>
public class CompletionsUsageData
{
    public int CompletionTokens { get; set; }

    public int PromptTokens { get; set; }

    public int TotalTokens { get; set; }
}
