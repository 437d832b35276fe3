namespace TalleRex.Core.WebPortal.Dto.Users;

/// <summary>
/// Values start at 1, so a default of zero matches no role.
/// </summary>
public enum UserRoleUi
{
    Administrator = 1,
    Reseller = 2,
    Customer = 3,
    /// <summary>Admin is the Administrator role; CustomerAdmin is the Customer role, as UserPeerRoleUi.CustomerAdmin is 3.</summary>
    Admin = Administrator,
    CustomerAdmin = Customer,
    /// <summary>Roles that the portal names but UserRole does not hold; the server never maps a user to them.</summary>
    SuperAdmin = 4,
    Partner = 5,
    Provider = 6,
    ExternalPowerUser = 7,
    /// <summary>Roles whose mandatory profile fields the system settings choose (user creation); not held by UserRole either.</summary>
    Technician = 8,
    Auditor = 9,
    /// <summary>The system administrator is the Administrator role.</summary>
    SystemAdministrator = Administrator,
    /// <summary>The owner is the Administrator role: the account that manages billing and owns every other user.</summary>
    Owner = Administrator,
    /// <summary>User is the customer role, as UserRole.User is 3.</summary>
    User = Customer,
    /// <summary>A role the cloud folders drive maps page names; not held by UserRole either.</summary>
    Manager = 10,
    /// <summary>The system administrator role (system role 1) is the Administrator role.</summary>
    SystemAdmin = Administrator,
    /// <summary>The integrator support role (system role 2) is the Reseller role.</summary>
    IntegratorSupport = Reseller,
    ClientAdmin = Customer,
    Member = Customer,
    ResourcesManager = 11,
    Support = 12,
    CustomerSupport = 13,
}
