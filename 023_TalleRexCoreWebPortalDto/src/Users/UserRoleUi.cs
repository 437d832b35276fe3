namespace TalleRex.Core.WebPortal.Dto.Users;

/// <summary>
/// Values start at 1, so a default of zero matches no role.
/// </summary>
public enum UserRoleUi
{
    Administrator = 1,
    Reseller = 2,
    Customer = 3
}
