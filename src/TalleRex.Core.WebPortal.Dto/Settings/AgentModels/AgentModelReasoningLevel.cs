/*
 * Reasoning levels: Low (0), Medium (1) and High (2).
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.AgentModels;

public enum AgentModelReasoningLevel
{
    Low,
    Medium,
    High
}
