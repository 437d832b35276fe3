namespace TalleRex.EnterpriseServer.Base.Constants;

/// <summary>
/// Timeouts the portals share between their sign-in and their session, so both expire together.
/// </summary>
public static class AuthConfigurations
{
    /// <summary>Idle minutes after which the auth cookie and the session both lapse.</summary>
    public const int SessionTimeoutMinutes = 30;
}
