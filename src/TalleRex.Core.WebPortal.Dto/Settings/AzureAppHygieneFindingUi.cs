/*
 * One app's hygiene check results: audience, ownership, redirect, grant and credential flags, and
 * the longest credential lifetime in days.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class AzureAppHygieneFindingUi
{
    public int ApplicationId { get; set; }
    public string AppId { get; set; }
    public string DisplayName { get; set; }
    public string SignInAudience { get; set; }
    public bool IsMultiTenant { get; set; }
    /// <summary>
    /// Nullable, so an unknown owner count stays distinct from zero; IsOrphaned is a separate flag,
    /// not computed here.
    /// </summary>
    public int? OwnerCount { get; set; }
    public bool IsOrphaned { get; set; }
    public bool HasInsecureRedirectUri { get; set; }
    public bool ImplicitGrant { get; set; }
    public bool IsFallbackPublicClient { get; set; }
    /// <summary>
    /// Nullable; IsLongLivedSecret is stored on its own rather than derived from this value.
    /// </summary>
    public int? MaxCredentialLifetimeDays { get; set; }
    public bool IsLongLivedSecret { get; set; }
    public DateTime? AppCreatedDateUtc { get; set; }
}
