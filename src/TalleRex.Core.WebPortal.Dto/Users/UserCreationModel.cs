/*
 * Input for creating an account, covering credentials, profile, contact and address fields, role,
 * status, two-factor choice and an optional account profile policy.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Address;

namespace TalleRex.Core.WebPortal.Dto.Users
{
	  /// <summary>
	  /// Implementing the mandatory-information interface lets this model be passed wherever that
	  /// interface is expected.
	  /// </summary>
	  public class UserCreationModel : IUserConfigurableFieldsForMandatoryInformationModel
	  {
		    public string Username { get; set; }
		    /// <summary>
		    /// Password and PasswordConfirmation are separate values; this type does not compare
		    /// them.
		    /// </summary>
		    public string Password { get; set; }
		    public string PasswordConfirmation { get; set; }
		    public int PhotoFileId { get; set; }
		    public int? ThumbnailFileId { get; set; }
		    public string FirstName { get; set; }
		    public string LastName { get; set; }
		    public string SubscriberNumber { get; set; }
		    public string CompanyName { get; set; }
		    public string Email { get; set; }
		    public string SecondaryEmail { get; set; }
		    /// <summary>
		    /// Without explicit values a new account gets HTML mail, the Customer role and Active
		    /// status.
		    /// </summary>
		    public MailFormatUi MailFormat { get; set; } = MailFormatUi.Html;
		    public UserRoleUi Role { get; set; } = UserRoleUi.Customer;
		    public UserStatusUi Status { get; set; } = UserStatusUi.Active;
		    public bool RequireExternalLogin { get; set; }
		    public bool SendAccountSummaryLetter { get; set; }
		    public TwoFactorProviderUi TwoFactorProvider { get; set; }
		    public string? Address { get; set; }
		    public string? City { get; set; }
		    public CountryUi Country { get; set; }
		    public string? State { get; set; }
		    public string? Zip { get; set; }
		    public string? PrimaryPhone { get; set; }
		    public string? MobilePhone { get; set; }
		    public string? Fax { get; set; }
		    public AccountProfilePolicyUi? Policy { get; set; }
		    /// <summary>
		    /// IsPeer defaults to false here, unlike the peer creation model, and OwnerId defaults
		    /// to 0.
		    /// </summary>
		    public bool IsPeer { get; set; }
		    public int OwnerId { get; set; }
		    public string? ConnectWiseCompanyId { get; set; }
	  }
}
