using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;

/// <summary>
/// An app as linked to one customer tenant: permissions configured and granted, consent and
/// the decision taken on it.
/// </summary>
public class AzureApplicationTenantLinkInfo
{
    public int Id { get; set; }
    public int ApplicationId { get; set; }
    public string AppId { get; set; }
    public string DisplayName { get; set; }
    public string HomePageUrl { get; set; }
    public string ConfiguredPermissions { get; set; }
    public string GrantedPermissions { get; set; }
    public string ConsentedUsers { get; set; }
    public bool AdminConsented { get; set; }
    public DateTime? CredentialExpirationUtc { get; set; }
    public int? RiskLevel { get; set; }
    public List<string> GroupNames { get; set; } = new();
    public int Status { get; set; }
    public string Justification { get; set; }
    public int? DecidedByUserId { get; set; }
    public string DecidedByName { get; set; }
    public DateTime? DecidedDateUtc { get; set; }
    public int? LastConsentDecision { get; set; }
}
