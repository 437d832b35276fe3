namespace TalleRex.Core.WebPortal.Dto.Settings.AgentModels;

/// <summary>
/// An AI model with everything its edit form sets: description, provider, reasoning and the endpoints it is
/// served from.
/// </summary>
public class AgentModelSettingsExt : AgentModelSettings
{
    public string? Description { get; set; }

    public AgentModelProvider? Provider { get; set; }

    public bool IsReasoning { get; set; }

    public AgentModelReasoningLevel? ReasoningLevel { get; set; }

    public AgentModelEndpoint[] AgentModelEndpoints { get; set; } = Array.Empty<AgentModelEndpoint>();

    /// <summary>Arguments the server takes from its configuration; the mapper never carries them.</summary>
    public string? ArgFromConfig { get; set; }
}
