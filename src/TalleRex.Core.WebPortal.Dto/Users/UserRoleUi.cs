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
    /// <summary>The administrator as the copy-data-between-customers panel names it (it lists every customer to it).</summary>
    BrilalinSuperAdmin = Administrator,
    Reseller = 2,
    ResellerAdministrator = Reseller,
    RegularReseller = Reseller,
    ResellerAdmin = Reseller,
    Customer = 3,
    CustomerAdministrator = Customer,
    /// <summary>The owner of a hosting space, whom the add-domain page offers sub-domains (AuthUserRoleUi.PackageOwner): the customer.</summary>
    PackageOwner = Customer,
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
    /// <summary>
    /// Roles that pages of another version check (PAM authorizer settings, notes, a domain's reseller panel and
    /// edit page, peer roles, scheduled tasks); not held by UserRole either, so the server never maps a user to them.
    /// </summary>
    OrganizationAdmin = 16,
    Peer = 17,
    AISpecialist = 18,
    SubResellerAdmin = 19,
    NonResellers = 20,
    SubAdmin = 21,
    BrilalinAdmin = 22,
    /// <summary>
    /// Roles that the create-peer-role page (Operator may set inheritance), the PAM page (Freelance) and the asset
    /// manager (Client) check; not held by UserRole either. 24-29 are left to roles appended beside these.
    /// </summary>
    Operator = 30,
    Freelance = 31,
    Client = 32,
}
