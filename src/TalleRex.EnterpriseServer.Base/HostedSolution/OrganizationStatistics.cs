namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// Allocated and used counts of an organization's resources (users, mailboxes, lists, domains, ...), for the organization and in total.
/// </summary>
public class OrganizationStatistics
{
    public int AllocatedUsers { get; set; }
    public int CreatedUsersCurrentOrganization { get; set; }
    public int CreatedUsers { get; set; }
    public int AllocatedMailboxes { get; set; }
    public int CreatedMailboxes { get; set; }
    public int CreatedMailboxesCurrentOrganization { get; set; }
    public int AllocatedMailboxRules { get; set; }
    public int CreatedMailboxRules { get; set; }
    public int CreatedMailboxRulesCurrentOrganization { get; set; }
    public int AllocatedContacts { get; set; }
    public int CreatedContacts { get; set; }
    public int CreatedContactsCurrentOrganization { get; set; }
    public int AllocatedDistributionLists { get; set; }
    public int CreatedDistributionLists { get; set; }
    public int CreatedDistributionListsCurrentOrganization { get; set; }
    public int AllocatedDynamicDistributionLists { get; set; }
    public int CreatedDynamicDistributionLists { get; set; }
    public int CreatedDynamicDistributionListsCurrentOrganization { get; set; }
    public int AllocatedPublicFolders { get; set; }
    public int CreatedPublicFoldersCurrentOrganization { get; set; }
    public int CreatedPublicFolders { get; set; }
    public int AllocatedDomains { get; set; }
    public int CreatedDomainsCurrentOrganization { get; set; }
    public int CreatedDomains { get; set; }
    public int AllocatedDiskSpace { get; set; }
    public int UsedDiskSpace { get; set; }
    public int UsedDiskSpaceCurrentOrganization { get; set; }
    public int AllocatedLitigationHoldSpace { get; set; }
    public int UsedLitigationHoldSpaceCurrentOrganization { get; set; }
    public int UsedLitigationHoldSpace { get; set; }
    public int AllocatedSharePointSiteCollections { get; set; }
    public int AllocatedSharePointSiteCollectionsSize { get; set; }
    public int CreatedSharePointSiteCollectionsCurrentOrganization { get; set; }
    public int CreatedSharePointSiteCollections { get; set; }
    public int AllocatedSharePointEnterpriseSiteCollections { get; set; }
    public int CreatedSharePointOnlineSiteCollections { get; set; }
    public int CreatedSharePointOnlineSiteCollectionsCurrentOrganization { get; set; }
    public int AllocatedSharePointEnterpriseSiteCollectionsSize { get; set; }
    public int CreatedSharePointEnterpriseSiteCollectionsCurrentOrganization { get; set; }
    public int CreatedSharePointEnterpriseSiteCollections { get; set; }
    public int CreatedSkypeForBusinessUsersCurrentOrganization { get; set; }
    public int CreatedSkypeForBusinessUsers { get; set; }
    public int AllocatedSkypeForBusinessUsers { get; set; }
    public int CreatedEnterpriseStorageFoldersCurrentOrganization { get; set; }
    public int CreatedEnterpriseStorageFolders { get; set; }
    public int AllocatedEnterpriseStorageFolders { get; set; }
    public int AllocatedEnterpriseStorageSpace { get; set; }
    public int CreatedEnterpriseStoragePersonalFoldersCurrentOrganization { get; set; }
    public int UsedEnterpriseStoragePersonalFoldersSpaces { get; set; }
    public int AllocatedEnterpriseStoragePersonalFoldersSpaces { get; set; }
    public int CreatedEnterpriseStoragePersonalFolders { get; set; }
    public int AllocatedEnterpriseStoragePersonalFolders { get; set; }
    public int UsedEnterpriseStorageSpaceCurrentOrganization { get; set; }
    public int UsedEnterpriseStorageSpace { get; set; }
    public int AllocatedGroups { get; set; }
    public int CreatedGroupsCurrentOrganization { get; set; }
    public int CreatedGroups { get; set; }
    public int AllocatedArchivingStorage { get; set; }
    public int AllocatedArchivingMailboxes { get; set; }
    public int CreatedArchivingMailboxes { get; set; }
    public int UsedArchingStorageCurrentOrganization { get; set; }
    public int UsedArchingStorage { get; set; }
    public int AllocatedSharedMailboxes { get; set; }
    public int CreatedSharedMailboxesCurrentOrganization { get; set; }
    public int CreatedSharedMailboxes { get; set; }
    public int AllocatedResourceMailboxes { get; set; }
    public int CreatedResourceMailboxesCurrentOrganization { get; set; }
    public int CreatedResourceMailboxes { get; set; }
    public int AllocatedDeletedUsers { get; set; }
    public int DeletedUsersCurrentOrganization { get; set; }
    public int DeletedUsers { get; set; }
    public int AllocatedDeletedUsersBackupStorageSpace { get; set; }
    public int UsedDeletedUsersBackupStorageSpace { get; set; }
    public int CreatedRdsServersCurrentOrganization { get; set; }
    public int CreatedRdsServers { get; set; }
    public int CreatedRdsCollectionsCurrentOrganization { get; set; }
    public int CreatedRdsCollections { get; set; }
    public int CreatedRdsUsersCurrentOrganization { get; set; }
    public int CreatedRdsUsers { get; set; }
    public int AllocatedRdsServers { get; set; }
    public int AllocatedRdsCollections { get; set; }
    public int AllocatedRdsUsers { get; set; }
    public int O365DomainsCurrentOrganization { get; set; }
    public int O365Domains { get; set; }
    public int O365UsersCurrentOrganization { get; set; }
    public int O365Users { get; set; }
    public int O365Groups { get; set; }
    public int O365SharedMailboxesCurrentOrganization { get; set; }
    public int O365SharedMailboxes { get; set; }
    public int O365ResourceMailboxesCurrentOrganization { get; set; }
    public int O365ResourceMailboxes { get; set; }
    public int O365UserMailboxesCurrentOrganization { get; set; }
    public int O365UserMailboxes { get; set; }
    public int AllocatedO365Domains { get; set; }
    public int AllocatedO365Users { get; set; }
    public int AllocatedO365Groups { get; set; }
    public int AllocatedO365SharedMailboxes { get; set; }
    public int AllocatedO365ResourceMailboxes { get; set; }
    public int AllocatedO365UserMailboxes { get; set; }
    public int CreatedJournalingRulesCurrentOrganization { get; set; }
    public int CreatedJournalingRules { get; set; }
    public int AllocatedJournalingRules { get; set; }
    public int CreatedDevicesCurrentOrganization { get; set; }
    public int CreatedDevices { get; set; }
    public int AllocatedDevices { get; set; }
    public int CreatedAdSyncUsersCurrentOrganization { get; set; }
    public int AllocatedAdSyncUsers { get; set; }
    public int CreatedAdSyncUsers { get; set; }
    public int CreatedSbrDomainsCurrentOrganization { get; set; }
    public int AllocatedSbrDomains { get; set; }
    public int CreatedSbrDomains { get; set; }
    public int CreatedTransportRulesCurrentOrganization { get; set; }
    public int AllocatedTransportRules { get; set; }
    public int CreatedTransportRules { get; set; }
    /// <summary>The organization's Microsoft 365 offer quotas (names "Mos.O." plus the offer id).</summary>
    public List<Packages.QuotaValueInfo> O365Offers { get; set; } = new List<Packages.QuotaValueInfo>();
    /// <summary>The organization's service level quotas (names "ServiceLevel." plus the level name).</summary>
    public List<Packages.QuotaValueInfo> ServiceLevels { get; set; } = new List<Packages.QuotaValueInfo>();
}
