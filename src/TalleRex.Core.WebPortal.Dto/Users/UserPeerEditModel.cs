/*
 * Edit model for a peer user that implements the peer mandatory-information and org-user-link
 * interfaces. Compared with UserPeerEditDetailsModel, it has no password fields and nests the
 * address and phones in AddressWithPhonesUi. It also adds report, service-watch and check-in flags
 * and a rate type. MailFormat defaults to Html, IsPeer to true and RateType to Hourly.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
namespace TalleRex.Core.WebPortal.Dto.Users;
public class UserPeerEditModel : IPeerConfigurableFieldsForMandatoryInformationModel, IUserLinkedToOrgUser
{
    #region IUsertConfigurableFieldsForMandatoryInformationModel implementation
    
    public string Username { get; set; }
    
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
    public UserLoginStatusUi LoginStatus { get; set; }
    public UserStatusUi StatusId { get; set; }
    public TwoFactorProviderUi? TwoFactorProvider { get; set; }
    public bool RequireExternalLogin { get; set; }
    public string PamIdentity { get; set; }
    /// <summary>
    /// Holds string ids, unlike the integer PAMIdentityGroups of UserPeerEditDetailsModel, and has
    /// no initializer, so it is null until set.
    /// </summary>
    public List<string> PamAndPimIdentitiesIds { get; set; }
    public int OwnerId { get; set; }
    /// <summary>
    /// The expiry is a string, not a DateTime.
    /// </summary>
    public string ExpiresDate { get; set; }
    public bool ShowOnEmployeeSLAReport { get; set; }
    public bool ShowOnEmployeeCheckInReport { get; set; }
    public bool ShowOnServiceWatch { get; set; }
    public bool ExcludeFromManagerNotificationForMissedCheckIn { get; set; }
    public bool IncludeInSkillsetSelfAssessment { get; set; }
    public bool CalculateCheckInUtilizationRate { get; set; }
    #endregion
    
    public ExchangeAccountUi ExchangeAccount { get; set; }
    
    public PeerAccountProfilePolicyUi Policy { get; set; }
    
    public bool HasAuthenticatorOtpSecret { get; set; }
    
    public MailFormatUi MailFormat { get; set; } = MailFormatUi.Html;

    /// <summary>
    /// Created together with the model, so a new instance starts with a non-null address object.
    /// </summary>
    public AddressWithPhonesUi UserAddress { get; set; } = new();

    public bool IsPeer { get; set; } = true;

    public RateTypeUi RateType { get; set; } = RateTypeUi.Hourly;
}
