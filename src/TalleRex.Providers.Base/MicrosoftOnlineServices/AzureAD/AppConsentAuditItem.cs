namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Consent audit of one service principal: its grants, application permissions, high-risk ones and a High/Medium/Low risk level.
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
