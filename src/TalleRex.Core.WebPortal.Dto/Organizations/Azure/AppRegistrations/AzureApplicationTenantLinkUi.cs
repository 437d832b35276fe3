/*
 * Holds one application-to-tenant link for display: identifiers, permission and consent text,
 * credential expiry, risk level, group names, and the recorded decision with who made it and when.
 */
using TalleRex.Core.WebPortal.Dto.Settings;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AppRegistrations;

public class AzureApplicationTenantLinkUi
{
    public int Id { get; set; }
    public int ApplicationId { get; set; }
    public string? AppId { get; set; }
    public string? DisplayName { get; set; }
    public string? HomePageUrl { get; set; }
    public string? ConfiguredPermissions { get; set; }
    public string? GrantedPermissions { get; set; }
    public string? ConsentedUsers { get; set; }
    public bool AdminConsented { get; set; }
    public DateTime? CredentialExpirationUtc { get; set; }
    public RiskLevelUi? RiskLevel { get; set; }
    /// <summary>
    /// GroupNames is the only collection here. It starts as an empty list rather than null, so
    /// callers can enumerate it without a null check.
    /// </summary>
    public List<string> GroupNames { get; set; } = [];
    public int Status { get; set; }
    public string? Justification { get; set; }
    public int? DecidedByUserId { get; set; }
    public string? DecidedByName { get; set; }
    public DateTime? DecidedDateUtc { get; set; }
    public int? LastConsentDecision { get; set; }
}
