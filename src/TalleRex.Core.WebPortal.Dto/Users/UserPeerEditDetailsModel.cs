/*
 * Edit model for a peer user's details that implements the mandatory-information and org-user-link
 * interfaces. Unlike UserPeerEditModel, it carries a password pair, flat address and phone fields,
 * and PAMIdentityGroups as integer ids. It also holds policy, Exchange account, two-factor and
 * mail-format data.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
namespace TalleRex.Core.WebPortal.Dto.Users;
public class UserPeerEditDetailsModel : IUserConfigurableFieldsForMandatoryInformationModel, IUserLinkedToOrgUser
{
    #region IUsertConfigurableFieldsForMandatoryInformationModel implementation
    
    public string Username { get; set; }

    /// <summary>
    /// Paired with PasswordConfirmation, and both carry WriteOnlySecret.
    /// </summary>
    [WriteOnlySecret]
    public string Password { get; set; }

    [WriteOnlySecret]
    public string PasswordConfirmation { get; set; }

    /// <summary>
    /// PhotoFileId is a plain int while ThumbnailFileId is nullable, so only the thumbnail id can
    /// be null.
    /// </summary>
    public int PhotoFileId { get; set; }
    
    public int? ThumbnailFileId { get; set; }
    
    public bool SendIntitation { get; set; }

    public bool PasswordNeverExpires { get; set; }
    
    public int PeerRole { get; set; }
    
    public UserRoleUi RoleId { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string CompanyName { get; set; }
    public string Email { get; set; }
    public string SecondaryEmail { get; set; }
    public UserStatusUi StatusId { get; set; }
    public UserLoginStatusUi LoginStatus { get; set; }
    public TwoFactorProviderUi? TwoFactorProvider { get; set; }
    public bool RequireExternalLogin { get; set; }
    public string PAMIdentity { get; set; }
    /// <summary>
    /// Has no initializer, so this list is null until assigned.
    /// </summary>
    public List<int> PAMIdentityGroups { get; set; }
    public string Address { get; set; }
    public string City { get; set; }
    public CountryUi Country { get; set; }
    public string State { get; set; }
    public string Zip { get; set; }
    public string PrimaryPhone { get; set; }
    public string MobilePhone { get; set; }
    public string Fax { get; set; }
    public int OwnerId { get; set; }
    /// <summary>
    /// The expiry is kept as a string, not a DateTime, so its format depends on whatever code fills
    /// it.
    /// </summary>
    public string ExpiresDate { get; set; }
    public bool NeedApproving { get; set; }
    public string SubscriberNumber { get; set; }
    public string ConnectWiseCompanyId { get; set; }
    #endregion
    
    public int UserId { get; set; }
    
    public AccountProfilePolicyUi Policy { get; set; }
    
    public ExchangeAccountUi ExchangeAccount { get; set; }
    
    public bool HasAuthenticatorOtpSecret { get; set; }
    
    public bool RequireAuthorizationForSendingPasswords { get; set; }

    public bool UseDocNotesInAI { get; set; }
    
    /// <summary>
    /// Defaults to Html, and IsPeer below defaults to true on each new instance.
    /// </summary>
    public MailFormatUi MailFormat { get; set; } = MailFormatUi.Html;
    
    public bool IsPeer { get; set; } = true;
}
