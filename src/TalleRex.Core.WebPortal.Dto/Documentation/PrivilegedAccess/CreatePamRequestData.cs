/*
 * Input for creating a privileged access request: confirmation page URL, customer and user ids,
 * requested time span, reason, caller IP, confirmation token and pin code, two-factor provider,
 * service id, identities to elevate and an org item id.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;

public class CreatePamRequestData
{
    /// <summary>
    /// The default! initializers only silence nullable warnings; these strings and TimeToLeave stay
    /// null until a caller sets them.
    /// </summary>
    public string  ConfirmationPageUrl        { get; set; } = default!;
    public int     CustomerId                 { get; set; }
    public int     AccessUserId               { get; set; }
    public TimeToLiveUi TimeToLeave           { get; set; } = default!;
    public string  ReasonForElevation         { get; set; } = default!;
    public string  UserIPAddress              { get; set; } = default!;
    public Guid    ConfirmationRequestToken   { get; set; }
    public string  ConfirmationRequestPincode { get; set; } = default!;
    public DocAccessRequestConfirmType  TwoFactorProvider         { get; set; }
    public int     ServiceId                  { get; set; }
    /// <summary>
    /// PrivilegeIdentities starts as a new instance whose three lists are null, unlike the members
    /// above that start as null.
    /// </summary>
    public PrivilegeIdentitiesUi   PrivilegeIdentities        { get; set; } = new();
    public int     OrgItemIdForPim            { get; set; }
}
