namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// Account level of a user; values match the portals' UserRoleUi (User is the customer role).
/// </summary>
public enum UserRole
{
    Administrator = 1,
    Reseller = 2,
    User = 3,
    /// <summary>Roles that portal server checks name but no user holds (users have roles 1 to 3); values follow UserRoleUi's last.</summary>
    Admin = 14,
    FinanceAdmin = 15,
    AdminTechnical = 16,
    Consultative = 17,
    SpaceAdmin = 18,
    BrandAdmin = 19
}
