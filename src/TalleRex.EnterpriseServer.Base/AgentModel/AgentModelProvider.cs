namespace TalleRex.EnterpriseServer.Base.AgentModel;

/// <summary>
/// Vendor serving an AI agent model; numbers match the portal's AgentModelProvider.
/// </summary>
public enum AgentModelProvider
{
    AzureOpenAI = 0,
    Anthropic
}
