/*
 * Declares part of an Entity Framework Core context: one DbSet property per entity type, each
 * giving LINQ query access and add, update and remove tracking for that type's rows. EF Core
 * discovers entity types through these properties when it builds the model, and it assigns each
 * public settable DbSet property when the context is constructed, so callers can use them without
 * null checks. Queries built on a set run against the database only when enumerated, and changes
 * made through a set reach the database only when SaveChanges is called on the same context
 * instance. The class is partial, so the compiler merges its other declarations with this one into
 * a single context type.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.Extensions.Logging;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Data.Entity;

public partial class EnterpriseServerContext : DbContext
{
    /// <summary>
    /// Every property here has the same shape: public, virtual and settable. Because it is virtual,
    /// a derived context or a mocking library can override a set to supply test data. The public
    /// setter is what lets EF Core assign the set when the context is constructed.
    /// </summary>
    public virtual DbSet<ExchangeRetentionPolicyTagsEntity> ExchangeRetentionPolicyTags { get; set; }

    public virtual DbSet<ExchangeTransportRuleEntity> ExchangeTransportRule { get; set; }

    /// <summary>
    /// When mapping does not name a table, EF Core's convention uses the DbSet property name as the
    /// table name. Renaming a property such as this one can therefore point the entity at a
    /// different table unless an explicit table name is configured.
    /// </summary>
    public virtual DbSet<FilesEntity> Files { get; set; }

    public virtual DbSet<GalleryAlbumEntity> GalleryAlbum { get; set; }

    public virtual DbSet<GalleryImageInfoEntity> GalleryImageInfo { get; set; }

    public virtual DbSet<GdapTicketsEntity> GdapTickets { get; set; }

    public virtual DbSet<GeneralAccessTokensEntity> GeneralAccessTokens { get; set; }

    public virtual DbSet<GlobalDnsRecordsEntity> GlobalDnsRecords { get; set; }

    /// <summary>
    /// Sets whose names share a prefix, like these, are still separate entity types. Any keys or
    /// relationships between them come from the entity classes and the model configuration, not
    /// from their placement next to each other.
    /// </summary>
    public virtual DbSet<HostingPlanQuotasEntity> HostingPlanQuotas { get; set; }

    public virtual DbSet<HostingPlanResourcesEntity> HostingPlanResources { get; set; }

    public virtual DbSet<HostingPlansEntity> HostingPlans { get; set; }

    public virtual DbSet<IPAddressesEntity> IPAddresses { get; set; }

    public virtual DbSet<IntuneAgentlessDeviceProfileEntity> IntuneAgentlessDeviceProfile { get; set; }

    public virtual DbSet<IntuneAgentlessDeviceProfileSettingEntity> IntuneAgentlessDeviceProfileSetting { get; set; }

    /// <summary>
    /// Building a Where or Select on a set sends nothing to the database. The query runs when it is
    /// enumerated, for example by ToList, First or foreach, and it runs again each time it is
    /// enumerated.
    /// </summary>
    public virtual DbSet<IntuneAppsEntity> IntuneApps { get; set; }

    public virtual DbSet<IntuneAppsOrgsEntity> IntuneAppsOrgs { get; set; }

    public virtual DbSet<IntuneComplianceAgentlessProfileEntity> IntuneComplianceAgentlessProfile { get; set; }

    public virtual DbSet<IntuneComplianceAgentlessProfileSettingsEntity> IntuneComplianceAgentlessProfileSettings { get; set; }

    public virtual DbSet<IntuneComplianceProfileEntity> IntuneComplianceProfile { get; set; }

    public virtual DbSet<IntuneComplianceProfileSettingsEntity> IntuneComplianceProfileSettings { get; set; }

    public virtual DbSet<IntuneComplianceSettingEntity> IntuneComplianceSetting { get; set; }

    public virtual DbSet<IntuneDeviceTemplateEntity> IntuneDeviceTemplate { get; set; }

    public virtual DbSet<IntuneDeviceTemplateSettingEntity> IntuneDeviceTemplateSetting { get; set; }

    public virtual DbSet<IntuneEspOrganizationProfileEntity> IntuneEspOrganizationProfile { get; set; }

    public virtual DbSet<IntuneEspProfileEntity> IntuneEspProfile { get; set; }

    public virtual DbSet<IntuneEspProfileAssignmentEntity> IntuneEspProfileAssignment { get; set; }

    public virtual DbSet<IntuneSettingsCatalogEntity> IntuneSettingsCatalog { get; set; }

    public virtual DbSet<IntuneSettingsCatalogDependencyEntity> IntuneSettingsCatalogDependency { get; set; }

    public virtual DbSet<IpGeolocationDataEntity> IpGeolocationData { get; set; }

    public virtual DbSet<ManageEngineSdpConnectWiseMappingEntity> ManageEngineSdpConnectWiseMapping { get; set; }

    public virtual DbSet<ManageEngineSdpConnectWiseTicketEntity> ManageEngineSdpConnectWiseTicket { get; set; }

    public virtual DbSet<ManageEngineSdpConnectWiseTicketNoteEntity> ManageEngineSdpConnectWiseTicketNote { get; set; }

    public virtual DbSet<ManagedDeviceEntity> ManagedDevice { get; set; }

    public virtual DbSet<McpServersEntity> McpServers { get; set; }

    public virtual DbSet<MicrosoftProductsEntity> MicrosoftProducts { get; set; }

    public virtual DbSet<MicrosoftProductsServicePlansEntity> MicrosoftProductsServicePlans { get; set; }

    public virtual DbSet<MicrosoftServicePlanEntity> MicrosoftServicePlan { get; set; }

    public virtual DbSet<MissedMailboxItemClassesEntity> MissedMailboxItemClasses { get; set; }

    public virtual DbSet<MissedMailboxItemContentsEntity> MissedMailboxItemContents { get; set; }

    public virtual DbSet<NotesEntity> Notes { get; set; }

    public virtual DbSet<NotesLogEntity> NotesLog { get; set; }

    public virtual DbSet<NotificationGroupsEntity> NotificationGroups { get; set; }

    public virtual DbSet<O365OfferPriceEntity> O365OfferPrice { get; set; }

    public virtual DbSet<O365OfferResourceGroupsEntity> O365OfferResourceGroups { get; set; }

    public virtual DbSet<O365OffersEntity> O365Offers { get; set; }

    public virtual DbSet<O365OffersHierarchyEntity> O365OffersHierarchy { get; set; }

    public virtual DbSet<O365ResourceGroupsEntity> O365ResourceGroups { get; set; }

    public virtual DbSet<O365SubscriptionOpportunitiesEntity> O365SubscriptionOpportunities { get; set; }

    /// <summary>
    /// A property's position in this list has no bearing on how EF Core maps or queries it. New
    /// sets can go anywhere in the class without changing behaviour.
    /// </summary>
    public virtual DbSet<MailboxLicenseOpportunitiesEntity> MailboxLicenseOpportunities { get; set; }

    public virtual DbSet<SharePointOnlineStorageOpportunityEntity> SharePointOnlineStorageOpportunities { get; set; }

    public virtual DbSet<SharePointOnlineStorageTicketEntity> SharePointOnlineStorageTickets { get; set; }

    public virtual DbSet<O365UserLicensesEntity> O365UserLicenses { get; set; }

    public virtual DbSet<O365UserRolesEntity> O365UserRoles { get; set; }

    /// <summary>
    /// By default, entities returned by a query on any set are tracked by this context. Reading
    /// many rows without AsNoTracking keeps each one in the change tracker for the lifetime of the
    /// context instance.
    /// </summary>
    public virtual DbSet<ObjectAuditLogEntity> ObjectAuditLog { get; set; }

    public virtual DbSet<Office365OfferReferencesEntity> Office365OfferReferences { get; set; }

    public virtual DbSet<Office365ServiceLevelOfferUpgradesEntity> Office365ServiceLevelOfferUpgrades { get; set; }

    public virtual DbSet<OperationSystemsEntity> OperationSystems { get; set; }

    public virtual DbSet<OperationSystemFamiliesEntity> OperationSystemFamilies { get; set; }

    public virtual DbSet<OrganizationLocationsEntity> OrganizationLocations { get; set; }

    public virtual DbSet<OrganizationMcpServersEntity> OrganizationMcpServers { get; set; }

    public virtual DbSet<OrganizationServiceLevelsEntity> OrganizationServiceLevels { get; set; }

    public virtual DbSet<OrganizationUserPropertiesEntity> OrganizationUserProperties { get; set; }

    public virtual DbSet<PAMRequestShadowGroupEntity> PAMRequestShadowGroup { get; set; }

    public virtual DbSet<PackageAddonsEntity> PackageAddons { get; set; }

    public virtual DbSet<PackageAddonsHistoryEntity> PackageAddonsHistory { get; set; }

    public virtual DbSet<PackageIPAddressesEntity> PackageIPAddresses { get; set; }

    public virtual DbSet<PackageQuotasEntity> PackageQuotas { get; set; }

    public virtual DbSet<PackageResourcesEntity> PackageResources { get; set; }

    public virtual DbSet<PackageServicesEntity> PackageServices { get; set; }

    public virtual DbSet<PackageServicesViewEntity> PackageServicesView { get; set; }

    public virtual DbSet<PackageSettingsEntity> PackageSettings { get; set; }

    /// <summary>
    /// Adding an entity to a set only marks it as Added in the change tracker. The insert, and any
    /// key the database generates, appear only after SaveChanges succeeds. If SaveChanges throws,
    /// the tracked changes stay pending on the context.
    /// </summary>
    public virtual DbSet<PackagesEntity> Packages { get; set; }

    public virtual DbSet<PackagesBandwidthEntity> PackagesBandwidth { get; set; }

    public virtual DbSet<PackagesDiskspaceEntity> PackagesDiskspace { get; set; }

    public virtual DbSet<PackagesTreeCacheEntity> PackagesTreeCache { get; set; }

    /// <summary>
    /// Remove on a set marks the entity as Deleted, and the row is deleted at SaveChanges.
    /// Dependent rows are then deleted or have their foreign keys cleared, according to the delete
    /// behaviour configured for the relationship.
    /// </summary>
    public virtual DbSet<PamRequestEntraGroupsEntity> PamRequestEntraGroups { get; set; }

    public virtual DbSet<PamRequestEntraRolesEntity> PamRequestEntraRoles { get; set; }

    public virtual DbSet<PartnerInvoiceItemsEntity> PartnerInvoiceItems { get; set; }

    public virtual DbSet<PartnerInvoicesEntity> PartnerInvoices { get; set; }

    public virtual DbSet<PasswordsEntity> Passwords { get; set; }

    public virtual DbSet<PasswordsHistoryEntity> PasswordsHistory { get; set; }

    public virtual DbSet<PasswordsLogEntity> PasswordsLog { get; set; }

    public virtual DbSet<PasswordsShareHistoryEntity> PasswordsShareHistory { get; set; }

    public virtual DbSet<PbxTenantsEntity> PbxTenants { get; set; }

    public virtual DbSet<PeerInvitationsEntity> PeerInvitations { get; set; }

    public virtual DbSet<PeerRoleModulesEntity> PeerRoleModules { get; set; }

    public virtual DbSet<PeerRoleResharesEntity> PeerRoleReshares { get; set; }

    public virtual DbSet<PeerRolesEntity> PeerRoles { get; set; }

    public virtual DbSet<PendingActiveUserRequestConnectWiseTicketsEntity> PendingActiveUserRequestConnectWiseTickets { get; set; }

    public virtual DbSet<PendingActiveUserRequestsEntity> PendingActiveUserRequests { get; set; }

    /// <summary>
    /// Here the property name is plural while the entity type name is singular. Code reaches these
    /// rows through the property name exactly as declared. Under the default naming convention, the
    /// table name also follows this plural form.
    /// </summary>
    public virtual DbSet<PendingSubscriptionQuantityEntity> PendingSubscriptionQuantities { get; set; }

    public virtual DbSet<PimAuthorizationRequiredItemsEntity> PimAuthorizationRequiredItems { get; set; }

    public virtual DbSet<PimEligibleEntraGroupsEntity> PimEligibleEntraGroups { get; set; }

    public virtual DbSet<PrivateIPAddressesEntity> PrivateIPAddresses { get; set; }

    public virtual DbSet<PrivilegedAccessManagementRequestEntity> PrivilegedAccessManagementRequest { get; set; }

    public virtual DbSet<PrivilegedAccessManagementRequestHistoryEntity> PrivilegedAccessManagementRequestHistory { get; set; }

    /// <summary>
    /// Find on a set checks entities already tracked by this context before it queries the
    /// database. It can therefore return an in-memory instance that carries unsaved changes, and it
    /// returns null when no row has the given key.
    /// </summary>
    public virtual DbSet<ProvidersEntity> Providers { get; set; }

    public virtual DbSet<PublicSuffixListEntity> PublicSuffixList { get; set; }

    public virtual DbSet<PstEDiscoverySearchRequestsEntity> PstEDiscoverySearchRequests { get; set; }

    public virtual DbSet<PtoRequestsEntity> PtoRequests { get; set; }

    public virtual DbSet<PublicLinksEntity> PublicLinks { get; set; }

    public virtual DbSet<PublicLinksHistoryEntity> PublicLinksHistory { get; set; }

    public virtual DbSet<QuotasEntity> Quotas { get; set; }

    public virtual DbSet<RDPSettingsEntity> RDPSettings { get; set; }

    public virtual DbSet<RDSCertificatesEntity> RDSCertificates { get; set; }

    public virtual DbSet<RDSCollectionCustomSettingsEntity> RDSCollectionCustomSettings { get; set; }

    public virtual DbSet<RDSCollectionProfileDisksEntity> RDSCollectionProfileDisks { get; set; }

    public virtual DbSet<RDSCollectionSettingsEntity> RDSCollectionSettings { get; set; }

    public virtual DbSet<RDSCollectionUsersEntity> RDSCollectionUsers { get; set; }

    public virtual DbSet<RDSCollectionsEntity> RDSCollections { get; set; }

    public virtual DbSet<RDSMessagesEntity> RDSMessages { get; set; }

    public virtual DbSet<RDSServerApplicationsEntity> RDSServerApplications { get; set; }

    public virtual DbSet<RDSServerSettingsEntity> RDSServerSettings { get; set; }

    public virtual DbSet<RDSServersEntity> RDSServers { get; set; }

    public virtual DbSet<RemoteAdUsersEntity> RemoteAdUsers { get; set; }

    public virtual DbSet<RemoteAdUsersDecryptedEntity> RemoteAdUsersDecrypted { get; set; }

    public virtual DbSet<ResourceGroupDnsRecordsEntity> ResourceGroupDnsRecords { get; set; }

    public virtual DbSet<ResourceGroupsEntity> ResourceGroups { get; set; }

    public virtual DbSet<SSLCertificatesEntity> SSLCertificates { get; set; }

    /// <summary>
    /// A context and its sets must not run two operations at once. EF Core throws if a second query
    /// or save starts on the same context instance before the first completes, so concurrent work
    /// needs separate context instances.
    /// </summary>
    public virtual DbSet<ScheduleEntity> Schedule { get; set; }

    public virtual DbSet<ScheduleParametersEntity> ScheduleParameters { get; set; }

    public virtual DbSet<ScheduleTaskParametersEntity> ScheduleTaskParameters { get; set; }

    public virtual DbSet<ScheduleTaskViewConfigurationEntity> ScheduleTaskViewConfiguration { get; set; }

    public virtual DbSet<ScheduleTasksEntity> ScheduleTasks { get; set; }

    public virtual DbSet<SchedulerInstancesEntity> SchedulerInstances { get; set; }

    public virtual DbSet<SchedulingGroupsEntity> SchedulingGroups { get; set; }

    public virtual DbSet<ScreenConnectHelpersEntity> ScreenConnectHelpers { get; set; }

    public virtual DbSet<SecurityComplianceBaselinePolicySettingStateEntity> SecurityComplianceBaselinePolicySettingState { get; set; }

    public virtual DbSet<SecurityComplianceDataColumnEntity> SecurityComplianceDataColumn { get; set; }

    public virtual DbSet<SecurityComplianceDataColumnValueEntity> SecurityComplianceDataColumnValue { get; set; }

    public virtual DbSet<SecurityComplianceDataColumnValueHistoryEntity> SecurityComplianceDataColumnValueHistory { get; set; }

    public virtual DbSet<SenderBasedRoutingDomainsEntity> SenderBasedRoutingDomains { get; set; }

    public virtual DbSet<ServersEntity> Servers { get; set; }

    public virtual DbSet<ServiceDefaultPropertiesEntity> ServiceDefaultProperties { get; set; }

    public virtual DbSet<ServiceItemPropertiesEntity> ServiceItemProperties { get; set; }

    public virtual DbSet<ServiceItemTypesEntity> ServiceItemTypes { get; set; }

    /// <summary>
    /// Adding a DbSet property adds its entity type to the model. If the schema is maintained with
    /// EF Core migrations, a new or renamed property needs a matching migration, or queries on it
    /// fail while the table is absent.
    /// </summary>
    public virtual DbSet<ServiceItemsEntity> ServiceItems { get; set; }

    public virtual DbSet<ServicePAMShadowGroupEntity> ServicePAMShadowGroup { get; set; }

    public virtual DbSet<ServicePropertiesEntity> ServiceProperties { get; set; }

    public virtual DbSet<ServicesEntity> Services { get; set; }

    /// <summary>
    /// Removing a property here does not necessarily remove its entity type from the model. EF Core
    /// still includes a type that is reachable through navigation properties or that is configured
    /// during model building.
    /// </summary>
    public virtual DbSet<SharepointOnlineOneDriveShortcutOverrideEntity> SharepointOnlineOneDriveShortcutOverride { get; set; }
}
