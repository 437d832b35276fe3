/*
 * Maps the Users table, with one row per user. Each row holds login, profile, contact,
 * notification and token data, plus navigations that tie the user to many other entities. Users
 * form a tree through OwnerID: Owner points up to the owning user and InverseOwner lists the users
 * beneath. Each collection navigation names, through InverseProperty, the reference on the related
 * entity that points back at this user. Collections start as empty lists and are filled by EF Core
 * when related rows are loaded or included.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// IX_Users_Username makes usernames unique, and the column is capped at 50 characters. The
/// property is nullable, so the model itself does not require a username.
/// </summary>
[Index("Username", Name = "IX_Users_Username", IsUnique = true)]
[Table("Users")]
public class UsersEntity
{
    [Key]
    public int UserID { get; set; }

    /// <summary>
    /// EF Core treats OwnerID as the foreign key of Owner below. Null means the user has no owner,
    /// and a value refers to another row's UserID.
    /// </summary>
    public int? OwnerID { get; set; }

    public int RoleID { get; set; }

    public int StatusID { get; set; }

    public bool IsPeer { get; set; }

    [StringLength(50)]
    public string? Username { get; set; }

    public string? Password { get; set; }

    public string? FirstName { get; set; }

    public string? LastName { get; set; }

    public string? Email { get; set; }

    /// <summary>
    /// Columns typed as datetime in this class round to about 1/300 of a second and accept only
    /// dates from 1753 onward.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime? Created { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? Changed { get; set; }

    /// <summary>
    /// Comments is an ntext column holding unbounded text. The related collection of CommentsEntity
    /// is named CommentsNavigation because a class cannot have two members with the same name.
    /// </summary>
    [Column(TypeName = "ntext")]
    public string? Comments { get; set; }

    [StringLength(255)]
    public string? SecondaryEmail { get; set; }

    public string? Address { get; set; }

    public string? City { get; set; }

    public string? State { get; set; }

    public string? Country { get; set; }

    public string? Zip { get; set; }

    public string? PrimaryPhone { get; set; }

    public string? SecondaryPhone { get; set; }

    public string? Fax { get; set; }

    public bool? HtmlMail { get; set; }

    public string? CompanyName { get; set; }

    public bool? EcommerceEnabled { get; set; }

    public string? AdditionalParams { get; set; }

    public int? LoginStatusID { get; set; }

    public int? FailedLogins { get; set; }

    [StringLength(32)]
    public string? SubscriberNumber { get; set; }

    public bool? PeerAllLocations { get; set; }

    [StringLength(200)]
    public string? OneTimePasswordState { get; set; }

    public int? PeerRoleId { get; set; }

    [StringLength(255)]
    public string? TwoFactorToken { get; set; }

    [StringLength(255)]
    public string? TwoFactorProvider { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? FailedLoginUtc { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? LoginLockedUtc { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? PasswordChanged { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? LastLoginDate { get; set; }

    [StringLength(100)]
    public string? Salt { get; set; }

    [StringLength(255)]
    public string? ScreenConnectUserName { get; set; }

    [StringLength(255)]
    public string? ScreenConnectPassword { get; set; }

    public int? PhotoFileId { get; set; }

    public int? ThumbnailFileId { get; set; }

    public bool? DeviceBackupReportNotificationEnabled { get; set; }

    public string? DeviceBackupReportNotificationEmail { get; set; }

    /// <summary>
    /// This flag, like the non-nullable bool and int columns after it, always holds a value. A new
    /// entity starts at 0 or false unless it is set.
    /// </summary>
    public int DeviceBackupReportResultFlag { get; set; }

    public bool RequireExternalLogin { get; set; }

    public bool NeedApproving { get; set; }

    public string? AzureBackupReportNotificationEmail { get; set; }

    public bool AzureBackupReportNotificationEnabled { get; set; }

    public int AzureBackupReportResultFlag { get; set; }

    [StringLength(255)]
    public string? PAMIdentity { get; set; }

    /// <summary>
    /// AuthToken and ExternalToken each sit beside a salt column capped at 100 characters and a
    /// nullable expiration date. All three are separate nullable columns, so any of them can be
    /// empty on its own.
    /// </summary>
    [StringLength(255)]
    public string? AuthToken { get; set; }

    [StringLength(100)]
    public string? AuthTokenSalt { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? AuthTokenExpirationDate { get; set; }

    [StringLength(255)]
    public string? ExternalToken { get; set; }

    [StringLength(100)]
    public string? ExternalTokenSalt { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? ExternalTokenExpirationDate { get; set; }

    [StringLength(255)]
    public string? ConnectWiseCompanyId { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? StatusChanged { get; set; }

    public bool? MfaPassed { get; set; }

    public string? AuthenticatorOtpSecret { get; set; }

    public bool RequireAuthorizationForSendingPasswords { get; set; }

    public bool UseDocNotesInAI { get; set; }

    /// <summary>
    /// AiKeyPrefix is capped at 16 characters. AiKeySalt and AiKeyHash have no length attribute, so
    /// they map to the provider's unbounded string type, nvarchar(max) with SQL Server.
    /// </summary>
    [StringLength(16)]
    public string? AiKeyPrefix { get; set; }

    public string? AiKeySalt { get; set; }

    public string? AiKeyHash { get; set; }

    /// <summary>
    /// The AI key dates have no column type, so with SQL Server they map to datetime2 instead of
    /// the datetime used by the older date columns. They therefore keep finer precision and a wider
    /// range.
    /// </summary>
    public DateTime? AiKeyCreatedAt { get; set; }

    public DateTime? AiKeyValidTo { get; set; }

    public DateTime? AiKeyLastUsedAt { get; set; }

    /// <summary>
    /// On a collection, ForeignKey names the foreign-key property on the dependent, here
    /// OrganizationLocationsEntity.UserId. InverseProperty pairs this list with that entity's User
    /// reference.
    /// </summary>
    [ForeignKey("UserId")]
    [InverseProperty("User")]
    public virtual ICollection<OrganizationLocationsEntity> Location { get; set; } = new List<OrganizationLocationsEntity>();

    /// <summary>
    /// Uses the same pairing as Location, through NotificationGroupsEntity.UserId and its User
    /// reference.
    /// </summary>
    [ForeignKey("UserId")]
    [InverseProperty("User")]
    public virtual ICollection<NotificationGroupsEntity> NotificationGroup { get; set; } = new List<NotificationGroupsEntity>();

    /// <summary>
    /// Lists the AccessItemsEntity rows whose RequestReviewedByNavigation reference points at this
    /// user, not rows tied through a User reference.
    /// </summary>
    [InverseProperty("RequestReviewedByNavigation")]
    public virtual ICollection<AccessItemsEntity> AccessItems { get; set; } = new List<AccessItemsEntity>();

    [InverseProperty("User")]
    public virtual ICollection<AgentModelsEntity> AgentModels { get; set; } = new List<AgentModelsEntity>();

    [InverseProperty("User")]
    public virtual ICollection<McpServersEntity> McpServers { get; set; } = new List<McpServersEntity>();

    [InverseProperty("User")]
    public virtual ICollection<AssetManagerAssetsEntity> AssetManagerAssets { get; set; } = new List<AssetManagerAssetsEntity>();

    [InverseProperty("User")]
    public virtual ICollection<AssetsLogEntity> AssetsLog { get; set; } = new List<AssetsLogEntity>();

    /// <summary>
    /// Several collections from here on pair with a reference that has its own name, such as
    /// ApprovedBy, Editor, Customer, LockedByUser, Peer, Reseller or AccessUser. Each list holds
    /// the rows whose named reference points at this user.
    /// </summary>
    [InverseProperty("ApprovedBy")]
    public virtual ICollection<CheckInApprovalRequestsEntity> CheckInApprovalRequests { get; set; } = new List<CheckInApprovalRequestsEntity>();

    [InverseProperty("Editor")]
    public virtual ICollection<CheckInHistoryEntity> CheckInHistory { get; set; } = new List<CheckInHistoryEntity>();

    [InverseProperty("Customer")]
    public virtual ICollection<CheckInHistoryCustomersEntity> CheckInHistoryCustomers { get; set; } = new List<CheckInHistoryCustomersEntity>();

    /// <summary>
    /// Holds CommentsEntity rows whose User is this user. The different name keeps it apart from
    /// the Comments text column above.
    /// </summary>
    [InverseProperty("User")]
    public virtual ICollection<CommentsEntity> CommentsNavigation { get; set; } = new List<CommentsEntity>();

    [InverseProperty("User")]
    public virtual ICollection<DocumentIndexStateEntity> DocumentIndexState { get; set; } = new List<DocumentIndexStateEntity>();

    [InverseProperty("User")]
    public virtual ICollection<DocumentsEntity> Documents { get; set; } = new List<DocumentsEntity>();

    [InverseProperty("User")]
    public virtual ICollection<DomainRegistrarShoppersEntity> DomainRegistrarShoppers { get; set; } = new List<DomainRegistrarShoppersEntity>();

    [InverseProperty("User")]
    public virtual ICollection<EcPaymentProfileTransactionsEntity> EcPaymentProfileTransactions { get; set; } = new List<EcPaymentProfileTransactionsEntity>();

    [InverseProperty("User")]
    public virtual ICollection<EcPaymentProfilesEntity> EcPaymentProfiles { get; set; } = new List<EcPaymentProfilesEntity>();

    [InverseProperty("User")]
    public virtual ICollection<EcProductCategoriesEntity> EcProductCategories { get; set; } = new List<EcProductCategoriesEntity>();

    [InverseProperty("User")]
    public virtual ICollection<EcSubscriptionsEntity> EcSubscriptions { get; set; } = new List<EcSubscriptionsEntity>();

    [InverseProperty("User")]
    public virtual ICollection<EcTransactionsEntity> EcTransactions { get; set; } = new List<EcTransactionsEntity>();

    [InverseProperty("LockedByUser")]
    public virtual ICollection<EmployeeLockedWeeksEntity> EmployeeLockedWeeks { get; set; } = new List<EmployeeLockedWeeksEntity>();

    /// <summary>
    /// Lists ExchangeAccountsEntity rows whose Peer reference points at this user.
    /// </summary>
    [InverseProperty("Peer")]
    public virtual ICollection<ExchangeAccountsEntity> ExchangeAccounts { get; set; } = new List<ExchangeAccountsEntity>();

    [InverseProperty("User")]
    public virtual ICollection<GalleryAlbumEntity> GalleryAlbum { get; set; } = new List<GalleryAlbumEntity>();

    [InverseProperty("User")]
    public virtual ICollection<HostingPlansEntity> HostingPlans { get; set; } = new List<HostingPlansEntity>();

    /// <summary>
    /// Self-referencing collection: it lists the users whose Owner is this user, which is the
    /// reverse side of OwnerID. Loading it brings in one level of users unless their own
    /// InverseOwner is included too.
    /// </summary>
    [InverseProperty("Owner")]
    public virtual ICollection<UsersEntity> InverseOwner { get; set; } = new List<UsersEntity>();

    [InverseProperty("User")]
    public virtual ICollection<PackagesEntity> Packages { get; set; } = new List<PackagesEntity>();

    [InverseProperty("User")]
    public virtual ICollection<PasswordsShareHistoryEntity> PasswordsShareHistory { get; set; } = new List<PasswordsShareHistoryEntity>();

    [InverseProperty("User")]
    public virtual ICollection<PeerInvitationsEntity> PeerInvitations { get; set; } = new List<PeerInvitationsEntity>();

    [InverseProperty("Reseller")]
    public virtual ICollection<PeerRoleResharesEntity> PeerRoleReshares { get; set; } = new List<PeerRoleResharesEntity>();

    /// <summary>
    /// PendingActiveUserRequestsEntity has two user references, so two collections point at it.
    /// InverseProperty tells EF Core which reference each list belongs to; without it the two
    /// relationships would be ambiguous.
    /// </summary>
    [InverseProperty("ProcessedByUser")]
    public virtual ICollection<PendingActiveUserRequestsEntity> PendingActiveUserRequestsProcessedByUser { get; set; } = new List<PendingActiveUserRequestsEntity>();

    [InverseProperty("SubmittedByUser")]
    public virtual ICollection<PendingActiveUserRequestsEntity> PendingActiveUserRequestsSubmittedByUser { get; set; } = new List<PendingActiveUserRequestsEntity>();

    [InverseProperty("AccessUser")]
    public virtual ICollection<PrivilegedAccessManagementRequestEntity> PrivilegedAccessManagementRequest { get; set; } = new List<PrivilegedAccessManagementRequestEntity>();

    [InverseProperty("AccessUser")]
    public virtual ICollection<PrivilegedAccessManagementRequestHistoryEntity> PrivilegedAccessManagementRequestHistory { get; set; } = new List<PrivilegedAccessManagementRequestHistoryEntity>();

    /// <summary>
    /// Applies the same disambiguation as the pending request pair: one list follows
    /// ApprovedByNavigation and the other follows User on PtoRequestsEntity.
    /// </summary>
    [InverseProperty("ApprovedByNavigation")]
    public virtual ICollection<PtoRequestsEntity> PtoRequestsApprovedByNavigation { get; set; } = new List<PtoRequestsEntity>();

    [InverseProperty("User")]
    public virtual ICollection<PtoRequestsEntity> PtoRequestsUser { get; set; } = new List<PtoRequestsEntity>();

    [InverseProperty("User")]
    public virtual ICollection<PublicLinksEntity> PublicLinks { get; set; } = new List<PublicLinksEntity>();

    [InverseProperty("User")]
    public virtual ICollection<SchedulingGroupsEntity> SchedulingGroups { get; set; } = new List<SchedulingGroupsEntity>();

    [InverseProperty("User")]
    public virtual ICollection<ScreenConnectHelpersEntity> ScreenConnectHelpers { get; set; } = new List<ScreenConnectHelpersEntity>();

    [InverseProperty("User")]
    public virtual ICollection<SkillCertificationsEntity> SkillCertifications { get; set; } = new List<SkillCertificationsEntity>();

    [InverseProperty("User")]
    public virtual ICollection<SkillsetDefinitionsEntity> SkillsetDefinitions { get; set; } = new List<SkillsetDefinitionsEntity>();

    [InverseProperty("User")]
    public virtual ICollection<TicketBoardRoutingEntity> TicketBoardRouting { get; set; } = new List<TicketBoardRoutingEntity>();

    [InverseProperty("Editor")]
    public virtual ICollection<TimeEntriesEntity> TimeEntries { get; set; } = new List<TimeEntriesEntity>();

    [InverseProperty("Editor")]
    public virtual ICollection<TimeEntryPointsEntity> TimeEntryPoints { get; set; } = new List<TimeEntryPointsEntity>();

    [InverseProperty("User")]
    public virtual ICollection<UserInvitationsEntity> UserInvitations { get; set; } = new List<UserInvitationsEntity>();

    [InverseProperty("User")]
    public virtual ICollection<UserJwtRefreshTokensEntity> UserJwtRefreshTokens { get; set; } = new List<UserJwtRefreshTokensEntity>();

    [InverseProperty("User")]
    public virtual ICollection<UserPasswordsEntity> UserPasswords { get; set; } = new List<UserPasswordsEntity>();

    /// <summary>
    /// Holds UserSettingsEntity rows, each keyed by settings name and property name within this
    /// user.
    /// </summary>
    [InverseProperty("User")]
    public virtual ICollection<UserSettingsEntity> UserSettings { get; set; } = new List<UserSettingsEntity>();

    /// <summary>
    /// This collection and the next pair with the two skill tables. Each side of those
    /// relationships is required there, so every row in them belongs to exactly one user.
    /// </summary>
    [InverseProperty("User")]
    public virtual ICollection<UserSkillAssignmentsEntity> UserSkillAssignments { get; set; } = new List<UserSkillAssignmentsEntity>();

    [InverseProperty("User")]
    public virtual ICollection<UserSkillCertificationAssignmentsEntity> UserSkillCertificationAssignments { get; set; } = new List<UserSkillCertificationAssignmentsEntity>();

    [InverseProperty("User")]
    public virtual ICollection<UsersExternalLoginsEntity> UsersExternalLogins { get; set; } = new List<UsersExternalLoginsEntity>();

    [InverseProperty("User")]
    public virtual ICollection<UsersPAMShadowGroupEntity> UsersPAMShadowGroup { get; set; } = new List<UsersPAMShadowGroupEntity>();

    [InverseProperty("User")]
    public virtual ICollection<UsersPIMEligibleGroupsEntity> UsersPIMEligibleGroups { get; set; } = new List<UsersPIMEligibleGroupsEntity>();

    [InverseProperty("User")]
    public virtual ICollection<UsersPIMEligibleRolesEntity> UsersPIMEligibleRoles { get; set; } = new List<UsersPIMEligibleRolesEntity>();

    /// <summary>
    /// This single reference is paired with EcCustomersEntity.MerchantCustomer. No foreign-key
    /// property for it is declared on this class, and it stays null until it is loaded or set.
    /// </summary>
    [InverseProperty("MerchantCustomer")]
    public virtual EcCustomersEntity EcCustomers { get; set; }

    /// <summary>
    /// Reference to the owning user through OwnerID. It lacks the null! initialiser because the
    /// relationship is optional, and it is null for users without an owner.
    /// </summary>
    [ForeignKey("OwnerID")]
    [InverseProperty("InverseOwner")]
    public virtual UsersEntity Owner { get; set; }
}
