namespace TalleRex.EnterpriseServer.Base.AutomationIntegration;

/// <summary>
/// One redirect URI registered for an automation client.
/// </summary>
public class AutomationClientRedirectUri
{
    public int Id { get; set; }
    public int ClientId { get; set; }
    public string RedirectUri { get; set; } = string.Empty;
}
