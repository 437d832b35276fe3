/*
 * Claim type names for the portal's custom claims, such as user, effective user, peer role, owner
 * and account type identifiers.
 */
namespace TalleRex.Core.WebPortal.Shared.Auth;

public static class CustomClaimTypes
{
    /// <summary>
    /// Each claim type is this prefix followed by a fixed lowercase name; because the prefix is a
    /// const, every interpolated name is a compile-time constant usable in attributes and switch
    /// cases.
    /// </summary>
    internal const string ClaimTypeNamespace = "";

    public const string CountryState = $"{ClaimTypeNamespace}countrystate";
    public const string UserId = $"{ClaimTypeNamespace}userid";
    public const string EffectiveUserId = $"{ClaimTypeNamespace}effectiveuserid";
    public const string Permissions = $"{ClaimTypeNamespace}permissions";
    public const string IsPeer = $"{ClaimTypeNamespace}ispeer";
    public const string PeerRoleId = $"{ClaimTypeNamespace}peerroleid";
    public const string EffectivePeerRoleId = $"{ClaimTypeNamespace}effectivepeerroleid";
    public const string OwnerId = $"{ClaimTypeNamespace}ownerid";
    public const string AccountType = $"{ClaimTypeNamespace}accounttype";
}
