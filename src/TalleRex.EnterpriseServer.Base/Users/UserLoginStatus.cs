namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// Whether a user may sign in (the numbers are the stored LoginStatusId).
/// </summary>
public enum UserLoginStatus
{
    Enabled = 0,
    Disabled = 1,
    LockedOut = 2
}
