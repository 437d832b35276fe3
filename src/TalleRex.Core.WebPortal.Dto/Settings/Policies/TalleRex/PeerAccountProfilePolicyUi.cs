/*
 * Sets which profile fields a peer account must fill in, with one boolean per field, plus default
 * choices for mail format, login status, two-factor provider and country, and a switch for a
 * built-in peer role.
 */
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class PeerAccountProfilePolicyUi : PolicyUiBase, IUserProfilePolicyUi
{
	/// <summary>
	/// Every Required flag starts false, so a fresh policy requires no field.
	/// </summary>
	public bool FirstNameRequired { get; set; }

	public bool LastNameRequired { get; set; }

	public bool CompanyNameRequired { get; set; }

	public bool SecondaryEmailRequired { get; set; }

	public bool AddressRequired { get; set; }

	public bool CityRequired { get; set; }

	public bool CountryRequired { get; set; }

	public bool StateRequired { get; set; }

	public bool ZipRequired { get; set; }

	public bool PrimaryPhoneRequired { get; set; }

	public bool MobilePhoneRequired { get; set; }

	public bool FaxRequired { get; set; }

	/// <summary>
	/// Starts as Html, while the other defaults keep their type defaults.
	/// </summary>
	public MailFormatUi DefaultMailFormat { get; set; } = MailFormatUi.Html;

	public bool HideBuildInCustomerAdminPeerRole { get; set; }

	/// <summary>
	/// DefaultLoginStatus and DefaultCountry are nullable and can stay unset;
	/// DefaultTwoFactorProvider is not nullable and takes its enum default.
	/// </summary>
	public UserLoginStatusUi? DefaultLoginStatus { get; set; }

	public TwoFactorProviderUi DefaultTwoFactorProvider { get; set; }

	public CountryUi? DefaultCountry { get; set; }
}
