namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// Channel a password restore code is sent through.
/// </summary>
public enum UserPasswordRestoreType
{
    Email,
    SMS
}
