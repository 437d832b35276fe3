/*
 * Carries every input for creating an organization user: account identity and password, Microsoft
 * 365 and Exchange options, groups and permissions, contact and address data, signatures, remote
 * AD mapping, personal and shared folders, license offers and user roles. OrgUserCreationOptions
 * travels with it and holds the form's visibility, enabled and default settings. Collections and
 * arrays start empty, so callers can enumerate them without null checks, while most strings and
 * the nullable ids start as null. CreationOptions is created with the model, so its defaults apply
 * until a caller replaces or fills it.
 */
using TalleRex.Core.WebPortal.Dto.Connectors;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;
using TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;
using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;

public class OrgUserCreationModel
{
    /// <summary>
    /// PackageId, ItemId and AccountId are plain ints, so an unset id reads as 0.
    /// </summary>
    public int PackageId { get; set; }

    public int ItemId { get; set; }

    public int AccountId { get; set; }

    public bool IsO365User { get; set; }

    public bool IsO365UserMailbox { get; set; }

    public string DisplayName { get; set; }

    public string Photo { get; set; }

    public string AccountName { get; set; }

    public string DomainName { get; set; }

    /// <summary>
    /// Offer ids start as an empty array; the other license arrays further down follow the same
    /// pattern.
    /// </summary>
    public string[] OfferIds { get; set; } = [];

    /// <summary>
    /// Password and confirmation are two separate strings, and nothing in this class compares them.
    /// </summary>
    public string PasswordString { get; set; }

    public string ConfirmPasswordString { get; set; }

    public string[] AdditionalEmails { get; set; } = [];

    public string AlternateEmail { get; set; }

    public string SubscriberNumber { get; set; }

    public bool IsSendWelcomeUserLetter { get; set; }

    public string SendWelcomeUserEmail { get; set; }

    public string TwoFactorProvider { get; set; }

    public bool IsMailboxUser { get; set; }

    public string UserPrincipalName { get; set; }

    /// <summary>
    /// AccountType and ExchangeOnlineAccountType are separate values and default to the enum's zero
    /// member when unset.
    /// </summary>
    public ExchangeAccountType AccountType { get; set; }

    public bool IsSendEmailSetupInstructions { get; set; }

    public string SendEmailSetupInstructions { get; set; }

    /// <summary>
    /// Groups and OnlineGroups are separate lists of the same item type, each holding account type
    /// and group name.
    /// </summary>
    public List<UserTaskGroupsCreationModel> Groups { get; set; } = [];

    public List<SiteListPermissionUi> SharePointPermissions { get; set; } = [];

    public string Name { get; set; }

    /// <summary>
    /// The mailbox plan ids are nullable, so null means no plan was chosen, unlike the int ids
    /// above.
    /// </summary>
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

    public string DirectPhone { get; set; }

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

    /// <summary>
    /// Manager is a string, while ManagerAccountId is an int that reads as 0 when unset.
    /// </summary>
    public string Manager { get; set; }

    public int ManagerAccountId { get; set; }

    public string HomePhone { get; set; }

    public string Pager { get; set; }

    public string WebPage { get; set; }

    public string Notes { get; set; }

    /// <summary>
    /// ServiceLevel and Location are plain ints with 0 as the unset value.
    /// </summary>
    public int ServiceLevel { get; set; }

    public bool Vip { get; set; }

    public int Location { get; set; }

    public DateTime? BirthDate { get; set; }

    public DateTime? HireDate { get; set; }

    /// <summary>
    /// Signature and disclaimer ids are nullable, so null leaves each one unselected.
    /// </summary>
    public int? EmailSignatureId { get; set; }

    public int? ReplySignatureId { get; set; }

    public bool BlockLocalSignatures { get; set; }

    public int? DisclaimerId { get; set; }

    public bool IsRemoteAdAllowed { get; set; }

    /// <summary>
    /// A nullable device id; NewRemoteAdMappedUsers holds separate pairs of user id and device id.
    /// </summary>
    public int? CreateInRemoteAdDeviceId { get; set; }

    public List<UserRemoteAdUserCreationModel> NewRemoteAdMappedUsers { get; set; } = [];

    public bool IsSendPassword { get; set; }

    public bool IsSendPasswordRequestEmail { get; set; }

    public bool IsSendPasswordRequestMobile { get; set; }

    public string SendPasswordRequestMobile { get; set; }

    /// <summary>
    /// The drive letter defaults to "U" when no other value is given.
    /// </summary>
    public string DriverLetter { get; set; } = "U";

    public bool IsNeedSetPersonalFolder { get; set; }

    public string PersonalFolderName { get; set; }

    /// <summary>
    /// Personal folder size defaults to 10; it is a decimal, so fractional sizes are allowed.
    /// </summary>
    public decimal PersonalFolderSize { get; set; } = 10;

    public bool CreateQuotaSoft { get; set; }

    /// <summary>
    /// Each RDS collection entry carries only its id.
    /// </summary>
    public List<UserRdsCollectionCreationModel> RdsCollections { get; set; } = [];

    public string AssignToSharedFolder { get; set; }

    public string SharedFolderAccessType { get; set; }

    public bool EnableEmailSecurity { get; set; }

    public bool EnableDailyJournalEmail { get; set; }

    /// <summary>
    /// This frequency string exists both here and on CreationOptions, and the two are not linked in
    /// this class.
    /// </summary>
    public string EmailProtectionReportFrequency { get; set; }

    public bool IsExchangeOnlineUser { get; set; }

    public string PrimaryEmailAddress { get; set; }

    public ExchangeAccountType ExchangeOnlineAccountType { get; set; }

    public bool ExcludeFromMFACompliance { get; set; }

    public string ExclusionReasonMFACompliance { get; set; }

    public int? ExclusionReasonMFAComplianceUpdatedBy { get; set; }

    public bool ExcludeFromBlockLegacyAuthentication { get; set; }

    /// <summary>
    /// Ten free custom string fields, all null by default.
    /// </summary>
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

    public bool BlockingExclude { get; set; }

    /// <summary>
    /// These two lists name their types with full namespaces even though the matching usings exist,
    /// which changes nothing at compile time.
    /// </summary>
    public List<TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365GroupUi> Microsoft365Groups { get; set; } = [];

    public List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppOrgUi> IntuneApps { get; set; } = [];

    public bool IsExchangeOnlineAvailable { get; set; }

    public List<UserTaskGroupsCreationModel> OnlineGroups { get; set; } = [];

    /// <summary>
    /// The three mailbox delegation arrays start empty, each holding user identifiers as strings.
    /// </summary>
    public string[] FullAccessUsers { get; set; } = [];

    public string[] SendAsUsers { get; set; } = [];

    public string[] SendOnBehalfUsers { get; set; } = [];

    public bool IsExchangeOnlineLicenseSelected { get; set; }

    public bool AutoRenewPassword { get; set; }

    public bool SavePasswordToVault { get; set; }

    /// <summary>
    /// CreationOptions is built with its own defaults at construction, so it is never null unless
    /// replaced with null.
    /// </summary>
    public OrgUserCreationOptions CreationOptions { get; set; } = new();

    public bool ExcludedFromUiReport { get; set; }

    public bool ExcludeFromMailchimpSync { get; set; }

    public string ExternalEmail { get; set; }

    public bool SharePointOnlineEnabled { get; set; }

    public string[] ServiceLevelOfferWithUpgrades { get; set; } = [];

    /// <summary>
    /// Addon offers are held as full offer rows, while the other offer lists hold plain strings.
    /// </summary>
    public O365OfferRow[] HostingPlanAddonsOffers { get; set; } = [];

    public bool IsEnforceLicenseAssignment { get; set; }

    public string[] UserRoleLicensesOffers { get; set; } = [];

    public int[] UserRoleIds { get; set; } = [];

    public string UserRoleSourceDetail { get; set; }

    /// <summary>
    /// This flag defaults to true, unlike IsEnforceLicenseAssignment, which defaults to false.
    /// </summary>
    public bool IsEnforceUserRoleLicenseAssignment { get; set; } = true;

    /// <summary>
    /// The chosen third-party licenses go here, while CreationOptions.ThirdPartyLicenseOptions
    /// lists the choices offered.
    /// </summary>
    public List<ConnectorSkuRefUi> ThirdPartyLicenses { get; set; } = [];

    /// <summary>
    /// A null activation date means no activation was scheduled.
    /// </summary>
    public DateTime? ScheduledActivationDate { get; set; }
}

/// <summary>
/// Holds the create-user form's settings: which sections show, which controls are enabled, checked
/// defaults, prefilled email texts, the folder size limit and third-party license choices.
/// </summary>
public class OrgUserCreationOptions
{
    public bool TwoFactorRequired { get; set; }

    public string TwoFactorRequiredDefault { get; set; }

    /// <summary>
    /// Several Visible and Enabled flags default to true, so those controls show and work unless a
    /// caller turns them off.
    /// </summary>
    public bool IsO365UserVisible { get; set; } = true;

    public bool EmailSetupInstructionsChecked { get; set; }

    public bool ExchangeSectionVisible { get; set; }

    public bool EnableEmailSecurityChecked { get; set; }

    public string EmailProtectionReportFrequency { get; set; }

    public bool EnableDailyJournalEmailChecked { get; set; }

    public bool CloudFoldersSectionVisible { get; set; }

    public bool RdsSectionVisible { get; set; }

    public bool LocationSectionVisible { get; set; }

    public bool ExcludeFromUsersWithoutManagerReportVisible { get; set; } = true;

    public bool SubscruberNumberVisible { get; set; } = true;

    public bool RemoteAdSectionVisible { get; set; }

    public bool RequireManager { get; set; }

    public string CompanyName { get; set; }

    /// <summary>
    /// The two email texts start empty, while the model's matching SendWelcomeUserEmail and
    /// SendEmailSetupInstructions start as null.
    /// </summary>
    public string WelcomeUserEmail { get; set; } = string.Empty;

    public string EmailSetupInstructions { get; set; } = string.Empty;

    /// <summary>
    /// This defaults to true, while the model's IsSendWelcomeUserLetter defaults to false; nothing
    /// here copies one into the other.
    /// </summary>
    public bool WelcomeUserEmailChecked { get; set; } = true;

    public bool ServiceLevelsVisible { get; set; }

    public bool ServiceLevelRequired { get; set; }

    public bool EnableEmailSecurityEnabled { get; set; } = true;

    public bool EnableDailyJournalEmailEnabled { get; set; } = true;

    public bool EnableDailyJournalEmailVisible { get; set; } = true;

    public bool EmailProtectionReportFrequencyEnabled { get; set; } = true;

    public bool ExchangeOnlineAvailable { get; set; }

    public bool ExcludeFromMailchimpSyncVisible { get; set; }

    /// <summary>
    /// A decimal set by the initializer, read as the create-folder maximum size in the form.
    /// </summary>
    public decimal CreateFolderMaxSize { get; set; } = 99999999;

    public bool IntuneAppsVisible { get; set; }

    public bool ThirdPartyLicensesVisible { get; set; }

    public List<ConnectorSkuOptionUi> ThirdPartyLicenseOptions { get; set; } = [];
}
