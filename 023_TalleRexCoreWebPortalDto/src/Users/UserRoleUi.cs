namespace TalleRex.Core.WebPortal.Dto.Users;

/// <summary>
/// Values start at 1, so a default of zero matches no role.
/// </summary>
public enum UserRoleUi
{
    Administrator = 1,
    /// <summary>
    /// Names that pages of another version give the three roles (the customers list's role filter, the create and
    /// edit-details pages). Each stays right after its role: the runtime's name lookup then still answers the role's
    /// own name, which the sign-in claim and HasRole compare.
    /// </summary>
    SuperUser = Administrator,
    Reseller = 2,
    ResellerAdministrator = Reseller,
    RegularReseller = Reseller,
    ResellerAdmin = Reseller,
    Customer = 3,
    CustomerAdministrator = Customer,
    /// <summary>Roles that the portal names but UserRole does not hold; the server never maps a user to them.</summary>
    SuperAdmin = 4,
    Partner = 5,
    Provider = 6,
    ExternalPowerUser = 7,
    /// <summary>Roles whose mandatory profile fields the system settings choose (user creation); not held by UserRole either.</summary>
    Technician = 8,
    Auditor = 9,
    /// <summary>A role the cloud folders drive maps page names; not held by UserRole either.</summary>
    Manager = 10,
    ResourcesManager = 11,
    Support = 12,
    CustomerSupport = 13,
    /// <summary>A guest, whom the organization statistics page shows no usage figures when the package has the links quota; not held by UserRole either.</summary>
    Guest = 14,
    /// <summary>A role that the hosting add-on edit page turns away; not held by UserRole either.</summary>
    UserTh = 15,
}
