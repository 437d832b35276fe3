namespace TalleRex.EnterpriseServer.Base.AgentModel;

/// <summary>
/// Agent model settings as the model service returns and stores them (the web portal casts it to
/// AgentModelSettings to read the Id).
/// </summary>
public class AgentModelSettingsExt : AgentModelSettings
{
    public string? Description { get; set; }

    public bool IsReasoning { get; set; }

    public AgentModelEndpoint[] AgentModelEndpoints { get; set; } = Array.Empty<AgentModelEndpoint>();
}
