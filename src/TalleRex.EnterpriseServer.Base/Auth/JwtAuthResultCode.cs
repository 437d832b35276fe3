namespace TalleRex.EnterpriseServer.Base.Auth;

/// <summary>
/// Outcome of issuing or redeeming a refresh token for a user or a device agent.
/// </summary>
public enum JwtAuthResultCode
{
    Successful,
    /// <summary>
    /// No token was issued; JwtAuthResult.ErrorMessage says why.
    /// </summary>
    Failed
}
