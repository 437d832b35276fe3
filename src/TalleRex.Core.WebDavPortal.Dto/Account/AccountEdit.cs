/*
 * Carries an editable user profile with contact, address, phone and password-expiry fields plus a
 * two-factor provider; validation attributes sit on the email, name, mobile phone, web page,
 * external email and provider fields.
 */
using TalleRex.Core.WebDavPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebDavPortal.Dto.Account
{
    public class AccountEdit
	{
		[LocRequired, LocEmail]
		public string? PrimaryEmailAddress { get; set; }

		[LocRequired]
		public string? DisplayName { get; set; }

		public string? AccountName { get; set; }

		[LocRequired]
		public string? FirstName { get; set; }
		public string? Initials { get; set; }

		[LocRequired]
		public string? LastName { get; set; }

		public string? JobTitle { get; set; }
		public string? Company { get; set; }
		public string? Department { get; set; }
		public string? Office { get; set; }
		public string? BusinessPhone { get; set; }
		public string? Fax { get; set; }
		public string? HomePhone { get; set; }

		[LocRequired]
		public string? MobilePhone { get; set; }
		public string? Extension1 { get; set; }
		public string? DirectPhone { get; set; }
		public string? Extension2 { get; set; }
		public string? Pager { get; set; }

		[LocRegex(@"^http(s)?://([\w-]+.)+[\w-]+([\w- ./?%&=])*$")]
		public string? WebPage { get; set; }
		public string? Address { get; set; }
		public string? City { get; set; }
		public string? State { get; set; }
		public string? Zip { get; set; }

		[LocEmail]
		public string? ExternalEmail { get; set; }
		public string? Country { get; set; }
		public string? Notes { get; set; }
		/// <summary>
		/// Holds DateTime.MinValue when never set, since the type is not nullable.
		/// </summary>
		public DateTime PasswordExpirationDateTime { get; set; }
		public bool PasswordNeverExpires { get; set; }

		[LocRequired]
		public TwoFactorProviderUi? TwoFactorProvider { get; set; }
	}
}
