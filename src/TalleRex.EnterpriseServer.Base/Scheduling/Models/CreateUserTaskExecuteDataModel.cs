using TalleRex.EnterpriseServer.Base.Connectors;
using TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteAd;
using TalleRex.Providers.Base.EmailSecurity;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.Journaling;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.Providers.Base.RemoteDesktopServices;

namespace TalleRex.EnterpriseServer.Base.Scheduling.Models;

/// <summary>
/// What the task that creates an organization user needs: the account, its mailbox, groups,
/// licences and the rest of the user's setup.
/// </summary>
public class CreateUserTaskExecuteDataModel
{
    public int PackageId { get; set; }
    public int ItemId { get; set; }
    public int AccountId { get; set; }
    public bool IsO365User { get; set; }
    public bool IsExchangeOnlineAvailable { get; set; }
    public bool IsO365UserMailbox { get; set; }
    public string DisplayName { get; set; }
    public string Photo { get; set; }
    public string AccountName { get; set; }
    public string DomainName { get; set; }
    public string PasswordString { get; set; }
    public string AlternateEmail { get; set; }
    public bool IsSendWelcomeUserLetter { get; set; }
    public string SendWelcomeUserEmail { get; set; }
    public string TwoFactorProvider { get; set; }
    public bool IsMailboxUser { get; set; }
    public string SubscruberNumber { get; set; }
    public Tuple<int, JournalingRuleScope> JournalingRule { get; set; }
    public ExchangeAccountType AccountType { get; set; }
    public bool IsSendEmailSetupInstructions { get; set; }
    public string SendEmailSetupInstructions { get; set; }
    public string Name { get; set; }
    public int? MailboxPlanId { get; set; }
    public int? ArchivingMailboxPlanId { get; set; }
    public bool EnableArchiving { get; set; }
    public int? DeviceProfileOverride { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Initials { get; set; }
    public string BusinessPhone { get; set; }
    public string Extension1 { get; set; }
    public string Extension2 { get; set; }
    public string FaxPhone { get; set; }
    public string MobilePhone { get; set; }
    public bool IsUserMustChangePassword { get; set; }
    public bool IsPasswordNeverExpire { get; set; }
    public bool IsExcludeFromUsersWithoutManagerReport { get; set; }
    public string Address { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string Zip { get; set; }
    public string Country { get; set; }
    public string JobTitle { get; set; }
    public string Company { get; set; }
    public string Department { get; set; }
    public string Office { get; set; }
    public string Manager { get; set; }
    public string HomePhone { get; set; }
    public string Pager { get; set; }
    public string WebPage { get; set; }
    public string Notes { get; set; }
    public string Custom1 { get; set; }
    public string Custom2 { get; set; }
    public string Custom3 { get; set; }
    public string Custom4 { get; set; }
    public string Custom5 { get; set; }
    public string Custom6 { get; set; }
    public string Custom7 { get; set; }
    public string Custom8 { get; set; }
    public string Custom9 { get; set; }
    public string Custom10 { get; set; }
    public int ServiceLevel { get; set; }
    public bool Vip { get; set; }
    public int Location { get; set; }
    public string DirectPhone { get; set; }
    public int? EmailSignatureId { get; set; }
    public int? ReplySignatureId { get; set; }
    public bool BlockLocalSignatures { get; set; }
    public int? DisclaimerId { get; set; }
    public List<CreateUserTaskGroupsDataModel> Groups { get; set; }
    public List<SiteListPermission> SharePointPermissions { get; set; }
    public List<Microsoft365Group> Microsoft365Groups { get; set; }
    public bool IsRemoteAdAllowed { get; set; }
    public int? CreateInRemoteAdDeviceId { get; set; }
    public List<RemoteAdUser> NewRemoteAdMappedUsers { get; set; }
    public bool IsSendPasswordRequestEmail { get; set; }
    public bool IsSendPasswordRequestMobile { get; set; }
    public string SendPasswordRequestMobile { get; set; }
    public string[] OfferIds { get; set; }
    public List<CreateUserTaskGroupsDataModel> OnlineGroups { get; set; }
    public bool IsNeedSetPersonalFolder { get; set; }
    public string PersonalFolderName { get; set; }
    public string DriverLetter { get; set; }
    public decimal PersonalFolderSize { get; set; }
    public bool CreateQuotaSoft { get; set; }
    public string AssignToSharedFolder { get; set; }
    public string SharedFolderAccessType { get; set; }
    public List<RdsCollection> RdsCollections { get; set; }
    public bool EnableEmailSecurity { get; set; }
    public bool EnableDailyJournalEmail { get; set; }
    public EmailSecurityRecipientProtectionReportFrequencyEnum EmailProtectionReportFrequency { get; set; }
    public bool IsExchangeOnlineUser { get; set; }
    public string PrimaryEmailAddress { get; set; }
    public ExchangeAccountType ExchangeOnlineAccountType { get; set; }
    public string[] FullAccessUsers { get; set; }
    public string[] SendAsUsers { get; set; }
    public string[] SendOnBehalfUsers { get; set; }
    public bool ExcludeFromMFACompliance { get; set; }
    public string ExclusionReasonMFACompliance { get; set; }
    public int? ExclusionReasonMFAComplianceUpdatedBy { get; set; }
    public bool ExcludeFromBlockLegacyAuthentication { get; set; }
    public bool AutoRenewPassword { get; set; }
    public bool SavePasswordToVault { get; set; }
    public bool ExcludedFromUiReport { get; set; }
    public bool ExcludeFromMailchimpSync { get; set; }
    public string[] AdditionalEmails { get; set; }
    public string ExternalEmail { get; set; }
    public DateTime? ScheduledActivationDate { get; set; }
    public List<int> IntuneOrgApps { get; set; }
    public List<ConnectorProvisionSelection> ThirdPartyLicenses { get; set; }
}
