namespace TalleRex.EnterpriseServer.Base.Documentation.Passwords;

/// <summary>
/// Why a stored secret is read: to show it, to copy it, or otherwise; each read is logged as such.
/// </summary>
public enum PasswordRequestType
{
    View = 0,
    Copy = 1,
    Other = 2
}
