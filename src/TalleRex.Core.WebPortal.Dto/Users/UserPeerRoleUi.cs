namespace TalleRex.Core.WebPortal.Dto.Users;

/// <summary>
/// Values start at 1, so a default of zero matches no role.
/// </summary>
public enum UserPeerRoleUi
{
    Administrator = 1,
    Reseller = 2,
    CustomerAdmin = 3,
    /// <summary>The built-in roles that the create-peer page offers a support user's and a customer's peers.</summary>
    Support = 4,
    ReadOnly = 5
}
