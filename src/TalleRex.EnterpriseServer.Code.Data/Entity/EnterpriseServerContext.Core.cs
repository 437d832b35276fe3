/*
 * Exposes the Entity Framework Core context for the enterprise server database: a constructor that
 * takes configured options, and one DbSet property per entity type. EF Core finds each DbSet by
 * reflection, adds its entity type to the model and assigns the property when the context is
 * built. Callers query a set with LINQ and stage inserts, updates and deletes through the same
 * sets until SaveChanges writes them. All sets share one change tracker and one connection, so an
 * instance should serve one unit of work on one thread at a time.
 */
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Data.Entity;

#nullable disable
public partial class EnterpriseServerContext : DbContext
{
    /// <summary>
    /// The options carry the database provider, connection string and any interceptors, and handing
    /// them to the base constructor lets the same class run against whatever store the host
    /// configures, for example through AddDbContext in dependency injection or an in-memory or
    /// SQLite setup in tests. The generic options type ties them to this context, so options built
    /// for another context type will not compile here.
    /// </summary>
    public EnterpriseServerContext(DbContextOptions<EnterpriseServerContext> options) : base(options) { }

    /// <summary>
    /// Every set is virtual, so a subclass or a mocking library can override it to serve test data
    /// without a database. By EF Core convention a set's table name comes from the property name,
    /// not the entity class, unless the model maps it otherwise. Renaming any property below can
    /// therefore change the table that queries and migrations target.
    /// </summary>
    public virtual DbSet<AccessItemsEntity> AccessItems { get; set; }
    /// <summary>
    /// A LINQ query on a set sends nothing to the database until it is enumerated, for example by
    /// ToList or First. Entities it returns are tracked by default, so edits to them are written on
    /// the next SaveChanges; a read-only caller can use AsNoTracking to skip that bookkeeping.
    /// </summary>
    public virtual DbSet<AccessTokensEntity> AccessTokens { get; set; }
    public virtual DbSet<DocumentationAccessRequestsEntity> DocumentationAccessRequests { get; set; }
    public virtual DbSet<AdditionalGroupsEntity> AdditionalGroups { get; set; }
    public virtual DbSet<AgentModelsEntity> AgentModels { get; set; }
    public virtual DbSet<AlertsActionGroupsEntity> AlertsActionGroups { get; set; }
    public virtual DbSet<AlertsActivityLogAlertTemplatesEntity> AlertsActivityLogAlertTemplates { get; set; }
    public virtual DbSet<AlertsEmailReceiversEntity> AlertsEmailReceivers { get; set; }
    public virtual DbSet<AlertsLogAlertActionTemplatesEntity> AlertsLogAlertActionTemplates { get; set; }
    public virtual DbSet<AlertsMetricAlertTemplatesEntity> AlertsMetricAlertTemplates { get; set; }
    public virtual DbSet<AlertsMetricCriteriasEntity> AlertsMetricCriterias { get; set; }
    public virtual DbSet<AlertsSavedSearchesEntity> AlertsSavedSearches { get; set; }
    public virtual DbSet<AlertsTemplatesEntity> AlertsTemplates { get; set; }
    public virtual DbSet<AntivirusInfectedHistoryEntity> AntivirusInfectedHistory { get; set; }
    public virtual DbSet<AntivirusScanHistoryEntity> AntivirusScanHistory { get; set; }
    public virtual DbSet<ApplicationsEntity> Applications { get; set; }
    public virtual DbSet<ApplicationsWithBlockedUpdatesEntity> ApplicationsWithBlockedUpdates { get; set; }
    public virtual DbSet<ArchiveEnabledMailboxesEntity> ArchiveEnabledMailboxes { get; set; }
    public virtual DbSet<ArchiveTransferLogEntity> ArchiveTransferLog { get; set; }
    public virtual DbSet<AssetManagerArchivedAssetLogsEntity> AssetManagerArchivedAssetLogs { get; set; }
    public virtual DbSet<AssetManagerArchivedAssetPropertiesEntity> AssetManagerArchivedAssetProperties { get; set; }
    public virtual DbSet<AssetManagerArchivedAssetTagsEntity> AssetManagerArchivedAssetTags { get; set; }
    public virtual DbSet<AssetManagerArchivedAssetsEntity> AssetManagerArchivedAssets { get; set; }
    public virtual DbSet<AssetManagerAssetPredecessorPropertiesEntity> AssetManagerAssetPredecessorProperties { get; set; }
    public virtual DbSet<AssetManagerAssetPredecessorsEntity> AssetManagerAssetPredecessors { get; set; }
    public virtual DbSet<AssetManagerAssetPropertiesEntity> AssetManagerAssetProperties { get; set; }
    public virtual DbSet<AssetManagerAssetTypePropertiesEntity> AssetManagerAssetTypeProperties { get; set; }
    public virtual DbSet<AssetManagerAssetTypesEntity> AssetManagerAssetTypes { get; set; }
    public virtual DbSet<AssetManagerAssetsEntity> AssetManagerAssets { get; set; }
    public virtual DbSet<AssetManagerCategoriesEntity> AssetManagerCategories { get; set; }
    public virtual DbSet<AssetManagerDeviceMappingEntity> AssetManagerDeviceMapping { get; set; }
    public virtual DbSet<AssetManagerDeviceMappingPropertyEntity> AssetManagerDeviceMappingProperty { get; set; }
    public virtual DbSet<AssetManagerSectionsEntity> AssetManagerSections { get; set; }
    public virtual DbSet<AssetsLogEntity> AssetsLog { get; set; }
    /// <summary>
    /// AuditLog, AuditLogArchive and AuditLogDecrypted use three distinct entity classes, so EF
    /// Core treats them as separate entity types, each with its own mapping and change tracking.
    /// Moving a row from one set to another means removing one entity and adding a new instance of
    /// the other type, not changing a property.
    /// </summary>
    public virtual DbSet<AuditLogEntity> AuditLog { get; set; }
    public virtual DbSet<AuditLogArchiveEntity> AuditLogArchive { get; set; }
    public virtual DbSet<AuditLogDecryptedEntity> AuditLogDecrypted { get; set; }
    public virtual DbSet<AuditLogSourcesEntity> AuditLogSources { get; set; }
    public virtual DbSet<AuditLogTasksEntity> AuditLogTasks { get; set; }
    public virtual DbSet<AutomationConnectorRedirectUrisEntity> AutomationConnectorRedirectUris { get; set; }
    public virtual DbSet<AutomationConnectorsEntity> AutomationConnectors { get; set; }
    public virtual DbSet<AzureAccountStatementsEntity> AzureAccountStatements { get; set; }
    public virtual DbSet<AzureAdditionalSubscriptionsEntity> AzureAdditionalSubscriptions { get; set; }
    public virtual DbSet<AzureAppConsentApprovalRequestEntity> AzureAppConsentApprovalRequest { get; set; }
    public virtual DbSet<EmailActionApprovalRequestEntity> EmailActionApprovalRequest { get; set; }
    public virtual DbSet<GuardedActionExecutionEntity> GuardedActionExecution { get; set; }
    public virtual DbSet<SocIncidentInvestigationEntity> SocIncidentInvestigation { get; set; }
    /// <summary>
    /// Property names in this file mix singular forms such as this one and plural forms such as
    /// AzureApplicationCatalog's neighbours ending in s. Keep each name as it stands, since the
    /// conventional table name follows it exactly.
    /// </summary>
    public virtual DbSet<AzureApplicationActiveTicketsEntity> AzureApplicationActiveTickets { get; set; }
    public virtual DbSet<AzureApplicationCatalogEntity> AzureApplicationCatalog { get; set; }
    public virtual DbSet<AzureApplicationConsentScanStateEntity> AzureApplicationConsentScanState { get; set; }
    public virtual DbSet<AzureApplicationGroupEntity> AzureApplicationGroup { get; set; }
    public virtual DbSet<AzureApplicationGroupMemberEntity> AzureApplicationGroupMember { get; set; }
    public virtual DbSet<AzureApplicationTenantLinkEntity> AzureApplicationTenantLink { get; set; }
    public virtual DbSet<AzureBackupsProtectedItemAzureFileSharesEntity> AzureBackupsProtectedItemAzureFileShares { get; set; }
    public virtual DbSet<AzureBackupsProtectedItemBackupAgentsEntity> AzureBackupsProtectedItemBackupAgents { get; set; }
    public virtual DbSet<AzureBackupsProtectedItemDpmsEntity> AzureBackupsProtectedItemDpms { get; set; }
    public virtual DbSet<AzureBackupsProtectedItemMicrosoft365BackupsEntity> AzureBackupsProtectedItemMicrosoft365Backups { get; set; }
    public virtual DbSet<AzureBackupsProtectedItemReplicationItemsEntity> AzureBackupsProtectedItemReplicationItems { get; set; }
    public virtual DbSet<AzureBackupsProtectedItemSqlsEntity> AzureBackupsProtectedItemSqls { get; set; }
    public virtual DbSet<AzureBackupsProtectedItemStorageEntity> AzureBackupsProtectedItemStorage { get; set; }
    public virtual DbSet<AzureBackupsProtectedItemVmsEntity> AzureBackupsProtectedItemVms { get; set; }
    public virtual DbSet<AzureBackupsProtectedItemsEntity> AzureBackupsProtectedItems { get; set; }
    public virtual DbSet<AzureBackupsProtectedItemsSettingsEntity> AzureBackupsProtectedItemsSettings { get; set; }
    public virtual DbSet<AzureConsumedReportByResourcesCacheEntity> AzureConsumedReportByResourcesCache { get; set; }
    public virtual DbSet<AzureConsumedReportCacheEntity> AzureConsumedReportCache { get; set; }
    public virtual DbSet<AzureDefenderMachineEntity> AzureDefenderMachine { get; set; }
    public virtual DbSet<AzureDefenderMachineDeviceLastSeenEntity> AzureDefenderMachineDeviceLastSeen { get; set; }
    public virtual DbSet<AzureDefenderMachineIpEntity> AzureDefenderMachineIp { get; set; }
    public virtual DbSet<AzureDefenderMachineRecommendationEntity> AzureDefenderMachineRecommendation { get; set; }
    public virtual DbSet<AzureDefenderMachineTagEntity> AzureDefenderMachineTag { get; set; }
    public virtual DbSet<AzureDefenderMachineVulnerabilityEntity> AzureDefenderMachineVulnerability { get; set; }
    public virtual DbSet<AzureDefenderRecommendationEntity> AzureDefenderRecommendation { get; set; }
    public virtual DbSet<AzureDefenderRecommendationThreatsEntity> AzureDefenderRecommendationThreats { get; set; }
    public virtual DbSet<AzureDefenderRecommendationVulnerabilitiesEntity> AzureDefenderRecommendationVulnerabilities { get; set; }
    public virtual DbSet<AzureDefenderVulnerabilityEntity> AzureDefenderVulnerability { get; set; }
    public virtual DbSet<AzureEcInvoiceItemsEntity> AzureEcInvoiceItems { get; set; }
    public virtual DbSet<AzureEcInvoicesEntity> AzureEcInvoices { get; set; }
    public virtual DbSet<AzureGuestUsersExpirationEntity> AzureGuestUsersExpiration { get; set; }
    public virtual DbSet<AzureLogAnalyticsWorkspacesEntity> AzureLogAnalyticsWorkspaces { get; set; }
    public virtual DbSet<AzureOffersEntity> AzureOffers { get; set; }
    public virtual DbSet<AzurePlanUtilizationRecordAccountsDataEntity> AzurePlanUtilizationRecordAccountsData { get; set; }
    public virtual DbSet<AzurePlanUtilizationRecordsEntity> AzurePlanUtilizationRecords { get; set; }
    public virtual DbSet<AzureRateCardMeterRatesEntity> AzureRateCardMeterRates { get; set; }
    public virtual DbSet<AzureRateCardMeterTagsEntity> AzureRateCardMeterTags { get; set; }
    public virtual DbSet<AzureRateCardMetersEntity> AzureRateCardMeters { get; set; }
    public virtual DbSet<AzureRateCardMetersWithEffectiveDateRegionEntity> AzureRateCardMetersWithEffectiveDateRegion { get; set; }
    public virtual DbSet<AzureRateCardsEntity> AzureRateCards { get; set; }
    public virtual DbSet<AzureSubscriptionsEntity> AzureSubscriptions { get; set; }
    public virtual DbSet<AzureUsersSyncResultEntity> AzureUsersSyncResult { get; set; }
    public virtual DbSet<AzureUtilizationRecordAccountsDataEntity> AzureUtilizationRecordAccountsData { get; set; }
    public virtual DbSet<AzureUtilizationRecordInfoFieldsEntity> AzureUtilizationRecordInfoFields { get; set; }
    public virtual DbSet<AzureUtilizationRecordTagsEntity> AzureUtilizationRecordTags { get; set; }
    public virtual DbSet<AzureUtilizationRecordsEntity> AzureUtilizationRecords { get; set; }
    /// <summary>
    /// Changes staged across several sets, such as these four, are sent by one SaveChanges call. On
    /// relational providers that call runs in a single transaction by default, so either all of the
    /// staged rows persist or, on failure, none do and the exception reaches the caller.
    /// </summary>
    public virtual DbSet<BackgroundTaskLogsEntity> BackgroundTaskLogs { get; set; }
    public virtual DbSet<BackgroundTaskParametersEntity> BackgroundTaskParameters { get; set; }
    public virtual DbSet<BackgroundTaskStackEntity> BackgroundTaskStack { get; set; }
    public virtual DbSet<BackgroundTasksEntity> BackgroundTasks { get; set; }
    public virtual DbSet<CacheAllocatedQuotasEntity> CacheAllocatedQuotas { get; set; }
    public virtual DbSet<CertificatesEntity> Certificates { get; set; }
    public virtual DbSet<CertificatesHistoryEntity> CertificatesHistory { get; set; }
    public virtual DbSet<CertificatesLogEntity> CertificatesLog { get; set; }
    public virtual DbSet<CertificationSkillsetAssignmentsEntity> CertificationSkillsetAssignments { get; set; }
    public virtual DbSet<CheckInApprovalRequestsEntity> CheckInApprovalRequests { get; set; }
    public virtual DbSet<CheckInHistoryEntity> CheckInHistory { get; set; }
    public virtual DbSet<CheckInHistoryCustomersEntity> CheckInHistoryCustomers { get; set; }
    public virtual DbSet<CheckInHistoryTicketsEntity> CheckInHistoryTickets { get; set; }
    /// <summary>
    /// Find on a set looks in the change tracker before querying the database, so a second Find for
    /// the same key in the same context returns the already loaded instance, including any unsaved
    /// edits.
    /// </summary>
    public virtual DbSet<ChocoSourcePackagesEntity> ChocoSourcePackages { get; set; }
    public virtual DbSet<ChocoSourcesEntity> ChocoSources { get; set; }
    public virtual DbSet<CloudAgreementAcceptancesEntity> CloudAgreementAcceptances { get; set; }
    public virtual DbSet<ClustersEntity> Clusters { get; set; }
    /// <summary>
    /// Add marks an entity as Added and Remove marks it as Deleted, but neither touches the
    /// database until SaveChanges. Removing an entity that was never loaded or attached first
    /// attaches it and then marks it for deletion.
    /// </summary>
    public virtual DbSet<CommentsEntity> Comments { get; set; }
    public virtual DbSet<ConnectWiseDomainDkimSignatureEntity> ConnectWiseDomainDkimSignature { get; set; }
    public virtual DbSet<ConnectWiseDomainEmailSecurityConfigurationEntity> ConnectWiseDomainEmailSecurityConfiguration { get; set; }
    public virtual DbSet<ConnectWiseDomainIncorrectDnsServersEntity> ConnectWiseDomainIncorrectDnsServers { get; set; }
    public virtual DbSet<ConnectWiseDomainNonCompliantDmarcRecordsEntity> ConnectWiseDomainNonCompliantDmarcRecords { get; set; }
    public virtual DbSet<ConnectWiseDomainRecordsDoesNotExistEntity> ConnectWiseDomainRecordsDoesNotExist { get; set; }
    public virtual DbSet<ConnectWiseEmailSecurityAlertEntity> ConnectWiseEmailSecurityAlert { get; set; }
    public virtual DbSet<ConnectWiseExpiringAppleCertificateEntity> ConnectWiseExpiringAppleCertificate { get; set; }
    public virtual DbSet<ConnectWiseExpiringAppleVppTokenEntity> ConnectWiseExpiringAppleVppToken { get; set; }
    public virtual DbSet<ConnectWiseGlobalAdminWithoutMfaEntity> ConnectWiseGlobalAdminWithoutMfa { get; set; }
    public virtual DbSet<ConnectWiseIncidentEntity> ConnectWiseIncident { get; set; }
    public virtual DbSet<ConnectWiseIntuneSettingEntity> ConnectWiseIntuneSetting { get; set; }
    public virtual DbSet<ConnectWiseMissingO365UserTicketEntity> ConnectWiseMissingO365UserTicket { get; set; }
    public virtual DbSet<ConnectWiseOrganizationLocationEntity> ConnectWiseOrganizationLocation { get; set; }
    public virtual DbSet<ConnectWiseOversizedMailboxEntity> ConnectWiseOversizedMailbox { get; set; }
    public virtual DbSet<ConnectWiseRiskDetectionTicketsEntity> ConnectWiseRiskDetectionTickets { get; set; }
    public virtual DbSet<ConnectWiseRiskySignInEntity> ConnectWiseRiskySignIn { get; set; }
    public virtual DbSet<ConnectWiseRiskyUserEntity> ConnectWiseRiskyUser { get; set; }
    public virtual DbSet<ConnectWiseSecurityComplianceBaselinePolicyTicketEntity> ConnectWiseSecurityComplianceBaselinePolicyTicket { get; set; }
    public virtual DbSet<ConnectWiseSecurityRecommendationEntity> ConnectWiseSecurityRecommendation { get; set; }
    public virtual DbSet<ConnectWiseTicketsEntity> ConnectWiseTickets { get; set; }
    /// <summary>
    /// The property is plural while its entity class is singular. Under the default convention the
    /// table name is taken from this property, so it is the property name, not the class name, that
    /// must stay stable for existing data to be found.
    /// </summary>
    public virtual DbSet<ConnectorConnectionEntity> ConnectorConnections { get; set; }
}
#nullable enable
