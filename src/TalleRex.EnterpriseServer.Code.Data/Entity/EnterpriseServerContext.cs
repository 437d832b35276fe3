/*
 * Exposes database entity sets as DbSet properties on an Entity Framework Core context, covering
 * connectors, user roles, devices, documents, domains, billing, email and Exchange data. When the
 * context is created, EF Core finds these public properties, adds their entity types to the model
 * and assigns each property a set instance. Callers query a set with LINQ, which runs against the
 * database only when enumerated. Entities they add, change or remove through any set are tracked
 * by the one shared context and written together only when SaveChanges is called. Each set maps to
 * a table whose name, by convention, is the property name unless the model configures another
 * mapping.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity
{
    using Microsoft.EntityFrameworkCore;
    using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

    public partial class EnterpriseServerContext : DbContext
    {
        /// <summary>
        /// The property is virtual so a mocking library or subclass can substitute the set in
        /// tests. The setter stays public because EF Core assigns the set instance itself when the
        /// context is constructed, so callers get a usable set without creating one.
        /// </summary>
        public virtual DbSet<ExchangeAccountConnectorSettingsEntity> ExchangeAccountConnectorSettings { get; set; }
        /// <summary>
        /// The table name comes from the property name by convention, so this set expects a table
        /// named ConnectorLicenses. Renaming the property changes the expected table unless the
        /// name is configured explicitly.
        /// </summary>
        public virtual DbSet<ConnectorLicenseEntity> ConnectorLicenses { get; set; }
        public virtual DbSet<ConnectorUserLicenseEntity> ConnectorUserLicenses { get; set; }
        /// <summary>
        /// The property name is singular, unlike most of its neighbours, so the conventional table
        /// name is ConnectorSyncState and not ConnectorSyncStates. Keep such names as they are
        /// unless the table mapping is also set in configuration.
        /// </summary>
        public virtual DbSet<ConnectorSyncStateEntity> ConnectorSyncState { get; set; }
        public virtual DbSet<ConnectorUserSettingsEntity> ConnectorUserSettings { get; set; }
        /// <summary>
        /// Removing an entity through this or any other set only marks it as deleted in the change
        /// tracker. The row is deleted when SaveChanges runs, and that call can fail on constraints
        /// defined in the database.
        /// </summary>
        public virtual DbSet<ConnectorSuspendedLicenseEntity> ConnectorSuspendedLicenses { get; set; }
        public virtual DbSet<ConnectorUserStorageEntity> ConnectorUserStorage { get; set; }
        public virtual DbSet<ConnectorSharedStorageEntity> ConnectorSharedStorage { get; set; }
        public virtual DbSet<ConnectorStoragePositionEntity> ConnectorStoragePosition { get; set; }
        public virtual DbSet<ConnectorSsoStateEntity> ConnectorSsoState { get; set; }
        /// <summary>
        /// All sets share one context instance. A DbContext does not support concurrent operations,
        /// so two awaited queries on different sets of the same instance must run one after the
        /// other, not in parallel.
        /// </summary>
        public virtual DbSet<ConnectorAccessGroupMemberEntity> ConnectorAccessGroupMembers { get; set; }
        public virtual DbSet<ConnectorAccessGroupStateEntity> ConnectorAccessGroupState { get; set; }
        public virtual DbSet<ConnectorSuspendedAccessGroupEntity> ConnectorSuspendedAccessGroups { get; set; }
        /// <summary>
        /// Queries through a set track returned entities by default. A read-only lookup keeps every
        /// returned row in the change tracker until the context is disposed, unless the query uses
        /// AsNoTracking or the tracking behaviour is changed.
        /// </summary>
        public virtual DbSet<CountriesEntity> Countries { get; set; }
        public virtual DbSet<UserRoleDListsEntity> UserRoleDLists { get; set; }
        public virtual DbSet<UserRoleFullAccessUsersEntity> UserRoleFullAccessUsers { get; set; }
        public virtual DbSet<UserRoleGroupsEntity> UserRoleGroups { get; set; }
        public virtual DbSet<UserRoleLicensesEntity> UserRoleLicenses { get; set; }
        public virtual DbSet<UserRoleMicrosoft365GroupsEntity> UserRoleMicrosoft365Groups { get; set; }
        public virtual DbSet<UserRoleRdsCollectionsEntity> UserRoleRdsCollections { get; set; }
        public virtual DbSet<UserRoleSendAsUsersEntity> UserRoleSendAsUsers { get; set; }
        public virtual DbSet<UserRoleSendOnBehalfUsersEntity> UserRoleSendOnBehalfUsers { get; set; }
        public virtual DbSet<UserRoleShareFoldersEntity> UserRoleShareFolders { get; set; }
        public virtual DbSet<UserRoleSharePointPermissionsEntity> UserRoleSharePointPermissions { get; set; }
        /// <summary>
        /// EF Core does not load rows from the other UserRole sets when rows are read from this
        /// set. Related data appears only through navigations the model defines, loaded with
        /// Include or another configured loading mode.
        /// </summary>
        public virtual DbSet<UserRolesEntity> UserRoles { get; set; }
        public virtual DbSet<UserRoleIntuneAppsOrgsEntity> UserRoleIntuneAppsOrgs { get; set; }
        public virtual DbSet<UserRoleAssignmentsEntity> UserRoleAssignments { get; set; }
        /// <summary>
        /// Find on a set looks in the change tracker first and queries the database only on a miss.
        /// An entity changed but not yet saved in this context is returned as changed.
        /// </summary>
        public virtual DbSet<UserRoleAssignmentHistoryEntity> UserRoleAssignmentHistory { get; set; }
        public virtual DbSet<UserRoleComplianceStatusEntity> UserRoleComplianceStatus { get; set; }
        public virtual DbSet<CustomFieldsEntity> CustomFields { get; set; }
        public virtual DbSet<CustomersPendingForDeleteEntity> CustomersPendingForDelete { get; set; }
        public virtual DbSet<DataCollectionRulesEntity> DataCollectionRules { get; set; }
        public virtual DbSet<DeletedPeersEntity> DeletedPeers { get; set; }
        /// <summary>
        /// Device and the other Device-prefixed sets below are separate entity types, each with its
        /// own tracked instances. If two of them map to the same rows, a change saved through one
        /// shows in the other only after that entity is queried again.
        /// </summary>
        public virtual DbSet<DeviceEntity> Device { get; set; }
        public virtual DbSet<DeviceActiveUsersEntity> DeviceActiveUsers { get; set; }
        public virtual DbSet<DeviceActiveUsersHistoryEntity> DeviceActiveUsersHistory { get; set; }
        public virtual DbSet<DeviceAzureAdMigrationLogEntity> DeviceAzureAdMigrationLog { get; set; }
        public virtual DbSet<DeviceBackupJobEntity> DeviceBackupJob { get; set; }
        public virtual DbSet<DeviceBackupJobSessionEntity> DeviceBackupJobSession { get; set; }
        public virtual DbSet<DeviceBackupObjectEntity> DeviceBackupObject { get; set; }
        public virtual DbSet<DeviceBackupObjectHistoryEntity> DeviceBackupObjectHistory { get; set; }
        public virtual DbSet<DeviceBackupReportObjectEntity> DeviceBackupReportObject { get; set; }
        public virtual DbSet<DeviceBackupReportObjectCopyEntity> DeviceBackupReportObjectCopy { get; set; }
        public virtual DbSet<DeviceBackupReportObjectCopyRestorePointEntity> DeviceBackupReportObjectCopyRestorePoint { get; set; }
        public virtual DbSet<DeviceBackupRestorePointEntity> DeviceBackupRestorePoint { get; set; }
        public virtual DbSet<DeviceBackupStorageEntity> DeviceBackupStorage { get; set; }
        /// <summary>
        /// Adding an entity whose key is already tracked under the same entity type makes the
        /// context throw before anything is saved. Duplicate keys must be resolved before calling
        /// Add or Attach.
        /// </summary>
        public virtual DbSet<DeviceAppGroupEntity> DeviceAppGroups { get; set; }
        public virtual DbSet<DeviceAppGroupMemberEntity> DeviceAppGroupMembers { get; set; }
        public virtual DbSet<DeviceConnectionAlertStateEntity> DeviceConnectionAlertState { get; set; }
        public virtual DbSet<DeviceDiagnosticBundlesEntity> DeviceDiagnosticBundles { get; set; }
        public virtual DbSet<DeviceLogMailRequestsEntity> DeviceLogMailRequests { get; set; }
        public virtual DbSet<DeviceDiagnosticAnalysesEntity> DeviceDiagnosticAnalyses { get; set; }
        public virtual DbSet<DeviceDiagnosticFindingSignaturesEntity> DeviceDiagnosticFindingSignatures { get; set; }
        public virtual DbSet<DeviceDiagnosisTicketsEntity> DeviceDiagnosisTickets { get; set; }
        public virtual DbSet<DeviceAutoDeepDiveStateEntity> DeviceAutoDeepDiveState { get; set; }
        public virtual DbSet<DeviceDiagnosticAnalysisFeedbackEntity> DeviceDiagnosticAnalysisFeedback { get; set; }
        /// <summary>
        /// DeviceFull, DeviceInfo, DeviceInfoNoLock, DeviceInfoView and DeviceItemView are distinct
        /// types exposed as distinct sets. Code that reads one and writes another gets no automatic
        /// consistency between them from the context.
        /// </summary>
        public virtual DbSet<DeviceFullEntity> DeviceFull { get; set; }
        public virtual DbSet<DeviceInfoEntity> DeviceInfo { get; set; }
        public virtual DbSet<DeviceInfoNoLockEntity> DeviceInfoNoLock { get; set; }
        public virtual DbSet<DeviceInfoViewEntity> DeviceInfoView { get; set; }
        public virtual DbSet<DeviceItemViewEntity> DeviceItemView { get; set; }
        public virtual DbSet<DeviceLocalGroupEntity> DeviceLocalGroup { get; set; }
        public virtual DbSet<DeviceLocalUserEntity> DeviceLocalUser { get; set; }
        public virtual DbSet<DeviceLocalUserMemberOfEntity> DeviceLocalUserMemberOf { get; set; }
        public virtual DbSet<DeviceLowVeeamDiskSpaceEntity> DeviceLowVeeamDiskSpace { get; set; }
        public virtual DbSet<DeviceRemoteAccessUsersEntity> DeviceRemoteAccessUsers { get; set; }
        public virtual DbSet<DeviceSettingsMappingEntity> DeviceSettingsMapping { get; set; }
        public virtual DbSet<DeviceSettingsViewEntity> DeviceSettingsView { get; set; }
        public virtual DbSet<DeviceUsersEntity> DeviceUsers { get; set; }
        public virtual DbSet<DeviceViewEntity> DeviceView { get; set; }
        /// <summary>
        /// A single SaveChanges writes pending changes across all sets in one transaction by
        /// default. A failure on a Documents row therefore also rolls back changes made in the same
        /// call through other sets.
        /// </summary>
        public virtual DbSet<DocumentIndexStateEntity> DocumentIndexState { get; set; }
        public virtual DbSet<DocumentsEntity> Documents { get; set; }
        public virtual DbSet<DocumentsLogEntity> DocumentsLog { get; set; }
        public virtual DbSet<DomainDnsRecordsEntity> DomainDnsRecords { get; set; }
        public virtual DbSet<DomainRegistrarDomainsEntity> DomainRegistrarDomains { get; set; }
        public virtual DbSet<DomainRegistrarShoppersEntity> DomainRegistrarShoppers { get; set; }
        public virtual DbSet<DomainRegistrarTopLevelDomainsEntity> DomainRegistrarTopLevelDomains { get; set; }
        public virtual DbSet<DomainsEntity> Domains { get; set; }
        public virtual DbSet<DomainsAccessTokensEntity> DomainsAccessTokens { get; set; }
        public virtual DbSet<EcCustomersEntity> EcCustomers { get; set; }
        /// <summary>
        /// EcCustomersDecrypted and the later Decrypted sets are separate entity types from their
        /// base-named counterparts. The context tracks and saves each of them independently of the
        /// matching base set.
        /// </summary>
        public virtual DbSet<EcCustomersDecryptedEntity> EcCustomersDecrypted { get; set; }
        public virtual DbSet<EcInvoiceItemsEntity> EcInvoiceItems { get; set; }
        public virtual DbSet<EcInvoiceItemsDecryptedEntity> EcInvoiceItemsDecrypted { get; set; }
        public virtual DbSet<EcInvoicePaymentsEntity> EcInvoicePayments { get; set; }
        public virtual DbSet<EcInvoiceTermsEntity> EcInvoiceTerms { get; set; }
        public virtual DbSet<EcInvoicesEntity> EcInvoices { get; set; }
        public virtual DbSet<EcNexusAddressesEntity> EcNexusAddresses { get; set; }
        public virtual DbSet<EcPaidInvoiceItemsEntity> EcPaidInvoiceItems { get; set; }
        public virtual DbSet<EcPaidInvoicesEntity> EcPaidInvoices { get; set; }
        public virtual DbSet<EcPaymentProfileTransactionAttachmentsEntity> EcPaymentProfileTransactionAttachments { get; set; }
        public virtual DbSet<EcPaymentProfileTransactionsEntity> EcPaymentProfileTransactions { get; set; }
        public virtual DbSet<EcPaymentProfilesEntity> EcPaymentProfiles { get; set; }
        public virtual DbSet<EcPaymentProfilesDecryptedEntity> EcPaymentProfilesDecrypted { get; set; }
        public virtual DbSet<EcPaymentTransactionsEntity> EcPaymentTransactions { get; set; }
        public virtual DbSet<EcProductCategoriesEntity> EcProductCategories { get; set; }
        public virtual DbSet<EcProductPriceQuantityIntervalsEntity> EcProductPriceQuantityIntervals { get; set; }
        public virtual DbSet<EcProductPricesEntity> EcProductPrices { get; set; }
        /// <summary>
        /// The underscore is part of the property name, so the conventional table name is
        /// EcProductPrices_bak. It is a separate entity type from EcProductPrices.
        /// </summary>
        public virtual DbSet<EcProductPrices_bakEntity> EcProductPrices_bak { get; set; }
        public virtual DbSet<EcProductsEntity> EcProducts { get; set; }
        public virtual DbSet<EcSubscriptionBillingAddressesEntity> EcSubscriptionBillingAddresses { get; set; }
        public virtual DbSet<EcSubscriptionOverriddenPriceEntity> EcSubscriptionOverriddenPrice { get; set; }
        public virtual DbSet<EcSubscriptionsEntity> EcSubscriptions { get; set; }
        public virtual DbSet<EcSubscriptionsPackageDataEntity> EcSubscriptionsPackageData { get; set; }
        public virtual DbSet<EcSubscriptionsPriceDataEntity> EcSubscriptionsPriceData { get; set; }
        public virtual DbSet<EcTransactionAttachmentsEntity> EcTransactionAttachments { get; set; }
        public virtual DbSet<EcTransactionsEntity> EcTransactions { get; set; }
        public virtual DbSet<EcTransactionsDecryptedEntity> EcTransactionsDecrypted { get; set; }
        /// <summary>
        /// EF Core also runs queries through sets it only reaches by navigation. This property just
        /// gives callers a direct entry point and adds EmailRouteConnectorsEntity to the model even
        /// if no other type refers to it.
        /// </summary>
        public virtual DbSet<EmailRouteConnectorsEntity> EmailRouteConnectors { get; set; }
        public virtual DbSet<EmailSecurityRouteEntity> EmailSecurityRoute { get; set; }
        public virtual DbSet<EmailSignatureGroupsEntity> EmailSignatureGroups { get; set; }
        public virtual DbSet<EmailSignaturesEntity> EmailSignatures { get; set; }
        public virtual DbSet<EmailSignatureAccountsEntity> EmailSignatureAccounts { get; set; }
        public virtual DbSet<EmployeeLockedWeeksEntity> EmployeeLockedWeeks { get; set; }
        public virtual DbSet<EnterpriseFoldersOwaPermissionsEntity> EnterpriseFoldersOwaPermissions { get; set; }
        public virtual DbSet<ExchangeAccountDailyJournalEmailEnabledEntity> ExchangeAccountDailyJournalEmailEnabled { get; set; }
        public virtual DbSet<ExchangeAccountEmailAddressesEntity> ExchangeAccountEmailAddresses { get; set; }
        public virtual DbSet<ExchangeAccountPasswordResetStateEntity> ExchangeAccountPasswordResetState { get; set; }
        public virtual DbSet<ExchangeAccountPasswordResetStateArchiveEntity> ExchangeAccountPasswordResetStateArchive { get; set; }
        public virtual DbSet<ExchangeAccountUkgSettingsEntity> ExchangeAccountUkgSettings { get; set; }
        /// <summary>
        /// ExchangeAccounts, its Decrypted and DecryptedFull counterparts, and the archive and
        /// deleted sets each map one entity type. Choose the set whose type matches the columns
        /// needed, because a query returns only the properties of that type.
        /// </summary>
        public virtual DbSet<ExchangeAccountsEntity> ExchangeAccounts { get; set; }
        public virtual DbSet<ExchangeAccountsArchivesEntity> ExchangeAccountsArchives { get; set; }
        public virtual DbSet<ExchangeAccountsDecryptedEntity> ExchangeAccountsDecrypted { get; set; }
        public virtual DbSet<ExchangeAccountsDecryptedFullEntity> ExchangeAccountsDecryptedFull { get; set; }
        public virtual DbSet<ExchangeAccountsExternalLoginsEntity> ExchangeAccountsExternalLogins { get; set; }
        public virtual DbSet<ExchangeAccountsPasswordChangeRequestsEntity> ExchangeAccountsPasswordChangeRequests { get; set; }
        public virtual DbSet<ExchangeDeletedAccountsEntity> ExchangeDeletedAccounts { get; set; }
        public virtual DbSet<ExchangeDisclaimersEntity> ExchangeDisclaimers { get; set; }
        public virtual DbSet<ExchangeDynamicDistributionGroupEntity> ExchangeDynamicDistributionGroup { get; set; }
        public virtual DbSet<ExchangeMailboxAutomaticRulesEntity> ExchangeMailboxAutomaticRules { get; set; }
        public virtual DbSet<ExchangeMailboxPlanRetentionPolicyTagsEntity> ExchangeMailboxPlanRetentionPolicyTags { get; set; }
        public virtual DbSet<ExchangeMailboxPlansEntity> ExchangeMailboxPlans { get; set; }
        public virtual DbSet<ExchangeMailboxRulesEntity> ExchangeMailboxRules { get; set; }
        public virtual DbSet<ExchangeMailboxesStatisticsEntity> ExchangeMailboxesStatistics { get; set; }
        public virtual DbSet<ExchangeOnlineMailboxAutomaticRulesEntity> ExchangeOnlineMailboxAutomaticRules { get; set; }
        public virtual DbSet<ExchangeOrganizationDomainsEntity> ExchangeOrganizationDomains { get; set; }
        public virtual DbSet<ExchangeOrganizationSettingsEntity> ExchangeOrganizationSettings { get; set; }
        /// <summary>
        /// Each entity type here appears in exactly one DbSet property. Adding a second property
        /// for the same type would give two access points to the same model entry rather than a
        /// separate table.
        /// </summary>
        public virtual DbSet<ExchangeOrganizationsEntity> ExchangeOrganizations { get; set; }
    }
}
