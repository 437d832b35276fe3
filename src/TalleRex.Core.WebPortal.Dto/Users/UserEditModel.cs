using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Users
{
	  /// <summary>
	  /// Edit form for an account; most fields are nullable so that a partial payload can bind.
	  /// </summary>
	  public class UserEditModel
	  {
		    public int UserId { get; set; }
		    public string? UserName { get; set; }
		    public string FirstName { get; set; }
		    public string LastName { get; set; }
		    public string CompanyName { get; set; }
		    public string AccountNumber { get; set; }
		    public string Email { get; set; }
		    /// <summary>
		    /// Role and Status are nullable, so leaving them out differs from sending the first
		    /// enum value.
		    /// </summary>
		    public UserRoleUi? Role { get; set; }
		    public UserStatusUi? Status { get; set; }

		    public DateTime? Created { get; set; }
		    public DateTime? Changed { get; set; }

		    public int OwnerId { get; set; }
		    public bool IsPeer { get; set; }
		    /// <summary>
		    /// Not nullable, so an omitted value binds to 0.
		    /// </summary>
		    public int PeerRoleId { get; set; }
		    public int PhotoFileId { get; set; }
		    public int? ThumbnailFileId { get; set; }
		    public string? SecondaryEmail { get; set; }
		    public MailFormatUi? MailFormat { get; set; }
		    public TwoFactorProviderUi? TwoFactorProvider { get; set; }
		    public AddressWithPhonesUi? Address { get; set; }
		    public ItemsPerPage? ItemsPerPage { get; set; }

		    /// <summary>
		    /// Not nullable, yet it has no initializer, so it may still end up null.
		    /// </summary>
		    public string Language { get; set; }

		    /// <summary>
		    /// Populated only on input; never returned to the client.
		    /// </summary>
		    [WriteOnlySecret]
		    public string? Password { get; set; }

		    /// <summary>
		    /// Populated only on input; never returned to the client.
		    /// </summary>
		    [WriteOnlySecret]
		    public string? ConfirmPassword { get; set; }
		    /// <summary>
		    /// Sign-in settings that can be changed together with the password fields.
		    /// </summary>
		    public bool RequireExternalLogin { get; set; }
		    public string? PAMIdentity { get; set; }
		    /// <summary>
		    /// Stays null when no groups are sent.
		    /// </summary>
		    public List<string>? PAMIdentityGroups { get; set; }

		    /// <summary>
		    /// True when a TOTP shared secret is stored for the user's authenticator app.
		    /// The plaintext secret is never returned to the client.
		    /// </summary>
		    public bool HasAuthenticatorOtpSecret { get; set; }
	  }
}
