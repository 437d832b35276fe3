using System.Globalization;
using TalleRex.Base.Access;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;

namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// Conversions between the user role and the account-type system permission context (the sign-in's
/// <c>AccountType</c> and the portal servers' checks).
/// </summary>
public static class AccountTypes
{
    /// <summary>
    /// The account type a user's own role maps to. Roles other than the two admin roles
    /// map to <see cref="PeerPermContext.Client"/>.
    /// </summary>
    public static PeerPermContext Of(UserRole role)
    {
        // Unknown roles fall to Client, the same folding Known applies, so Of and LesserRole
        // agree.
        return role switch
        {
            UserRole.Administrator => PeerPermContext.Admin,
            UserRole.Reseller => PeerPermContext.Reseller,
            _ => PeerPermContext.Customer
        };
    }

    /// <summary>
    /// The account type a peer evaluates under: the account type of the lesser of the two roles.
    /// </summary>
    public static PeerPermContext OfPeer(UserRole ownRole, UserRole ownerRole)
        => Of(LesserRole(ownRole, ownerRole));

    /// <summary>
    /// Maps an account type onto the system peer role the policy context must also bind.
    /// Any type other than the two admin types maps to <see cref="SystemPeerRole.Client"/>.
    /// </summary>
    public static SystemPeerRole SystemRoleOf(PeerPermContext accountType)
    {
        // Client and any unrecognised value both become SystemPeerRole.Client.
        return accountType switch
        {
            PeerPermContext.Admin => SystemPeerRole.Administrator,
            PeerPermContext.Reseller => SystemPeerRole.Reseller,
            _ => SystemPeerRole.Client
        };
    }

    /// <summary>The lesser of the two roles, by the ownership hierarchy (Client &lt; NetworkAdmin &lt; MsSpAdmin).</summary>
    public static UserRole LesserRole(UserRole ownRole, UserRole ownerRole)
        => (UserRole)Math.Max((int)Known(ownRole), (int)Known(ownerRole));

    // A role this mapping predates falls to the least-privileged bucket; see Of.
    static UserRole Known(UserRole role)
        => role is UserRole.Reseller or UserRole.Administrator ? role : UserRole.User;

    /// <summary>
    /// Parses an account-type value given as an invariant integer. Only values that name
    /// a declared member are accepted; anything else is rejected.
    /// </summary>
    public static bool TryParse(string? claim, out PeerPermContext accountType)
    {
        // The out value is default on every rejected input.
        accountType = default;
        // NumberStyles.Integer allows surrounding whitespace and a sign, so " 2 " and "+4" pass,
        // while "3", "0x2" and null fail.
        if (!int.TryParse(claim, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ||
            value is 0 or not (1 or 2 or 4))
            return false;

        // The value is known to be 1, 2 or 4 at this point.
        accountType = (PeerPermContext)value;
        return true;
    }
}
