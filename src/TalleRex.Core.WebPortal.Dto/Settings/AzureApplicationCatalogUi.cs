/*
 * One catalog entry for an app. It combines the app's identity, publisher, customer count, risk
 * level and hygiene flags with the names of the groups it belongs to.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class AzureApplicationCatalogUi
{
    public int Id { get; set; }
    public string AppId { get; set; }
    public string DisplayName { get; set; }
    public string Publisher { get; set; }
    public string HomePageUrl { get; set; }
    public bool IsMultiTenant { get; set; }
    public int CustomerCount { get; set; }
    /// <summary>
    /// Non-nullable here, unlike the nullable RiskLevel on ApplicationUi.
    /// </summary>
    public RiskLevelUi RiskLevel { get; set; }
    public int? OwnerCount { get; set; }
    public bool IsOrphaned { get; set; }
    public bool HasInsecureRedirectUri { get; set; }
    public bool IsLongLivedSecret { get; set; }
    public bool ImplicitGrant { get; set; }
    public bool IsFallbackPublicClient { get; set; }
    public bool IsPublisherVerified { get; set; }
    /// <summary>
    /// Starts as an empty list, so an app in no group holds an empty list rather than null.
    /// </summary>
    public List<string> GroupNames { get; set; } = new();
}
