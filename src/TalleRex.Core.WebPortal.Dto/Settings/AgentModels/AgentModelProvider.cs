/*
 * Model providers: AzureOpenAI (0) or Anthropic (1).
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.AgentModels;
public enum AgentModelProvider
{
    AzureOpenAI = 0,
    Anthropic
}
