namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;

/// <summary>
/// Hygiene flags of an app registration (orphaned, insecure redirect, implicit grant, ...).
/// </summary>
public class AzureAppHygieneFindingInfo
{
    public int ApplicationId { get; set; }
    public string AppId { get; set; }
    public string DisplayName { get; set; }
    public string SignInAudience { get; set; }
    public bool IsMultiTenant { get; set; }
    public int? OwnerCount { get; set; }
    public bool IsOrphaned { get; set; }
    public bool HasInsecureRedirectUri { get; set; }
    public bool ImplicitGrant { get; set; }
    public bool IsFallbackPublicClient { get; set; }
    public int? MaxCredentialLifetimeDays { get; set; }
    public bool IsLongLivedSecret { get; set; }
    public DateTime? AppCreatedDateUtc { get; set; }
}
