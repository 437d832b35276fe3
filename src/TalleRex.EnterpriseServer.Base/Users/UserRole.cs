namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// Account level of a user; values match the portals' UserRoleUi (User is the customer role).
/// </summary>
public enum UserRole
{
    Administrator = 1,
    Reseller = 2,
    User = 3
}
