/*
 * Input for creating a peer account under an owner, with credentials, invitation and expiry
 * options, peer role, profile, address, identity list and an optional peer policy.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class UserPeerCreationModel : IPeerConfigurableFieldsForMandatoryInformationModel
	  {
		    public string Username { get; set; }
		    public string? Password { get; set; }
		    public string? PasswordConfirmation { get; set; }
		    public int PhotoFileId { get; set; }
		    public int? ThumbnailFileId { get; set; }
		    public bool SendIntitation { get; set; }
		    public bool PasswordNeverExpires { get; set; }
		    /// <summary>
		    /// PeerRole is an int kept apart from the RoleId enum; each must be set on its own.
		    /// </summary>
		    public int PeerRole { get; set; }
		    public UserRoleUi RoleId { get; set; }
		    public string FirstName { get; set; }
		    public string LastName { get; set; }
		    public string CompanyName { get; set; }
		    public string Email { get; set; }
		    public string? SecondaryEmail { get; set; }
		    /// <summary>
		    /// Defaults give HTML mail, IsPeer true and a fresh address object, so UserAddress is
		    /// non-null unless replaced.
		    /// </summary>
		    public MailFormatUi MailFormat { get; set; } = MailFormatUi.Html;
		    public AddressWithPhonesUi UserAddress { get; set; } = new AddressWithPhonesUi();
		    public bool IsPeer { get; set; } = true;
		    /// <summary>
		    /// StatusId, LoginStatus and TwoFactorProvider have no initializers and fall back to
		    /// each enum's default value.
		    /// </summary>
		    public UserStatusUi StatusId { get; set; }
		    public UserLoginStatusUi LoginStatus { get; set; }
		    public TwoFactorProviderUi TwoFactorProvider { get; set; }
		    public bool RequireExternalLogin { get; set; }
		    public string? PAMIdentity { get; set; }
		    /// <summary>
		    /// PamAndPimIdentitiesIds has no initializer and stays null until assigned.
		    /// </summary>
		    public List<string> PamAndPimIdentitiesIds { get; set; }
		    public int OwnerId { get; set; }
		    public string? ExpiresDate { get; set; }
		    public PeerAccountProfilePolicyUi? Policy { get; set; }

	  }
}
