using System;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Security hygiene facts of one app registration: redirect URIs, implicit grant, credentials, owners, publisher and permissions.
/// </summary>
public class AppRegistrationHygieneItem
{
    public string AppId { get; set; }
    public string DisplayName { get; set; }
    public DateTime? CreatedDateTime { get; set; }
    public string SignInAudience { get; set; }
    public string[] RedirectUris { get; set; }
    public bool HasInsecureRedirectUri { get; set; }
    public bool ImplicitAccessTokenIssuanceEnabled { get; set; }
    public bool ImplicitIdTokenIssuanceEnabled { get; set; }
    public bool IsFallbackPublicClient { get; set; }
    public AppCredentialInfo[] Credentials { get; set; }
    public int OwnerCount { get; set; }
    public string[] Owners { get; set; }
    public string PublisherDomain { get; set; }
    public string PublisherDisplayName { get; set; }
    public bool IsPublisherVerified { get; set; }
    public string HomePageUrl { get; set; }
    public string[] RequestedPermissions { get; set; }
    public bool HasUngrantedAdminConsentPermission { get; set; }
}
