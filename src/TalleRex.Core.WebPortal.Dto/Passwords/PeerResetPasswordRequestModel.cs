/*
 * Carries a peer password reset request: password pair, profile, owner and status fields as plain
 * settable properties with no validation.
 */
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Dto.Passwords;

/// <summary>
/// Adds the peer id to the fields inherited from UserRequestModel.
/// </summary>
public class PeerResetPasswordRequestModel : UserRequestModel
{
    public int PeerId { get; set; }
    public string MasterOrg { get; set; }
    public string ThumbnailPhotoLocalUrl { get; set; }
    public string ThumbnailPhotoServerUrl { get; set; }
    public string PeerPassword { get; set; }
    /// <summary>
    /// Nothing here compares this with PeerPassword; any match check happens wherever the model is
    /// handled.
    /// </summary>
    public string PeerConfirmPassword { get; set; }
    public string CultureInfo { get; set; }
    public string BusinessPhone { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Connectedto { get; set; }
    public string OrgName { get; set; }
    public string PeerStatus { get; set; }
    /// <summary>
    /// Stored apart from IsExpired, which is not computed from this date.
    /// </summary>
    public DateTime? ExpirationDate { get; set; }
    public bool IsExpired { get; set; }
    public int OwnerId { get; set; }
    public string Phone { get; set; }
    /// <summary>
    /// Activated and MustChangePassword are strings, not bools, so this model does not limit them
    /// to true or false.
    /// </summary>
    public string Activated { get; set; }
    public bool UseGroupMemberIpLockdown { get; set; }
    public bool ImpersonationPeerEnabled { get; set; }
    public bool ShowPassword { get; set; }
    public string MustChangePassword { get; set; }
    public string OwnerName { get; set; }
    public string OwnerFullName { get; set; }
    public string CreatedBy { get; set; }
    public string ImpersonationHash { get; set; }
}
