namespace TalleRex.EnterpriseServer.Base.Connectors;

/// <summary>
/// What to set up single sign-on with on a connection.
/// </summary>
public class ConnectorSsoProvisionModel
{
    public int OrgItemId { get; set; }
    public int ConnectionId { get; set; }
    public string? DisplayName { get; set; }
    public string? IdentityProviderEntityId { get; set; }
    public string? SignInUrl { get; set; }
    public string? SignOutUrl { get; set; }
}
