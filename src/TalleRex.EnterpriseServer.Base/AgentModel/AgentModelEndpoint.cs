namespace TalleRex.EnterpriseServer.Base.AgentModel;

/// <summary>
/// One endpoint an AI model is served from. With UseExistingApiKey the stored key is kept and ApiKey is not sent.
/// </summary>
public class AgentModelEndpoint
{
    public Guid Id { get; set; }

    public string? ApiUrl { get; set; }

    public string? DeployemntName { get; set; }

    public string? ApiKey { get; set; }

    public bool UseExistingApiKey { get; set; }
}
