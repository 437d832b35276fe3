/*
 * Holds token counts reported for one completion call.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.Bot;

public class CompletionsUsageData
{
    public int CompletionTokens { get; set; }

    public int PromptTokens { get; set; }

    /// <summary>
    /// TotalTokens is stored, not derived from the other two counts.
    /// </summary>
    public int TotalTokens { get; set; }
}
