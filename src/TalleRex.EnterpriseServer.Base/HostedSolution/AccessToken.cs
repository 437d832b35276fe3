using TalleRex.EnterpriseServer.Base.Authorization;

namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// A one-time token issued for an account of an organization (password reset, phone or
/// authenticator verification); the link that carries it is valid until it is deleted or expires.
/// </summary>
public class AccessToken
{
    public Guid AccessTokenGuid { get; set; }
    public AccessTokenTypes TokenType { get; set; }
    public int ItemId { get; set; }
    public int AccountId { get; set; }
}
