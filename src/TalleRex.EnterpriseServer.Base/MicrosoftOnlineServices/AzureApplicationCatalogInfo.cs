using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;

/// <summary>
/// An Azure app registration in the catalog: its publisher, reach, risk level (a number) and
/// hygiene flags, and the groups it belongs to.
/// </summary>
public class AzureApplicationCatalogInfo
{
    public int Id { get; set; }
    public string AppId { get; set; }
    public string DisplayName { get; set; }
    public string Publisher { get; set; }
    public string HomePageUrl { get; set; }
    public bool IsMultiTenant { get; set; }
    public int CustomerCount { get; set; }
    public int RiskLevel { get; set; }
    public int? OwnerCount { get; set; }
    public bool IsOrphaned { get; set; }
    public bool HasInsecureRedirectUri { get; set; }
    public bool IsLongLivedSecret { get; set; }
    public bool ImplicitGrant { get; set; }
    public bool IsFallbackPublicClient { get; set; }
    public bool IsPublisherVerified { get; set; }
    public List<string> GroupNames { get; set; } = new();
}
