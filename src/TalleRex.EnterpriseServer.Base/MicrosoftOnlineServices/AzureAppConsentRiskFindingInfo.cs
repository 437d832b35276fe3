namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;

/// <summary>
/// A consent in a customer tenant that carries risky permissions.
/// </summary>
public class AzureAppConsentRiskFindingInfo
{
    public int LinkId { get; set; }
    public int ItemId { get; set; }
    public string CustomerName { get; set; }
    public string AppId { get; set; }
    public string DisplayName { get; set; }
    public byte? ConsentRiskLevel { get; set; }
    public string HighRiskPermissions { get; set; }
    public bool HasAllPrincipalsGrant { get; set; }
    public bool IsThirdParty { get; set; }
    public bool AdminConsented { get; set; }
}
