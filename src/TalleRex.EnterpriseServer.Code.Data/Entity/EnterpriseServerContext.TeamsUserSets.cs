/*
 * Exposes a large group of entity sets, from OneDrive shortcuts through Windows Autopilot
 * templates, as properties of the Entity Framework Core database context. Each property is a query
 * root for one entity type. LINQ written against it is translated to SQL and runs only when the
 * results are enumerated. Entities loaded through it are tracked by the context, and SaveChanges
 * writes their changes back. The context finds these properties by reflection when it builds its
 * model and gives each one a DbSet instance when it is constructed, so callers never assign them.
 * Because all the sets live on one context, they share its change tracker and its rule of one
 * database operation at a time.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Data.Entity;

public partial class EnterpriseServerContext : DbContext
{
    /// <summary>
    /// No initializer is needed here, because the DbContext base constructor fills every public
    /// DbSet property that has a setter, so each of these is non-null once the context exists. The
    /// virtual modifier lets test doubles or proxies override a property to return a substitute
    /// set.
    /// </summary>
    public virtual DbSet<SharepointOnlineOneDriveShortcutUsersEntity> SharepointOnlineOneDriveShortcutUsers { get; set; }

    public virtual DbSet<SharepointOnlineOneDriveShortcutsEntity> SharepointOnlineOneDriveShortcuts { get; set; }

    public virtual DbSet<SharepointOnlineOneDriveShortcutSyncStatusEntity> SharepointOnlineOneDriveShortcutSyncStatus { get; set; }

    public virtual DbSet<SkillCertificationsEntity> SkillCertifications { get; set; }

    public virtual DbSet<SkillsetDefinitionsEntity> SkillsetDefinitions { get; set; }

    public virtual DbSet<SkillsetUpdateRequestEntity> SkillsetUpdateRequests { get; set; }

    public virtual DbSet<SkypeForBusinessUserPlansEntity> SkypeForBusinessUserPlans { get; set; }

    public virtual DbSet<SkypeForBusinessUsersEntity> SkypeForBusinessUsers { get; set; }

    public virtual DbSet<SmileBackDataHistoryEntity> SmileBackDataHistory { get; set; }

    /// <summary>
    /// By convention the property name becomes the default table name for its entity type. Renaming
    /// a property here can therefore change the table that EF targets, unless the mapping names the
    /// table explicitly.
    /// </summary>
    public virtual DbSet<StatesEntity> States { get; set; }

    public virtual DbSet<StorageMigrationFoldersEntity> StorageMigrationFolders { get; set; }

    public virtual DbSet<StorageSpaceFoldersEntity> StorageSpaceFolders { get; set; }

    public virtual DbSet<StorageSpaceLevelResourceGroupsEntity> StorageSpaceLevelResourceGroups { get; set; }

    public virtual DbSet<StorageSpaceLevelsEntity> StorageSpaceLevels { get; set; }

    public virtual DbSet<StorageSpacesEntity> StorageSpaces { get; set; }

    public virtual DbSet<StorageVolumesEntity> StorageVolumes { get; set; }

    public virtual DbSet<SupportServiceLevelsEntity> SupportServiceLevels { get; set; }

    public virtual DbSet<SupportServiceLevelsLicensesEntity> SupportServiceLevelsLicenses { get; set; }

    public virtual DbSet<SuspendedServiceItemsEntity> SuspendedServiceItems { get; set; }

    public virtual DbSet<SystemSettingsEntity> SystemSettings { get; set; }

    public virtual DbSet<TaggedItemsEntity> TaggedItems { get; set; }

    public virtual DbSet<TeamsCallParkPoliciesEntity> TeamsCallParkPolicies { get; set; }

    public virtual DbSet<TeamsCallerIdPoliciesEntity> TeamsCallerIdPolicies { get; set; }

    public virtual DbSet<TeamsCallingPoliciesEntity> TeamsCallingPolicies { get; set; }

    public virtual DbSet<TeamsChannelsPoliciesEntity> TeamsChannelsPolicies { get; set; }

    public virtual DbSet<TeamsDialPlansEntity> TeamsDialPlans { get; set; }

    public virtual DbSet<TeamsEmergencyCallRoutingPoliciesEntity> TeamsEmergencyCallRoutingPolicies { get; set; }

    public virtual DbSet<TeamsEmergencyCallingPoliciesEntity> TeamsEmergencyCallingPolicies { get; set; }

    public virtual DbSet<TeamsEmergencyNumbersEntity> TeamsEmergencyNumbers { get; set; }

    public virtual DbSet<TeamsMeetingBroadcastPoliciesEntity> TeamsMeetingBroadcastPolicies { get; set; }

    public virtual DbSet<TeamsMeetingPoliciesEntity> TeamsMeetingPolicies { get; set; }

    public virtual DbSet<TeamsMessagingPoliciesEntity> TeamsMessagingPolicies { get; set; }

    public virtual DbSet<TeamsNormalizationRulesEntity> TeamsNormalizationRules { get; set; }

    public virtual DbSet<TeamsOnlinePstnUsagesEntity> TeamsOnlinePstnUsages { get; set; }

    public virtual DbSet<TeamsOnlineVoiceRoutingPoliciesEntity> TeamsOnlineVoiceRoutingPolicies { get; set; }

    public virtual DbSet<TeamsUpdateManagementPoliciesEntity> TeamsUpdateManagementPolicies { get; set; }

    public virtual DbSet<TeamsUserPlansEntity> TeamsUserPlans { get; set; }

    public virtual DbSet<TeamsUsersEntity> TeamsUsers { get; set; }

    public virtual DbSet<TicketBoardRoutingEntity> TicketBoardRouting { get; set; }

    /// <summary>
    /// Adding or removing a set here changes the model that EF builds. The database schema must
    /// still match that model, or queries against the affected set fail when they execute.
    /// </summary>
    public virtual DbSet<TimeEntriesEntity> TimeEntries { get; set; }

    public virtual DbSet<TimeEntryLinksEntity> TimeEntryLinks { get; set; }

    public virtual DbSet<TimeEntryPointsEntity> TimeEntryPoints { get; set; }

    public virtual DbSet<UkgDeleteUserTicketsEntity> UkgDeleteUserTickets { get; set; }

    public virtual DbSet<UnallocatedIPAddressCommentEntity> UnallocatedIPAddressComment { get; set; }

    public virtual DbSet<UsedStorageSpacesEntity> UsedStorageSpaces { get; set; }

    public virtual DbSet<UserInvitationsEntity> UserInvitations { get; set; }

    /// <summary>
    /// Find on a set like this one first returns an entity with the given key that the context is
    /// already tracking, with no round trip. It queries the database only when no such entity is
    /// tracked.
    /// </summary>
    public virtual DbSet<UserJwtRefreshTokensEntity> UserJwtRefreshTokens { get; set; }

    public virtual DbSet<UserPasswordsEntity> UserPasswords { get; set; }

    public virtual DbSet<UserSettingsEntity> UserSettings { get; set; }

    public virtual DbSet<UserSkillAssignmentsEntity> UserSkillAssignments { get; set; }

    public virtual DbSet<UserSkillCertificationAssignmentsEntity> UserSkillCertificationAssignments { get; set; }

    public virtual DbSet<UserVerificationsEntity> UserVerifications { get; set; }

    public virtual DbSet<UsersEntity> Users { get; set; }

    /// <summary>
    /// UsersDecryptedEntity is a different type from UsersEntity, so the context tracks their
    /// instances separately even when their key values match. Saving a change through one set does
    /// not update an instance of the other that is already loaded.
    /// </summary>
    public virtual DbSet<UsersDecryptedEntity> UsersDecrypted { get; set; }

    public virtual DbSet<UsersExternalLoginsEntity> UsersExternalLogins { get; set; }

    public virtual DbSet<UsersPAMShadowGroupEntity> UsersPAMShadowGroup { get; set; }

    public virtual DbSet<UsersPIMEligibleGroupsEntity> UsersPIMEligibleGroups { get; set; }

    public virtual DbSet<UsersPIMEligibleRolesEntity> UsersPIMEligibleRoles { get; set; }

    public virtual DbSet<VeeamO365JobSessionLogsEntity> VeeamO365JobSessionLogs { get; set; }

    public virtual DbSet<VeeamO365JobSessionObjectsEntity> VeeamO365JobSessionObjects { get; set; }

    public virtual DbSet<VeeamO365JobSessionsEntity> VeeamO365JobSessions { get; set; }

    public virtual DbSet<VeeamO365JobsEntity> VeeamO365Jobs { get; set; }

    public virtual DbSet<VeeamO365ObjectsEntity> VeeamO365Objects { get; set; }

    public virtual DbSet<VeeamO365ReportsEntity> VeeamO365Reports { get; set; }

    public virtual DbSet<VerifiedIdCredentialsEntity> VerifiedIdCredentials { get; set; }

    public virtual DbSet<VerifiedIdPresentationsEntity> VerifiedIdPresentations { get; set; }

    public virtual DbSet<VersionsEntity> Versions { get; set; }

    public virtual DbSet<VirtualGroupsEntity> VirtualGroups { get; set; }

    public virtual DbSet<VirtualNetworksEntity> VirtualNetworks { get; set; }

    public virtual DbSet<VirtualServicesEntity> VirtualServices { get; set; }

    public virtual DbSet<VmTemplateValuesEntity> VmTemplateValues { get; set; }

    public virtual DbSet<VmTemplatesEntity> VmTemplates { get; set; }

    public virtual DbSet<VoicePbxOrgsEntity> VoicePbxOrgs { get; set; }

    public virtual DbSet<WebDavAccessTokensEntity> WebDavAccessTokens { get; set; }

    /// <summary>
    /// Queries through any of these sets track results by default. Read-only callers can add
    /// AsNoTracking to skip the identity lookup and the snapshot kept for change detection.
    /// </summary>
    public virtual DbSet<WebDavCacheEntity> WebDavCache { get; set; }

    public virtual DbSet<WebDavCacheRegularEntity> WebDavCacheRegular { get; set; }

    public virtual DbSet<WebDavPortalInstancesEntity> WebDavPortalInstances { get; set; }

    public virtual DbSet<WebDavPortalUsersSettingsEntity> WebDavPortalUsersSettings { get; set; }

    public virtual DbSet<WebrootSitesEntity> WebrootSites { get; set; }

    public virtual DbSet<WebsitesStoppedByCustomerSuspendEntity> WebsitesStoppedByCustomerSuspend { get; set; }

    public virtual DbSet<WinAgentSettingsEntity> WinAgentSettings { get; set; }

    public virtual DbSet<WinAgentSettingsKeysEntity> WinAgentSettingsKeys { get; set; }

    public virtual DbSet<WinAgentSettingsValuesEntity> WinAgentSettingsValues { get; set; }

    /// <summary>
    /// The WinAgentSettingsValues sets each use their own entity type. Each one is therefore
    /// mapped, queried and tracked independently, and loading one never fills another.
    /// </summary>
    public virtual DbSet<WinAgentSettingsValuesDecryptedEntity> WinAgentSettingsValuesDecrypted { get; set; }

    public virtual DbSet<WinAgentSettingsValuesExpandedDecryptedEntity> WinAgentSettingsValuesExpandedDecrypted { get; set; }

    public virtual DbSet<WinAgentSettingsValuesFullDecryptedEntity> WinAgentSettingsValuesFullDecrypted { get; set; }

    public virtual DbSet<WindowsAutopilotTemplateEntity> WindowsAutopilotTemplate { get; set; }

    /// <summary>
    /// Like every set above, this entity type enters the model because a DbSet or other
    /// configuration refers to it. Removing this property drops the type from the model unless a
    /// navigation or explicit configuration still reaches it.
    /// </summary>
    public virtual DbSet<WindowsAutopilotTemplateLocaleListEntity> WindowsAutopilotTemplateLocaleList { get; set; }
}
