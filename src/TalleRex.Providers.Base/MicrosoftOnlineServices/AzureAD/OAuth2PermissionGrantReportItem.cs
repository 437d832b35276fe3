namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One delegated permission grant (oauth2PermissionGrant) joined with its client and resource
/// service principals. The client fields are null when the client has no service principal.
/// </summary>
public class OAuth2PermissionGrantReportItem
{
    public string GrantId { get; set; }
    public string ClientServicePrincipalId { get; set; }
    public string ClientAppId { get; set; }
    public string ClientDisplayName { get; set; }
    public string ClientPublisherName { get; set; }
    public string ClientAppOwnerOrganizationId { get; set; }
    /// <summary>"AllPrincipals" (admin consent) or "Principal" (one user's consent).</summary>
    public string ConsentType { get; set; }
    public string PrincipalId { get; set; }
    public string ResourceId { get; set; }
    public string ResourceDisplayName { get; set; }
    /// <summary>Space-separated delegated scopes.</summary>
    public string Scope { get; set; }
}
