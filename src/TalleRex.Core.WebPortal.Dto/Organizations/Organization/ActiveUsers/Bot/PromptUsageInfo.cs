/*
 * Ties token usage to the function name that used it.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.Bot;

public class PromptUsageInfo
{
    public string FunctionName { get; set; }

    public CompletionsUsageData CompletionsUsage { get; set; }
}
