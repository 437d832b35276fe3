using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

/// <summary>
/// A user's Microsoft 365 administrator roles as flags. The server casts it to and from the provider's
/// O365UserRoles by number (User, CompanyAdmin, BillingAdmin, ExchangeAdmin, HelpdeskAdmin,
/// SharePointAdmin, ServiceAdmin, UserAccountAdmin, LicenseAdmin take the same bits there).
/// CustomRoles is the portal's own choice of "some admin roles", above every provider bit.
/// </summary>
[Flags]
public enum O365UserRolesUi
{
    None = 0,
    User = 1,
    GlobalAdminRole = 2,
    BillingAdministratorRole = 4,
    ExchangeAdministratorRole = 8,
    PasswordAdministratorRole = 16,
    SharePointAdministratorRole = 32,
    ServiceAdministratorRole = 64,
    UserManagementAdministratorRole = 128,
    CustomRoles = 512
}
