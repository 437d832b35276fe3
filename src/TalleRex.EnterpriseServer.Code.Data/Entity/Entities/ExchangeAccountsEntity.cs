/*
 * Maps the ExchangeAccounts table, which the settings, external login, password change,
 * deleted-account and statistics entities here reference by account id. Scalar properties become
 * columns, and attributes set their lengths, non-Unicode storage and datetime store types. Four
 * indexes cover ItemID and three of the hash columns. Reference navigations tie an account to its
 * service item, mailbox plan, peer user and location. Each collection lists dependent rows, and
 * InverseProperty names the matching navigation on the other entity, so EF Core treats both ends
 * as one relationship.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;

/// <summary>
/// Exchange Account Information
/// </summary>
[Index(nameof(ItemID), Name = "IX_ExchangeAccounts_ItemId")]
[Index(nameof(PrimaryEmailAddressHash), Name = "IX_ExchangeAccounts_PrimaryEmailAddressHash")]
[Index(nameof(UserPrincipalNameHash), Name = "IX_ExchangeAccounts_UserPrincipalNameHash")]
[Index(nameof(AzureObjectIdHash), Name = "IX_ExchangeAccounts_AzureObjectIdHash")]
[Table("ExchangeAccounts")]
public class ExchangeAccountsEntity
{
    /// <summary>
    /// Primary key. UkgSettings rows join on it through AccountID, external login rows through
    /// AccountId and statistics rows through ExchangeAccountId.
    /// </summary>
    [Key]
    public int AccountID { get; set; }

    /// <summary>
    /// Foreign key for Item. Because it is a non-nullable int, that relationship is required, and
    /// IX_ExchangeAccounts_ItemId lets queries that filter accounts by item use an index.
    /// </summary>
    public int ItemID { get; set; }

    public int AccountType { get; set; }

    public string? AccountName { get; set; }

    public string? DisplayName { get; set; }

    public string? PrimaryEmailAddress { get; set; }

    public bool? MailEnabledPublicFolder { get; set; }

    /// <summary>
    /// Stored as a non-Unicode string column of at most 200 characters.
    /// </summary>
    [StringLength(200)]
    [Unicode(false)]
    public string? MailboxManagerActions { get; set; }

    public string? SamAccountName { get; set; }

    /// <summary>
    /// Mapped to the datetime store type rather than the provider's default; every DateTime column
    /// in these entities uses the same mapping.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    /// <summary>
    /// Optional foreign key for MailboxPlan; null leaves the account without a plan.
    /// </summary>
    public int? MailboxPlanId { get; set; }

    public string? SubscriberNumber { get; set; }

    public string? UserPrincipalName { get; set; }

    public int? ExchangeDisclaimerId { get; set; }

    public int? ArchivingMailboxPlanID { get; set; }

    public bool? EnableArchiving { get; set; }

    public bool? O365WrongAccount { get; set; }

    public int AccountStatus { get; set; }

    public int? LevelID { get; set; }

    public bool IsVIP { get; set; }

    public bool IsO365Account { get; set; }

    public bool IsO365PasswordSynced { get; set; }

    public int? JournalingRuleId { get; set; }

    public int? OrganizationLocationId { get; set; }

    public bool? MailboxDeleted { get; set; }

    public bool ExcludedFromIUReport { get; set; }

    public string? AlternateEmailAddress { get; set; }

    public string? AzureObjectId { get; set; }

    public byte[]? AccountNameHash { get; set; }

    /// <summary>
    /// Capped at 64 bytes and indexed, so a query that matches an address by its hash can use
    /// IX_ExchangeAccounts_PrimaryEmailAddressHash, while PrimaryEmailAddress itself has no index
    /// in this class.
    /// </summary>
    [MaxLength(64)]
    public byte[]? PrimaryEmailAddressHash { get; set; }

    /// <summary>
    /// Same 64-byte cap and index pattern as PrimaryEmailAddressHash, applied to UserPrincipalName.
    /// </summary>
    [MaxLength(64)]
    public byte[]? UserPrincipalNameHash { get; set; }

    /// <summary>
    /// Same 64-byte cap and index pattern, applied to AzureObjectId.
    /// </summary>
    [MaxLength(64)]
    public byte[]? AzureObjectIdHash { get; set; }

    public int? EmailSignatureId { get; set; }

    /// <summary>
    /// StringLength sets the column size to 255 characters.
    /// </summary>
    [StringLength(255)]
    public string? TwoFactorProvider { get; set; }

    public bool ExcludeFromMailchimpSync { get; set; }

    public int? DeviceProfileOverride { get; set; }

    public bool? IsBotAdmin { get; set; }

    public bool AutoRenewPassword { get; set; }

    public bool SavePasswordToVault { get; set; }

    public bool ExcludeFromUsersWithoutManagerReport { get; set; }

    public bool ExcludeFromMFACompliance { get; set; }

    /// <summary>
    /// Free text of up to 1024 characters. It sits with the UpdatedBy int and UpdatedOn datetime
    /// below, and nothing in this class maps either one to another table.
    /// </summary>
    [StringLength(1024)]
    public string? ExclusionReasonMFACompliance { get; set; }

    public int? ExclusionReasonMFAComplianceUpdatedBy { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? ExclusionReasonMFAComplianceUpdatedOn { get; set; }

    public bool ExcludeFromMFAEnforcement { get; set; }

    public bool ExcludeFromBlockLegacyAuthentication { get; set; }

    /// <summary>
    /// Optional foreign key for the Peer navigation to UsersEntity.
    /// </summary>
    public int? PeerId { get; set; }

    public bool BlockingExclude { get; set; }

    public bool? MfaPassed { get; set; }

    public int? EmailReplySignatureId { get; set; }

    /// <summary>
    /// Holds up to 255 characters. RdsTokenExpirationDate is nullable, so a row can hold a token
    /// with no expiry stored.
    /// </summary>
    [StringLength(255)]
    public string? RdsToken { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? RdsTokenExpirationDate { get; set; }

    public bool? IsBotDebugEnabled { get; set; }

    public bool? BlockLocalSignatures { get; set; }

    /// <summary>
    /// Limited to 120 characters, while DisabledReason below has no length limit.
    /// </summary>
    [StringLength(120)]
    public string? DisabledTicketNumber { get; set; }

    public string? DisabledReason { get; set; }

    public bool? DisabledByCustomer { get; set; }

    public bool IgnoreOversizedMailboxCondition { get; set; }

    public bool? AutoSignatureEnabled { get; set; }

    public string? AuthenticatorOtpSecret { get; set; }

    public int? MigrationDestinationAccountId { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? LastPasswordChangeNotificationDate { get; set; }

    public bool? ForwardingEnabled { get; set; }

    /// <summary>
    /// Single related password-reset-state row, paired with that entity's Account navigation; it is
    /// null when none exists or none has been loaded.
    /// </summary>
    [InverseProperty("Account")]
    public virtual ExchangeAccountPasswordResetStateEntity? ExchangeAccountPasswordResetState { get; set; }

    /// <summary>
    /// Paired with ExchangeAccountUkgSettingsEntity.Account. Because that entity's key is also its
    /// foreign key, an account has at most one settings row.
    /// </summary>
    [InverseProperty("Account")]
    public virtual ExchangeAccountUkgSettingsEntity? ExchangeAccountUkgSettings { get; set; }

    /// <summary>
    /// Required in the database because ItemID is non-nullable, even though the CLR type is
    /// nullable; it stays null until EF Core loads or fixes it up.
    /// </summary>
    [ForeignKey("ItemID")]
    [InverseProperty("ExchangeAccounts")]
    public virtual ServiceItemsEntity? Item { get; set; } = null!;

    /// <summary>
    /// Optional because MailboxPlanId is nullable; paired with the ExchangeAccounts collection on
    /// the plan entity.
    /// </summary>
    [ForeignKey("MailboxPlanId")]
    [InverseProperty("ExchangeAccounts")]
    public virtual ExchangeMailboxPlansEntity? MailboxPlan { get; set; }

    /// <summary>
    /// Optional link through PeerId, paired with the ExchangeAccounts collection on UsersEntity.
    /// </summary>
    [ForeignKey("PeerId")]
    [InverseProperty("ExchangeAccounts")]
    public virtual UsersEntity? Peer { get; set; }

    /// <summary>
    /// Single compliance-status row, paired with its Account navigation.
    /// </summary>
    [InverseProperty("Account")]
    public virtual UserRoleComplianceStatusEntity? UserRoleComplianceStatus { get; set; }

    /// <summary>
    /// No InverseProperty is given here; the link is optional because OrganizationLocationId is
    /// nullable.
    /// </summary>
    [ForeignKey("OrganizationLocationId")]
    public virtual OrganizationLocationsEntity? OrganizationLocation { get; set; } = null!;

    /// <summary>
    /// Each collection starts as an empty list, so dependents can be added to a new account without
    /// a null check; EF Core fills the list when related rows are loaded.
    /// </summary>
    [InverseProperty("Account")]
    public virtual ICollection<AccessTokensEntity> AccessTokens { get; set; } = new List<AccessTokensEntity>();

    /// <summary>
    /// Paired with CheckInAccount rather than Account on CheckInHistoryEntity.
    /// </summary>
    [InverseProperty("CheckInAccount")]
    public virtual ICollection<CheckInHistoryEntity> CheckInHistory { get; set; } = new List<CheckInHistoryEntity>();

    [InverseProperty("Account")]
    public virtual ICollection<DeviceRemoteAccessUsersEntity> DeviceRemoteAccessUsers { get; set; } = new List<DeviceRemoteAccessUsersEntity>();

    [InverseProperty("Account")]
    public virtual ICollection<DeviceUsersEntity> DeviceUsers { get; set; } = new List<DeviceUsersEntity>();

    [InverseProperty("Account")]
    public virtual ICollection<EmployeeLockedWeeksEntity> EmployeeLockedWeeks { get; set; } = new List<EmployeeLockedWeeksEntity>();

    [InverseProperty("Account")]
    public virtual ICollection<EnterpriseFoldersOwaPermissionsEntity> EnterpriseFoldersOwaPermissions { get; set; } = new List<EnterpriseFoldersOwaPermissionsEntity>();

    [InverseProperty("Account")]
    public virtual ICollection<ExchangeAccountDailyJournalEmailEnabledEntity> ExchangeAccountDailyJournalEmailEnabled { get; set; } = new List<ExchangeAccountDailyJournalEmailEnabledEntity>();

    [InverseProperty("Account")]
    public virtual ICollection<ExchangeAccountEmailAddressesEntity> ExchangeAccountEmailAddresses { get; set; } = new List<ExchangeAccountEmailAddressesEntity>();

    [InverseProperty("Account")]
    public virtual ICollection<ExchangeAccountPasswordResetStateArchiveEntity> ExchangeAccountPasswordResetStateArchive { get; set; } = new List<ExchangeAccountPasswordResetStateArchiveEntity>();

    [InverseProperty("Account")]
    public virtual ICollection<ExchangeAccountsArchivesEntity> ExchangeAccountsArchives { get; set; } = new List<ExchangeAccountsArchivesEntity>();

    [InverseProperty("Account")]
    public virtual ICollection<ExchangeAccountsExternalLoginsEntity> ExchangeAccountsExternalLogins { get; set; } = new List<ExchangeAccountsExternalLoginsEntity>();

    /// <summary>
    /// Paired with ExchangeAccount on the statistics entity, whose unique index allows at most one
    /// statistics row per account for each IsO365Account value.
    /// </summary>
    [InverseProperty("ExchangeAccount")]
    public virtual ICollection<ExchangeMailboxesStatisticsEntity> ExchangeMailboxesStatistics { get; set; } = new List<ExchangeMailboxesStatisticsEntity>();

    [InverseProperty("Account")]
    public virtual ICollection<O365UserLicensesEntity> O365UserLicenses { get; set; } = new List<O365UserLicensesEntity>();

    [InverseProperty("Account")]
    public virtual ICollection<O365UserRolesEntity> O365UserRoles { get; set; } = new List<O365UserRolesEntity>();

    [InverseProperty("Account")]
    public virtual ICollection<OrganizationUserPropertiesEntity> OrganizationUserProperties { get; set; } = new List<OrganizationUserPropertiesEntity>();

    [InverseProperty("Account")]
    public virtual ICollection<RDSCollectionUsersEntity> RDSCollectionUsers { get; set; } = new List<RDSCollectionUsersEntity>();

    /// <summary>
    /// Paired with MappedAccount on RemoteAdUsersEntity.
    /// </summary>
    [InverseProperty("MappedAccount")]
    public virtual ICollection<RemoteAdUsersEntity> RemoteAdUsers { get; set; } = new List<RemoteAdUsersEntity>();

    [InverseProperty("Account")]
    public virtual ICollection<StorageSpaceFoldersEntity> StorageSpaceFolders { get; set; } = new List<StorageSpaceFoldersEntity>();

    [InverseProperty("Account")]
    public virtual ICollection<TimeEntriesEntity> TimeEntries { get; set; } = new List<TimeEntriesEntity>();

    [InverseProperty("Account")]
    public virtual ICollection<UserRoleAssignmentsEntity> UserRoleAssignments { get; set; } = new List<UserRoleAssignmentsEntity>();

    [InverseProperty("Account")]
    public virtual ICollection<UserVerificationsEntity> UserVerifications { get; set; } = new List<UserVerificationsEntity>();

    [InverseProperty("Account")]
    public virtual ICollection<VerifiedIdCredentialsEntity> VerifiedIdCredentials { get; set; } = new List<VerifiedIdCredentialsEntity>();

    [InverseProperty("Account")]
    public virtual ICollection<VerifiedIdPresentationsEntity> VerifiedIdPresentations { get; set; } = new List<VerifiedIdPresentationsEntity>();

    [InverseProperty("Account")]
    public virtual ICollection<WebDavAccessTokensEntity> WebDavAccessTokens { get; set; } = new List<WebDavAccessTokensEntity>();

    [InverseProperty("Account")]
    public virtual ICollection<WebDavPortalUsersSettingsEntity> WebDavPortalUsersSettings { get; set; } = new List<WebDavPortalUsersSettingsEntity>();

    /// <summary>
    /// On a collection navigation, ForeignKey names the property on the related entity that holds
    /// this account's id, here AccountId on EmailSignatureGroupsEntity.
    /// </summary>
    [ForeignKey("AccountId")]
    [InverseProperty("Account")]
    public virtual ICollection<EmailSignatureGroupsEntity> EmailSignatureGroup { get; set; } = new List<EmailSignatureGroupsEntity>();

    /// <summary>
    /// Same arrangement as above: AccountId on IntuneAppsOrgsEntity is the foreign key to this
    /// account.
    /// </summary>
    [ForeignKey("AccountId")]
    [InverseProperty("Account")]
    public virtual ICollection<IntuneAppsOrgsEntity> IntuneAppsOrgs { get; set; } = new List<IntuneAppsOrgsEntity>();
}
