namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One service principal with its delegated grants and application permissions.
/// RiskLevel is "High", "Medium" or "Low".
/// </summary>
public class AppConsentAuditItem
{
    public string ServicePrincipalId { get; set; }
    public string AppId { get; set; }
    public string DisplayName { get; set; }
    public string AppOwnerOrganizationId { get; set; }
    public bool IsThirdParty { get; set; }
    public bool? AccountEnabled { get; set; }
    public AppDelegatedGrant[] DelegatedGrants { get; set; }
    public string[] ApplicationPermissions { get; set; }
    public string[] HighRiskPermissions { get; set; }
    public string RiskLevel { get; set; }
    public string PublisherDisplayName { get; set; }
    public bool IsPublisherVerified { get; set; }
    public string HomePageUrl { get; set; }
}
