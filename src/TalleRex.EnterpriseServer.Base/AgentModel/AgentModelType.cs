namespace TalleRex.EnterpriseServer.Base.AgentModel;

/// <summary>
/// What an agent model is used for: chat completion or embeddings.
/// </summary>
public enum AgentModelType
{
    Completion = 0,
    Embedding = 1,
}
