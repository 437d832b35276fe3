namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// Account level of a user; values match the portals' UserRoleUi (User is the customer role).
/// </summary>
public enum UserRole
{
    Administrator = 1,
    Reseller = 2,
    User = 3,
    /// <summary>Roles that the menu builders and the home and PAM controllers name beside the three above; no user is given them, and UserRoleUi holds no counterpart.</summary>
    Admin = 15,
    Consultative = 16,
    FinanceAdmin = 17,
    AdminTechnical = 18,
    /// <summary>Roles that the risky users controller names (they read their own service-desk settings); no user is given them either.</summary>
    SpaceAdmin = 30,
    BrandAdmin = 31
}
