/*
 * Gathers quota figures for an organization's services into one flat object: two lists of quota
 * entries, then, for each service, an allocated limit beside created or used counts. Most counts
 * come in pairs, a plain total and a CurrentOrganization variant of the same quantity, so a view
 * can show both next to the allocation. All counters are non-nullable ints, so any value left
 * unset reads as 0, not as missing.
 */
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Dto.Packages;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization
{
    public class OrganizationStatisticsUi
    {
        /// <summary>
        /// Starts as an empty list, as does ServiceLevels, so callers can add or enumerate without
        /// a null check unless a setter replaces it with null.
        /// </summary>
        public List<QuotaValueInfoUi> O365Offers { get; set; } = new List<QuotaValueInfoUi>();
        public List<QuotaValueInfoUi> ServiceLevels { get; set; } = new List<QuotaValueInfoUi>();

        #region Exchange Users

        /// <summary>
        /// AllocatedUsers has CreatedUsers and CreatedUsersCurrentOrganization beside it; this
        /// Allocated/Created/CurrentOrganization triple repeats through the class.
        /// </summary>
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

        /// <summary>
        /// Disk space uses Used instead of Created for the consumed side; no unit is fixed here, so
        /// Allocated and Used must be read in the same unit.
        /// </summary>
        public int AllocatedDiskSpace { get; set; }

        public int UsedDiskSpace { get; set; }

        public int UsedDiskSpaceCurrentOrganization { get; set; }

        /// <summary>
        /// Litigation hold space has the same Allocated/Used/UsedCurrentOrganization shape as disk
        /// space.
        /// </summary>
        public int AllocatedLitigationHoldSpace { get; set; }

        public int UsedLitigationHoldSpaceCurrentOrganization { get; set; }

        public int UsedLitigationHoldSpace { get; set; }

        #endregion

        #region Number of Org objects
        #region Share point

        public int AllocatedSharePointSiteCollections { get; set; }

        /// <summary>
        /// A size quota next to the count quota; SharePoint and SharePoint Enterprise each carry
        /// both a count and a size allocation.
        /// </summary>
        public int AllocatedSharePointSiteCollectionsSize { get; set; }

        public int CreatedSharePointSiteCollectionsCurrentOrganization { get; set; }

        public int CreatedSharePointSiteCollections { get; set; }

        public int AllocatedSharePointEnterpriseSiteCollections { get; set; }

        /// <summary>
        /// SharePoint Online has created counts but no Allocated counterpart in this class.
        /// </summary>
        public int CreatedSharePointOnlineSiteCollections { get; set; }

        public int CreatedSharePointOnlineSiteCollectionsCurrentOrganization { get; set; }

        public int AllocatedSharePointEnterpriseSiteCollectionsSize { get; set; }

        public int CreatedSharePointEnterpriseSiteCollectionsCurrentOrganization { get; set; }

        public int CreatedSharePointEnterpriseSiteCollections { get; set; }

        #endregion

        #region Skype For Business

        public int CreatedSkypeForBusinessUsersCurrentOrganization { get; set; }

        public int CreatedSkypeForBusinessUsers { get; set; }

        public int AllocatedSkypeForBusinessUsers { get; set; }

        #endregion

        #region Enterprise Storage

        public int CreatedEnterpriseStorageFoldersCurrentOrganization { get; set; }

        public int CreatedEnterpriseStorageFolders { get; set; }

        public int AllocatedEnterpriseStorageFolders { get; set; }

        /// <summary>
        /// Enterprise storage mixes folder counts with space figures; the Allocated and Used space
        /// fields pair up, and the personal-folder space has no CurrentOrganization variant.
        /// </summary>
        public int AllocatedEnterpriseStorageSpace { get; set; }

        public int CreatedEnterpriseStoragePersonalFoldersCurrentOrganization { get; set; }

        public int UsedEnterpriseStoragePersonalFoldersSpaces { get; set; }

        public int AllocatedEnterpriseStoragePersonalFoldersSpaces { get; set; }

        public int CreatedEnterpriseStoragePersonalFolders { get; set; }

        public int AllocatedEnterpriseStoragePersonalFolders { get; set; }

        public int UsedEnterpriseStorageSpaceCurrentOrganization { get; set; }

        public int UsedEnterpriseStorageSpace { get; set; }

        #endregion

        #region Groups

        public int AllocatedGroups { get; set; }

        public int CreatedGroupsCurrentOrganization { get; set; }

        public int CreatedGroups { get; set; }

        #endregion

        #region Exchange Archiving

        public int AllocatedArchivingStorage { get; set; }

        public int AllocatedArchivingMailboxes { get; set; }

        public int CreatedArchivingMailboxes { get; set; }

        /// <summary>
        /// Archiving storage has Allocated and Used figures, and archiving mailboxes have Allocated
        /// and Created, but there is no CurrentOrganization count for the mailboxes.
        /// </summary>
        public int UsedArchingStorageCurrentOrganization { get; set; }

        public int UsedArchingStorage { get; set; }


        /// <summary>
        /// Shared and resource mailboxes sit inside the Exchange Archiving region but keep the
        /// usual Allocated/Created/CurrentOrganization triple.
        /// </summary>
        public int AllocatedSharedMailboxes { get; set; }

        public int CreatedSharedMailboxesCurrentOrganization { get; set; }

        public int CreatedSharedMailboxes { get; set; }


        public int AllocatedResourceMailboxes { get; set; }

        public int CreatedResourceMailboxesCurrentOrganization { get; set; }

        public int CreatedResourceMailboxes { get; set; }

        /// <summary>
        /// Deleted users drop the Created prefix: DeletedUsers and DeletedUsersCurrentOrganization
        /// are the counts set against AllocatedDeletedUsers.
        /// </summary>
        public int AllocatedDeletedUsers { get; set; }
        public int DeletedUsersCurrentOrganization { get; set; }
        public int DeletedUsers { get; set; }

        /// <summary>
        /// Backup storage for deleted users has only an allocated and a used total, with no
        /// per-organization figure.
        /// </summary>
        public int AllocatedDeletedUsersBackupStorageSpace { get; set; }

        public int UsedDeletedUsersBackupStorageSpace { get; set; }
        #endregion
        #endregion


        #region RDS

        /// <summary>
        /// RDS keeps the triple for servers, collections and users, with the created figures listed
        /// before the three allocations.
        /// </summary>
        public int CreatedRdsServersCurrentOrganization { get; set; }

        public int CreatedRdsServers { get; set; }

        public int CreatedRdsCollectionsCurrentOrganization { get; set; }

        public int CreatedRdsCollections { get; set; }

        public int CreatedRdsUsersCurrentOrganization { get; set; }

        public int CreatedRdsUsers { get; set; }

        public int AllocatedRdsServers { get; set; }

        public int AllocatedRdsCollections { get; set; }

        public int AllocatedRdsUsers { get; set; }

        #endregion

        #region O365

        /// <summary>
        /// Office 365 counts carry no Created prefix; each Allocated O365 field below matches one
        /// of these totals.
        /// </summary>
        public int O365DomainsCurrentOrganization { get; set; }

        public int O365Domains { get; set; }

        public int O365UsersCurrentOrganization { get; set; }

        public int O365Users { get; set; }

        /// <summary>
        /// O365Groups is the one Office 365 total with no CurrentOrganization variant.
        /// </summary>
        public int O365Groups { get; set; }

        public int O365SharedMailboxesCurrentOrganization { get; set; }

        public int O365SharedMailboxes { get; set; }

        public int O365ResourceMailboxesCurrentOrganization { get; set; }

        public int O365ResourceMailboxes { get; set; }

        public int O365UserMailboxesCurrentOrganization { get; set; }

        public int O365UserMailboxes { get; set; }


        /// <summary>
        /// Allocations for the six Office 365 categories counted above, in the same order.
        /// </summary>
        public int AllocatedO365Domains { get; set; }

        public int AllocatedO365Users { get; set; }

        public int AllocatedO365Groups { get; set; }

        public int AllocatedO365SharedMailboxes { get; set; }

        public int AllocatedO365ResourceMailboxes { get; set; }

        public int AllocatedO365UserMailboxes { get; set; }

        #endregion

        #region BlackBerry for Office 365

        #region Journaling Rules

        /// <summary>
        /// Journaling rules, devices and the Telrivan counts are all nested inside the BlackBerry
        /// for Office 365 region.
        /// </summary>
        public int CreatedJournalingRulesCurrentOrganization { get; set; }

        public int CreatedJournalingRules { get; set; }

        public int AllocatedJournalingRules { get; set; }

        #endregion

        #region Devices

        /// <summary>
        /// Devices repeat the Created/CurrentOrganization/Allocated pattern used for journaling
        /// rules.
        /// </summary>
        public int CreatedDevicesCurrentOrganization { get; set; }

        public int CreatedDevices { get; set; }

        public int AllocatedDevices { get; set; }

        #endregion

        #region Telrivan

        /// <summary>
        /// The three quotas in this region, AdSync users, Sbr domains and transport rules, each
        /// list the CurrentOrganization count first, then the allocation, then the total.
        /// </summary>
        public int CreatedAdSyncUsersCurrentOrganization { get; set; }

        public int AllocatedAdSyncUsers { get; set; }

        public int CreatedAdSyncUsers { get; set; }

        public int CreatedSbrDomainsCurrentOrganization { get; set; }

        public int AllocatedSbrDomains { get; set; }

        public int CreatedSbrDomains { get; set; }

        public int CreatedTransportRulesCurrentOrganization { get; set; }

        public int AllocatedTransportRules { get; set; }

        public int CreatedTransportRules { get; set; }

        #endregion

        #endregion
    }
}
