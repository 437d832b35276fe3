namespace TalleRex.Core.WebPortal.Dto.Settings.AgentModels;

/// <summary>
/// An AI model of the user as the model list shows it: its name, what it is used for and whether it is the
/// default one.
/// </summary>
public class AgentModelSettings
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public AgentModelType? Type { get; set; }

    public bool IsDefault { get; set; }

    public bool IsDefaultEmbedding { get; set; }
}
