namespace TalleRex.Core.WebPortal.Dto.Connectors;

/// <summary>
/// Request to set up single sign-on for a connection with the organization's identity provider.
/// </summary>
public class ConnectorSsoProvisionUi
{
    public int OrgItemId { get; set; }
    public int ConnectionId { get; set; }
    public string? DisplayName { get; set; }
    public string? IdentityProviderEntityId { get; set; }
    public string? SignInUrl { get; set; }
    public string? SignOutUrl { get; set; }
}
