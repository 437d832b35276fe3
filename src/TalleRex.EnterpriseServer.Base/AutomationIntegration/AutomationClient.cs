namespace TalleRex.EnterpriseServer.Base.AutomationIntegration;

/// <summary>
/// The OAuth client through which an automation platform (Power Automate, Zapier) calls the
/// panel, with its registered redirect URIs.
/// </summary>
public class AutomationClient
{
    public int Id { get; set; }
    public string ClientId { get; set; } = string.Empty;
    public string ClientSecret { get; set; } = string.Empty;
    public bool ClientSecretExists { get; set; }
    public List<AutomationClientRedirectUri> RedirectUris { get; set; } = new List<AutomationClientRedirectUri>();
    public AutomationConnectorProvider Provider { get; set; }
    public bool IsActive { get; set; }
}
