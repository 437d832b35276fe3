namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// A user account of a hosted organization: its directory identity, contact details, password state,
/// manager, location and service level, and the Enterprise Server's settings for it.
/// </summary>
public class OrganizationUser
{
    public string UserPrincipalName { get; set; }
    public string DomainUserName { get; set; }
    public int AccountId { get; set; }
    public string SamAccountName { get; set; }

    /// <summary>The user's distinguished name in the directory it was read from (a remote AD synced by the Windows agent).</summary>
    public string DistinguishedName { get; set; }
    public string DisplayName { get; set; }
    public bool IsO365Account { get; set; }
    public MicrosoftOnlineServices.Office365.O365OneDriveInfo O365OneDriveInfo { get; set; }
    public string AlternateEmailAddress { get; set; }
    public bool Disabled { get; set; }
    public string DisabledTicketNumber { get; set; }
    public string DisabledReason { get; set; }
    public bool ExcludeFromMailchimpSync { get; set; }
    public bool AutoRenewPassword { get; set; }
    public bool ExcludeFromUsersWithoutManagerReport { get; set; }
    public ExchangeAccountType AccountType { get; set; }
    public string SubscriberNumber { get; set; }
    public bool Locked { get; set; }
    public bool UserMustChangePassword { get; set; }
    public bool PasswordNeverExpires { get; set; }
    public bool ExcludeFromMFACompliance { get; set; }
    public string ExclusionReasonMFACompliance { get; set; }
    public int? ExclusionReasonMFAComplianceUpdatedBy { get; set; }
    public bool ExcludeFromMFAEnforcement { get; set; }
    public bool ExcludedFromIUReport { get; set; }
    public bool IgnoreOversizedMailboxCondition { get; set; }
    public DateTime RealPasswordExpirationDateTime { get; set; }
    public DateTime PasswordExpirationDateTime { get; set; }
    public DateTime PasswordSetDateTime { get; set; }
    public bool SavePasswordToVault { get; set; }
    public bool ExcludeFromBlockLegacyAuthentication { get; set; }
    public string PrimaryEmailAddress { get; set; }
    public int? PeerId { get; set; }
    public int? MigrationDestinationAccountId { get; set; }
    public string TwoFactorProvider { get; set; }
    public string FirstName { get; set; }
    public string Initials { get; set; }
    public string LastName { get; set; }
    public string ExternalEmail { get; set; }
    public string JobTitle { get; set; }
    public string Company { get; set; }
    public string Department { get; set; }
    public string Office { get; set; }
    public OrganizationUser Manager { get; set; }
    public string HomePhone { get; set; }
    public string Pager { get; set; }
    public string WebPage { get; set; }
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
    public int? OrganizationLocationId { get; set; }
    public int LevelId { get; set; }
    public bool IsVIP { get; set; }
    public string Notes { get; set; }
    public int? DeviceProfileOverride { get; set; }
    public string Fax { get; set; }
    public string MobilePhone { get; set; }
    public string BusinessPhone { get; set; }
    public string Extension1 { get; set; }
    public string DirectPhone { get; set; }
    public string Extension2 { get; set; }
    public string Address { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string Zip { get; set; }
    public string Country { get; set; }
    public int ItemId { get; set; }
    public string AzureObjectId { get; set; }
    /// <summary>The directory object guid; its bytes in base 64 make the Microsoft 365 immutable id.</summary>
    public Guid? Guid { get; set; }
    public string AccountName { get; set; }
    public bool CanBeDeleted { get; set; }
    public bool O365WrongAccount { get; set; }
    public string Locations { get; set; }
    public bool IsRDSUser { get; set; }
    public bool IsExistFolder { get; set; }
    public bool IsO365PasswordSynced { get; set; }
    public string OrganizationLocationName { get; set; }
    public bool IsPendingPassword { get; set; }
    public ExchangeAccountStatus AccountStatus { get; set; }
    public bool IsAdmin { get; set; }
    public bool IsBotAdmin { get; set; }
    public bool IsBotDebugEnabled { get; set; }
    public int? EmailSignatureId { get; set; }
    public int? EmailReplySignatureId { get; set; }
    public string[] UserRoleNames { get; set; }
    public string[] UserRoleDetails { get; set; }
    public int? UserRolesIssueCount { get; set; }
    public int UserRolesWarningCount { get; set; }
    public DateTime? UserRolesCheckedDate { get; set; }
    public string[] UserRolesIssues { get; set; }
    public string[] UserRolesWarnings { get; set; }
    public string UserRolesStatus { get; set; }
    public TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365UserRoles AzureRole { get; set; }
    public bool UserNotFoundInAzure { get; set; }
    public bool EnableSmsVerification { get; set; }
    public int OrgItemId { get; set; }
    public bool SimpleValidation { get; set; }
    public bool AllowVerifiedId { get; set; }
    public DateTimeOffset? LastPasswordChangeDateTime { get; set; }
    public DateTimeOffset? LastSignInDateTime { get; set; }
    public DateTimeOffset? CreatedDateTime { get; set; }
    public bool CanOfferVerifiedId { get; set; }
    public string DisplayNameSource { get; set; }
    public string Email { get; set; }
    public string ExchangeGuid { get; set; }
    public string IPPhone { get; set; }
    public string ManagerAccountName { get; set; }
}
