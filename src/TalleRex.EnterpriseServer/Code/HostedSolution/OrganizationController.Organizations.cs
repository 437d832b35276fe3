using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Connectors;
using TalleRex.EnterpriseServer.Base.EmailTriage;
using TalleRex.EnterpriseServer.Base.o365;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Scheduling.Models;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Connectors;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// Organizations, their settings and domains, and their users as the panel keeps them. The directory's side goes to
/// the provider of the organization's service; the values the panel alone keeps (settings, service levels,
/// locations, deleted-user records) are written here.
/// </summary>
public partial class OrganizationController
{
    #region Organizations

    /// <summary>The organizations of the spaces the caller reaches.</summary>
    private IQueryable<ServiceItemsEntity> OrgItems() =>
        _db.ServiceItems.Where(i => _db.ExchangeOrganizations.Any(o => o.ItemID == i.ItemID));

    /// <summary>The organizations of the spaces of the user and of the users below it.</summary>
    private List<ServiceItemsEntity> OrgItemsOfUserTree(int userId)
    {
        var tree = Log.AuditLogController.UserTree(_db, userId).ToList();
        var packages = _db.Packages.Where(p => tree.Contains(p.UserID)).Select(p => p.PackageID).ToList();
        return OrgItems().Where(i => i.PackageID != null && packages.Contains(i.PackageID.Value)).OrderBy(i => i.ItemName).ToList();
    }

    public Organization[] GetAllOrganizations()
    {
        var userId = _security.IsAuthenticated ? _security.EffectiveUserId : 0;
        if (userId <= 0)
            throw new UnauthorizedAccessException("Organizations are read by a signed-in user.");
        return ToOrganizations(OrgItemsOfUserTree(userId)).ToArray();
    }

    public Organization[] GetAllOrganizationsByUserId(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return ToOrganizations(OrgItemsOfUserTree(userId)).ToArray();
    }

    public bool CheckOrgIdExists(string orgId) =>
        !string.IsNullOrWhiteSpace(orgId) && _db.ExchangeOrganizations.Any(o => o.OrganizationID == orgId.Trim());

    public int CreateOrganization(int packageId, string organizationID, string organizationName, string domainName, int? orgServiceLevelId)
    {
        var package = _db.Packages.FirstOrDefault(p => p.PackageID == packageId);
        if (package == null)
            return ErrorPackageNotFound;
        if (!_security.CanAccessUser(_db, package.UserID))
            return ErrorAccessDenied;
        organizationID = (organizationID ?? "").Trim();
        organizationName = (organizationName ?? "").Trim();
        domainName = (domainName ?? "").Trim().ToLowerInvariant();
        if (organizationID.Length == 0 || organizationName.Length == 0 || organizationID.Length > 128
            || organizationID.Any(c => !(char.IsLetterOrDigit(c) || c == '-' || c == '_' || c == '.')))
            return ErrorInvalidData;
        if (CheckOrgIdExists(organizationID))
            return ErrorOrgIdExists;
        var serviceId = OrgServiceId(packageId);
        if (serviceId == 0)
            return ErrorServiceNotFound;
        if (QuotaExceeded(packageId, OrgQuota, OrgItemsCount(packageId)))
            return ErrorQuotaExceeded;
        var domain = string.IsNullOrEmpty(domainName) ? null : SpaceDomain(packageId, domainName);
        if (!string.IsNullOrEmpty(domainName) && domain == null)
            return ErrorDomainNotFound;
        if (domain != null && _db.ExchangeOrganizationDomains.Any(d => d.DomainID == domain.DomainID))
            return ErrorDomainInUse;

        return InTask("CREATE_ORGANIZATION", organizationName, () =>
        {
            var org = OrgProxyOfService(serviceId).CreateOrganization(organizationID);
            if (domain != null && !string.IsNullOrEmpty(org?.DistinguishedName))
                OrgProxyOfService(serviceId).CreateOrganizationDomain(org.DistinguishedName, domain.DomainName);

            var isFirst = !OrgItems().Any(i => i.PackageID == packageId);
            var item = new ServiceItemsEntity
            {
                PackageID = packageId,
                ServiceID = serviceId,
                ItemTypeID = OrganizationItemTypeId(),
                ItemName = organizationName,
                CreatedDate = DateTime.UtcNow,
            };
            _db.ServiceItems.Add(item);
            _db.SaveChanges();
            _db.ExchangeOrganizations.Add(new ExchangeOrganizationsEntity { ItemID = item.ItemID, OrganizationID = organizationID });
            SetItemProperty(item.ItemID, nameof(Organization.OrganizationId), organizationID);
            SetItemProperty(item.ItemID, nameof(Organization.DistinguishedName), org?.DistinguishedName);
            SetItemProperty(item.ItemID, nameof(Organization.SecurityGroup), org?.SecurityGroup);
            SetItemProperty(item.ItemID, nameof(Organization.IsDefault), isFirst ? bool.TrueString : bool.FalseString);
            if (domain != null)
                _db.ExchangeOrganizationDomains.Add(new ExchangeOrganizationDomainsEntity
                {
                    ItemID = item.ItemID,
                    DomainID = domain.DomainID,
                    IsHost = true,
                    DomainTypeID = (int)ExchangeAcceptedDomainType.Authoritative,
                    MosDomainType = (int)MosDomainTypes.NotSet,
                });
            _db.SaveChanges();
            SetOrgSettings(item.ItemID, GeneralSettingsName, new OrganizationGeneralSettings { OrganizationServiceLevelId = orgServiceLevelId });
            _taskManager.Write($"Organization {organizationID} ({item.ItemID}) created in space {packageId}.");
            return item.ItemID;
        });
    }

    public DataSet GetRawOrganizationsPaged(int packageId, bool recursive, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        var rows = OrganizationRows(packageId, recursive)
            .Where(r => string.IsNullOrEmpty(filterColumn) ? Like(r.ItemName, filterValue) || Like(r.OrganizationID, filterValue) : Like(ColumnText(r, filterColumn), filterValue))
            .ToList();
        var sorted = SortBy(rows, string.IsNullOrEmpty(sortColumn) ? nameof(OrgRow.ItemName) : sortColumn);
        return ToDataSet(ToTable("Total", new[] { new { Total = rows.Count } }), ToTable("Organizations", Page(sorted, startRow, maximumRows)));
    }

    private sealed record OrgRow(int ItemID, string? ItemName, int PackageID, string? PackageName, int UserID, string? Username,
        string? OrganizationID, bool IsDefault, int ServiceID, DateTime? CreatedDate, int UsersCount, int DomainsCount);

    private List<OrgRow> OrganizationRows(int packageId, bool recursive)
    {
        var package = _db.Packages.FirstOrDefault(p => p.PackageID == packageId)
            ?? throw new InvalidOperationException($"Space {packageId} is not found.");
        _security.CheckUserAccess(_db, package.UserID);
        var packageIds = recursive ? Packages.PackageController.NestedPackageIds(_db, packageId) : new List<int> { packageId };
        var items = OrgItems().Where(i => i.PackageID != null && packageIds.Contains(i.PackageID.Value)).ToList();
        var ids = items.Select(i => i.ItemID).ToList();
        var orgIds = _db.ExchangeOrganizations.Where(o => ids.Contains(o.ItemID)).ToDictionary(o => o.ItemID, o => o.OrganizationID);
        var defaults = _db.ServiceItemProperties.Where(p => ids.Contains(p.ItemID) && p.PropertyName == nameof(Organization.IsDefault))
            .ToDictionary(p => p.ItemID, p => p.PropertyValue);
        var userTypes = UserAccountTypes.Select(t => (int)t).ToList();
        var users = _db.ExchangeAccounts.Where(a => ids.Contains(a.ItemID) && userTypes.Contains(a.AccountType))
            .GroupBy(a => a.ItemID).Select(g => new { g.Key, Count = g.Count() }).ToDictionary(g => g.Key, g => g.Count);
        var domains = _db.ExchangeOrganizationDomains.Where(d => ids.Contains(d.ItemID))
            .GroupBy(d => d.ItemID).Select(g => new { g.Key, Count = g.Count() }).ToDictionary(g => g.Key, g => g.Count);
        var spaces = (from p in _db.Packages
                      join u in _db.Users on p.UserID equals u.UserID
                      where packageIds.Contains(p.PackageID)
                      select new { p.PackageID, p.PackageName, p.UserID, u.Username }).ToDictionary(p => p.PackageID);
        return items.Select(i =>
        {
            var space = spaces.GetValueOrDefault(i.PackageID ?? 0);
            return new OrgRow(i.ItemID, i.ItemName, i.PackageID ?? 0, space?.PackageName, space?.UserID ?? 0, space?.Username,
                orgIds.GetValueOrDefault(i.ItemID), string.Equals(defaults.GetValueOrDefault(i.ItemID), bool.TrueString, StringComparison.OrdinalIgnoreCase),
                i.ServiceID ?? 0, i.CreatedDate, users.GetValueOrDefault(i.ItemID), domains.GetValueOrDefault(i.ItemID));
        }).OrderBy(r => r.ItemName).ToList();
    }

    public List<Organization> GetOrganizations(int packageId, bool recursive)
    {
        // A user with no space (its default space is 0) has no organizations.
        if (!_db.Packages.Any(p => p.PackageID == packageId))
            return [];
        var ids = OrganizationRows(packageId, recursive).Select(r => r.ItemID).ToList();
        return ToOrganizations(OrgItems().Where(i => ids.Contains(i.ItemID)).OrderBy(i => i.ItemName));
    }

    /// <summary>The organizations the caller reaches that have devices (DeviceUsers of their accounts).</summary>
    public List<Organization> GetOrganizationsDevices()
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Organizations are read by a signed-in user.");
        var withDevices = _db.DeviceUsers.Select(d => d.Account.ItemID).Distinct().ToList();
        return ToOrganizations(OrgItemsOfUserTree(_security.EffectiveUserId).Where(i => withDevices.Contains(i.ItemID)));
    }

    /// <summary>The organizations of the user's spaces whose space gives cloud folders.</summary>
    public List<Organization> GetCloudFoldersOrganizationsByUserId(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return CloudFolderOrganizations(new[] { userId });
    }

    public List<Organization> GetCloudFoldersOrganizationsByUsers(List<UserInfo> users)
    {
        var ids = (users ?? new List<UserInfo>()).Select(u => u.UserId).Distinct().Where(id => _security.CanAccessUser(_db, id)).ToArray();
        return CloudFolderOrganizations(ids);
    }

    private List<Organization> CloudFolderOrganizations(int[] userIds)
    {
        var packages = _db.Packages.Where(p => userIds.Contains(p.UserID)).Select(p => p.PackageID).ToList();
        var withFolders = packages.Where(p => ServiceProxyIdOf(p, ResourceGroups.CynedexCloudFolders) > 0).ToList();
        return ToOrganizations(OrgItems().Where(i => i.PackageID != null && withFolders.Contains(i.PackageID.Value)).OrderBy(i => i.ItemName));
    }

    private int ServiceProxyIdOf(int packageId, string group) => Servers.ServiceProxyFactory.GetPackageServiceId(_db, packageId, group);

    public Organization GetOrganizationById(string organizationId)
    {
        var itemId = _db.ExchangeOrganizations.Where(o => o.OrganizationID == organizationId).Select(o => (int?)o.ItemID).FirstOrDefault();
        return itemId is int id && ReadOrgItem(id) is { } item ? ToOrganization(item) : null!;
    }

    public Organization GetOrganization(int itemId) => ReadOrgItem(itemId) is { } item ? ToOrganization(item) : null!;

    public Organization[] GetOrganizationsByIds(int[] itemIds)
    {
        var ids = (itemIds ?? Array.Empty<int>()).Distinct().ToList();
        var items = OrgItems().Where(i => ids.Contains(i.ItemID)).ToList().Where(i => CanAccessPackage(i.PackageID));
        return ToOrganizations(items).ToArray();
    }

    public string GetOrganizationName(int itemId) => ReadOrgItem(itemId)?.ItemName!;

    public Organization[] GetOrganizationsByServiceId(int serviceId)
    {
        var items = OrgItems().Where(i => i.ServiceID == serviceId).OrderBy(i => i.ItemName).ToList().Where(i => CanAccessPackage(i.PackageID));
        return ToOrganizations(items).ToArray();
    }

    /// <summary>
    /// The space's default organization is the one its pages open first; the flag moves from the current one (0 when
    /// none) to the new one.
    /// </summary>
    public void SetDefaultOrganization(int newDefaultOrganizationId, int currentDefaultOrganizationId)
    {
        if (OrgForChange(newDefaultOrganizationId, out var item) < 0)
            throw new UnauthorizedAccessException($"The signed-in user may not change organization {newDefaultOrganizationId}.");
        foreach (var other in OrgItems().Where(i => i.PackageID == item.PackageID && i.ItemID != item.ItemID).Select(i => i.ItemID).ToList())
            SetItemProperty(other, nameof(Organization.IsDefault), bool.FalseString);
        if (currentDefaultOrganizationId > 0 && currentDefaultOrganizationId != newDefaultOrganizationId && FindOrgItem(currentDefaultOrganizationId) is { } current
            && CanAccessPackage(current.PackageID))
            SetItemProperty(current.ItemID, nameof(Organization.IsDefault), bool.FalseString);
        SetItemProperty(item.ItemID, nameof(Organization.IsDefault), bool.TrueString);
        _db.SaveChanges();
    }

    /// <summary>Whether the organizations of the service must give each user a manager (their general settings ask it).</summary>
    public bool CheckRequiredManager(int serviceId)
    {
        var ids = OrgItems().Where(i => i.ServiceID == serviceId).Select(i => i.ItemID).ToList();
        return ids.Any(id => GetOrgSettings<OrganizationGeneralSettings>(id, GeneralSettingsName)?.RequireManager == true);
    }

    /// <summary>
    /// Deletes the organization at the provider and its records: accounts, domains, settings and the item. Its Microsoft 365
    /// users are removed from the tenant, unless leaveUsersInO365 (the panel forgets them only).
    /// </summary>
    public int DeleteOrganization(int itemId, bool leaveUsersInO365)
    {
        var check = OrgForChange(itemId, out var item);
        if (check < 0)
            return check;
        var orgId = OrgId(itemId);
        return InTask("DELETE_ORGANIZATION", item.ItemName ?? orgId, () =>
        {
            try
            {
                OrgProxy(item).DeleteMappedDrivesGPO(orgId);
                OrgProxy(item).DeleteOrganization(orgId);
            }
            catch (Exception ex)
            {
                _taskManager.WriteWarning("ORGANIZATION", "DELETE_ORGANIZATION", item.ItemName ?? orgId, ex.Message, orgId);
                return ErrorProvider;
            }
            if (!leaveUsersInO365 && O365Tenant(_db, itemId) is (var tenant, var settings))
                foreach (var user in OrgUsers(itemId).Where(a => a.IsO365Account).ToList())
                    tenant.RemoveO365User(settings, user.UserPrincipalName!, user.AzureObjectId!);
            var accountIds = OrgAccounts(itemId).Select(a => a.AccountID).ToList();
            _db.OrganizationUserProperties.Where(p => accountIds.Contains(p.AccountId)).ExecuteDelete();
            _db.ExchangeDeletedAccounts.Where(d => accountIds.Contains(d.AccountID)).ExecuteDelete();
            _db.ExchangeAccountEmailAddresses.Where(e => accountIds.Contains(e.AccountID)).ExecuteDelete();
            _db.ExchangeAccounts.Where(a => a.ItemID == itemId).ExecuteDelete();
            _db.ExchangeOrganizationDomains.Where(d => d.ItemID == itemId).ExecuteDelete();
            _db.OrganizationLocations.Where(l => l.ItemID == itemId).ExecuteDelete();
            _db.Database.ExecuteSql($"DELETE FROM ExchangeOrganizationSettings WHERE ItemID = {itemId}");
            _db.ExchangeOrganizations.Where(o => o.ItemID == itemId).ExecuteDelete();
            _db.ServiceItemProperties.Where(p => p.ItemID == itemId).ExecuteDelete();
            _db.WinAgentSettings.Where(s => s.ItemId == itemId).ExecuteDelete();
            _db.ServiceItems.Where(i => i.ItemID == itemId).ExecuteDelete();
            _taskManager.Write($"Organization {orgId} deleted{(leaveUsersInO365 ? ", its Microsoft 365 users left" : "")}.");
            return 0;
        });
    }

    private Core.Server.Client.OrganizationsProxy OrgProxyOfService(int serviceId) =>
        Servers.ServiceProxyFactory.GetServiceProxy<Core.Server.Client.OrganizationsProxy>(_db, serviceId);

    private int OrgItemsCount(int packageId)
    {
        var packageIds = Packages.PackageController.NestedPackageIds(_db, packageId);
        return OrgItems().Count(i => i.PackageID != null && packageIds.Contains(i.PackageID.Value));
    }

    /// <summary>Whether one more of the quota would pass what the space is allotted (-1 unlimited; no such quota, no limit).</summary>
    private bool QuotaExceeded(int packageId, string quotaName, int used)
    {
        var quota = _packages.GetPackageQuota(packageId, quotaName);
        return quota != null && quota.QuotaAllocatedValue != -1 && used >= quota.QuotaAllocatedValue;
    }

    /// <summary>The allotted value of the quota for the space; -1 (unlimited) when there is no such quota.</summary>
    private int Allocated(int packageId, string quotaName) => _packages.GetPackageQuota(packageId, quotaName)?.QuotaAllocatedValue ?? -1;

    #endregion

    #region Statistics

    public OrganizationStatistics GetOrganizationStatistics(int itemId) => Statistics(itemId, true);

    public OrganizationStatistics GetOrganizationStatisticsByOrganization(int itemId) => Statistics(itemId, false);

    public OrganizationStatisticsByOrg[] GetOrganizationStatisticsByOrgs(int[] itemIds) =>
        (itemIds ?? Array.Empty<int>()).Distinct().Where(id => FindOrgItem(id) is { } i && CanAccessPackage(i.PackageID))
            .Select(id => new OrganizationStatisticsByOrg { ItemId = id, Statistics = Statistics(id, false) }).ToArray();

    /// <summary>
    /// What the organization and all organizations of its space use against what the space is allotted. The
    /// space-wide counts cover the nested spaces too when <paramref name="spaceWide"/> (the organization's own otherwise).
    /// </summary>
    private OrganizationStatistics Statistics(int itemId, bool spaceWide)
    {
        var item = DemandOrgItem(itemId);
        var packageId = item.PackageID ?? 0;
        var packageIds = Packages.PackageController.NestedPackageIds(_db, packageId);
        var orgIds = spaceWide
            ? OrgItems().Where(i => i.PackageID != null && packageIds.Contains(i.PackageID.Value)).Select(i => i.ItemID).ToList()
            : new List<int> { itemId };
        int Count(IEnumerable<ExchangeAccountType> types, bool current)
        {
            var t = types.Select(x => (int)x).ToList();
            return current ? _db.ExchangeAccounts.Count(a => a.ItemID == itemId && t.Contains(a.AccountType))
                : _db.ExchangeAccounts.Count(a => orgIds.Contains(a.ItemID) && t.Contains(a.AccountType));
        }
        var mailboxTypes = new[] { ExchangeAccountType.Mailbox, ExchangeAccountType.Room, ExchangeAccountType.Equipment, ExchangeAccountType.SharedMailbox };
        var groupTypes = new[] { ExchangeAccountType.SecurityGroup, ExchangeAccountType.DefaultSecurityGroup };
        // The organizations' cloud folders (type 1 personal, else shared), each with its quota's size.
        var folders = _db.StorageSpaceFolders.Where(f => f.ItemId != null && orgIds.Contains(f.ItemId.Value))
            .Select(f => new { f.ItemId, Personal = f.FolderType == 1, f.FsrmQuotaSizeBytes }).ToList();
        int Folders(bool personal, bool current) => folders.Count(f => f.Personal == personal && (!current || f.ItemId == itemId));
        int FoldersMb(bool personal, bool current) =>
            (int)(folders.Where(f => f.Personal == personal && (!current || f.ItemId == itemId)).Sum(f => f.FsrmQuotaSizeBytes) / (1024 * 1024));
        return new OrganizationStatistics
        {
            AllocatedUsers = Allocated(packageId, UsersQuota),
            CreatedUsers = Count(UserAccountTypes, false),
            CreatedUsersCurrentOrganization = Count(UserAccountTypes, true),
            AllocatedMailboxes = Allocated(packageId, "Exchange2007.Mailboxes"),
            CreatedMailboxes = Count(mailboxTypes, false),
            CreatedMailboxesCurrentOrganization = Count(mailboxTypes, true),
            AllocatedContacts = Allocated(packageId, "Exchange2007.Contacts"),
            CreatedContacts = Count(new[] { ExchangeAccountType.Contact }, false),
            CreatedContactsCurrentOrganization = Count(new[] { ExchangeAccountType.Contact }, true),
            AllocatedDistributionLists = Allocated(packageId, "Exchange2007.DistributionLists"),
            CreatedDistributionLists = Count(new[] { ExchangeAccountType.DistributionList }, false),
            CreatedDistributionListsCurrentOrganization = Count(new[] { ExchangeAccountType.DistributionList }, true),
            AllocatedPublicFolders = Allocated(packageId, "Exchange2007.PublicFolders"),
            CreatedPublicFolders = Count(new[] { ExchangeAccountType.PublicFolder }, false),
            CreatedPublicFoldersCurrentOrganization = Count(new[] { ExchangeAccountType.PublicFolder }, true),
            AllocatedDomains = Allocated(packageId, DomainsQuota),
            CreatedDomains = _db.ExchangeOrganizationDomains.Count(d => orgIds.Contains(d.ItemID)),
            CreatedDomainsCurrentOrganization = _db.ExchangeOrganizationDomains.Count(d => d.ItemID == itemId),
            AllocatedGroups = Allocated(packageId, SecurityGroupsQuota),
            CreatedGroups = Count(groupTypes, false),
            CreatedGroupsCurrentOrganization = Count(groupTypes, true),
            AllocatedRdsServers = Allocated(packageId, RemoteDesktopServices.RemoteDesktopServicesController.QuotaServers),
            CreatedRdsServers = _db.RDSServers.Count(s => s.ItemID != null && orgIds.Contains(s.ItemID.Value)),
            CreatedRdsServersCurrentOrganization = _db.RDSServers.Count(s => s.ItemID == itemId),
            AllocatedRdsCollections = Allocated(packageId, RemoteDesktopServices.RemoteDesktopServicesController.QuotaCollections),
            CreatedRdsCollections = _db.RDSCollections.Count(c => orgIds.Contains(c.ItemID)),
            CreatedRdsCollectionsCurrentOrganization = _db.RDSCollections.Count(c => c.ItemID == itemId),
            AllocatedRdsUsers = Allocated(packageId, RemoteDesktopServices.RemoteDesktopServicesController.QuotaUsers),
            CreatedRdsUsers = RdsUsers(orgIds),
            CreatedRdsUsersCurrentOrganization = RdsUsers([itemId]),
            O365Offers = MicrosoftOnlineServices.Office365LicensesController.OfferQuotas(_db, _packages, packageId),
            // The space's service level quotas ("ServiceLevel.<level name>"), each used by the accounts given that level.
            ServiceLevels = (_packages.GetPackageContext(packageId, false)?.QuotasArray ?? []).Where(q => q.QuotaName.StartsWith(ServiceLevelQuotaPrefix, StringComparison.Ordinal)).Select(q =>
            {
                var level = q.QuotaName[ServiceLevelQuotaPrefix.Length..];
                q.QuotaUsedValue = _db.ExchangeAccounts.Count(a => orgIds.Contains(a.ItemID) && _db.SupportServiceLevels.Any(l => l.LevelID == a.LevelID && l.LevelName == level));
                return q;
            }).ToList(),
            // The quota catalogue names no Microsoft 365 user, domain or group quota, so none limits them (as Allocated answers
            // for a quota that the space lacks).
            AllocatedO365Users = -1,
            AllocatedO365Domains = -1,
            AllocatedO365Groups = -1,
            // The cloud folders and their space (MB, the folders' quotas) against the space's allotment.
            AllocatedEnterpriseStorageFolders = Allocated(packageId, "EnterpriseStorage.Folders"),
            CreatedEnterpriseStorageFolders = Folders(false, false),
            CreatedEnterpriseStorageFoldersCurrentOrganization = Folders(false, true),
            AllocatedEnterpriseStorageSpace = Allocated(packageId, "EnterpriseStorage.DiskStorageSpace"),
            UsedEnterpriseStorageSpace = FoldersMb(false, false),
            UsedEnterpriseStorageSpaceCurrentOrganization = FoldersMb(false, true),
            AllocatedEnterpriseStoragePersonalFolders = Allocated(packageId, "EnterpriseStorage.PersonalFolders"),
            CreatedEnterpriseStoragePersonalFolders = Folders(true, false),
            CreatedEnterpriseStoragePersonalFoldersCurrentOrganization = Folders(true, true),
            AllocatedEnterpriseStoragePersonalFoldersSpaces = Allocated(packageId, "EnterpriseStorage.PersonalFoldersDiskStorageSpace"),
            UsedEnterpriseStoragePersonalFoldersSpaces = FoldersMb(true, false),
        };
    }

    /// <summary>The distinct accounts in the organizations' RDS collections (those marked for removal left out), as RDS.Users counts them.</summary>
    private int RdsUsers(List<int> orgIds) =>
        _db.RDSCollectionUsers.Where(u => orgIds.Contains(u.RdsCollection.ItemID) && u.MarkedForDeletion != true)
            .Select(u => u.AccountID).Distinct().Count();

    #endregion

    #region Settings

    public OrganizationGeneralSettings GetOrganizationGeneralSettings(int itemId)
    {
        DemandOrgItem(itemId);
        return GetOrgSettings<OrganizationGeneralSettings>(itemId, GeneralSettingsName) ?? new OrganizationGeneralSettings();
    }

    /// <summary>
    /// Saves the general settings; secrets sent as null with their UseExisting* flag keep the stored ones. A service
    /// level that is set must be one of the space's.
    /// </summary>
    public int UpdateOrganizationGeneralSettings(int itemId, OrganizationGeneralSettings settings)
    {
        if (settings == null)
            return ErrorInvalidData;
        var check = OrgForChange(itemId, out _);
        if (check < 0)
            return check;
        if (settings.OrganizationServiceLevelId is int levelId && levelId > 0 && !_db.OrganizationServiceLevels.Any(l => l.Id == levelId))
            return ErrorInvalidData;
        var old = GetOrgSettings<OrganizationGeneralSettings>(itemId, GeneralSettingsName);
        if (old != null)
        {
            if (settings.UseExistingUltimateApiKey)
                settings.UltimateApiKey = old.UltimateApiKey;
            if (settings.UseExistingUltimateApiPassword)
                settings.UltimateApiPassword = old.UltimateApiPassword;
            if (settings.UseExistingGoogleDomainSharedContactsSyncClientSecret)
                settings.GoogleDomainSharedContactsSyncClientSecret = old.GoogleDomainSharedContactsSyncClientSecret;
            if (settings.UseExistingGoogleDomainSharedContactsSyncClientRefreshToken)
                settings.GoogleDomainSharedContactsSyncClientRefreshToken = old.GoogleDomainSharedContactsSyncClientRefreshToken;
            if (settings.UseExistingManageEngineSdpClientSecret)
                settings.ManageEngineSdpClientSecret = old.ManageEngineSdpClientSecret;
            if (settings.UseExistingManageEngineSdpClientRefreshToken)
                settings.ManageEngineSdpClientRefreshToken = old.ManageEngineSdpClientRefreshToken;
            if (settings.UseExistingAzureStorageAccountKey)
                settings.AzureStorageAccountKey = old.AzureStorageAccountKey;
            if (settings.UseExistingHuntressAccountKey)
                settings.HuntressAccountKey = old.HuntressAccountKey;
        }
        SetOrgSettings(itemId, GeneralSettingsName, settings);
        return 0;
    }

    public OrganizationO365Settings GetOrganizationO365Settings(int itemId) => GetOrganizationO365SettingsWithoutCache(itemId);

    public OrganizationO365Settings GetOrganizationO365SettingsWithoutCache(int itemId)
    {
        DemandOrgItem(itemId);
        return GetOrgSettings<OrganizationO365Settings>(itemId, O365SettingsName) ?? new OrganizationO365Settings();
    }

    public void UpdateOrganizationO365Settings(int itemId, OrganizationO365Settings settings)
    {
        if (OrgForChange(itemId, out _) < 0)
            throw new UnauthorizedAccessException($"The signed-in user may not change organization {itemId}.");
        // The Azure settings page sends a bulk token only when a new one is given: one kept ("use existing") stays as stored.
        if (settings?.AzureBulkToken is { } token)
        {
            var stored = GetOrgSettings<OrganizationO365Settings>(itemId, O365SettingsName)?.AzureBulkToken;
            if (string.IsNullOrEmpty(token.Token) && token.UseExistingToken && stored != null)
                token.Token = stored.Token;
            token.TokenHasVersionPrefix = OrganizationO365SettingsAzureBulkToken.HasVersionPrefix(token.Token);
        }
        SetOrgSettings(itemId, O365SettingsName, settings ?? new OrganizationO365Settings());
    }

    public Guid? GetOrganizationO365TenantId(int itemId) => GetOrganizationO365SettingsWithoutCache(itemId).TenantId;

    public OrganizationO365TenantInfo GetOrganizationO365TenantInfo(int itemId)
    {
        var settings = GetOrganizationO365SettingsWithoutCache(itemId);
        return settings.TenantId == null ? null! : new OrganizationO365TenantInfo
        {
            TenantId = settings.TenantId.Value.ToString(),
            TenantApplicationClientId = settings.TenantApplicationClientId,
            AppPermissionsReadOnly = settings.AppPermissionsReadOnly,
            AppPermissionsAllowUserManagement = settings.AppPermissionsAllowUserManagement,
            IsExternalTenantBool = settings.IsExternalTenantBool,
        };
    }

    /// <summary>The organization that this one is migrated from: the organization some of whose accounts point to this one's.</summary>
    public string GetMigrationSourceOrganizationName(int destinationOrgItemId)
    {
        DemandOrgItem(destinationOrgItemId);
        var destinationAccounts = _db.ExchangeAccounts.Where(a => a.ItemID == destinationOrgItemId).Select(a => a.AccountID);
        var sourceItemId = _db.ExchangeAccounts.Where(a => a.MigrationDestinationAccountId != null && destinationAccounts.Contains(a.MigrationDestinationAccountId.Value))
            .Select(a => (int?)a.ItemID).FirstOrDefault();
        return sourceItemId is int id ? _db.ServiceItems.Where(i => i.ItemID == id).Select(i => i.ItemName).FirstOrDefault()! : null!;
    }

    /// <summary>The default policy for a new organization: the provider's domain policy where it answers, else a plain one.</summary>
    private static OrganizationPasswordSettings DefaultPasswordSettings() => new()
    {
        Enabled = true,
        MinimumLength = 8,
        MaximumLength = 64,
        PasswordComplexityEnabled = true,
        UppercaseLettersCount = 1,
        NumbersCount = 1,
        SymbolsCount = 0,
        EnforcePasswordHistory = 0,
        MaxPasswordAge = 0,
        MinPasswordAge = 0,
        LockoutSettingsEnabled = false,
        NotEqualedUserName = true,
    };

    public OrganizationPasswordSettings GetOrganizationPasswordSettings(int itemId)
    {
        DemandOrgItem(itemId);
        return GetOrgSettings<OrganizationPasswordSettings>(itemId, PasswordSettingsName) ?? DefaultPasswordSettings();
    }

    public void UpdateOrganizationPasswordSettings(int itemId, OrganizationPasswordSettings settings)
    {
        if (OrgForChange(itemId, out var item) < 0)
            throw new UnauthorizedAccessException($"The signed-in user may not change organization {itemId}.");
        if (settings == null)
            throw new ArgumentNullException(nameof(settings));
        if (settings.MinimumLength < 0 || (settings.MaximumLength > 0 && settings.MaximumLength < settings.MinimumLength))
            throw new ArgumentException("The minimum password length must not pass the maximum.", nameof(settings));
        // The settings are the organization's password policy in its directory too (mended: they were only kept here).
        OrgProxy(item).ApplyPasswordSettings(OrgId(itemId), settings);
        SetOrgSettings(itemId, PasswordSettingsName, settings);
    }

    /// <summary>The organization's password policy as the create-user and reset pages check it.</summary>
    public PasswordPolicyResult GetPasswordPolicy(int itemId)
    {
        var item = ReadOrgItem(itemId);
        if (item == null)
            return new PasswordPolicyResult { IsSuccess = false, ErrorCodes = new() { "ORGANIZATION_NOT_FOUND" } };
        return new PasswordPolicyResult { IsSuccess = true, Value = GetOrganizationPasswordSettings(itemId) };
    }

    /// <summary>Gives every organization the caller reaches that has no password settings the default ones; answers their names.</summary>
    public string[] RepairOrganizationsPasswordSettings()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator repairs the organizations' password settings.");
        var repaired = new List<string>();
        foreach (var item in OrgItems().OrderBy(i => i.ItemName).ToList())
        {
            if (GetOrgSettings<OrganizationPasswordSettings>(item.ItemID, PasswordSettingsName) != null)
                continue;
            SetOrgSettings(item.ItemID, PasswordSettingsName, DefaultPasswordSettings());
            repaired.Add(item.ItemName ?? item.ItemID.ToString(global::System.Globalization.CultureInfo.InvariantCulture));
        }
        return repaired.ToArray();
    }

    /// <summary>The WebDAV portal's settings (the system's "WebDavPortalSettings").</summary>
    public SystemSettings GetWebDavSystemSettings()
    {
        var settings = new SystemSettings();
        foreach (var s in _db.SystemSettings.Where(s => s.SettingsName == SystemSettings.WebdavPortalSettings).ToList())
            settings[s.PropertyName] = s.PropertyValue;
        return settings;
    }

    #endregion

    #region Domains

    /// <summary>The domain of the space (or a space above it) by name.</summary>
    private DomainsEntity? SpaceDomain(int packageId, string domainName)
    {
        var name = domainName.Trim().ToLowerInvariant();
        var spaces = new List<int> { packageId };
        var parent = _db.Packages.Where(p => p.PackageID == packageId).Select(p => p.ParentPackageID).FirstOrDefault();
        for (var depth = 0; parent is int id && depth < 32; depth++)
        {
            spaces.Add(id);
            parent = _db.Packages.Where(p => p.PackageID == id).Select(p => p.ParentPackageID).FirstOrDefault();
        }
        return _db.Domains.Where(d => spaces.Contains(d.PackageID) && d.DomainName.ToLower() == name)
            .OrderBy(d => d.PackageID == packageId ? 0 : 1).FirstOrDefault();
    }

    private List<OrganizationDomainName> DomainNames(int itemId)
    {
        var rows = (from od in _db.ExchangeOrganizationDomains
                    join d in _db.Domains on od.DomainID equals d.DomainID
                    where od.ItemID == itemId
                    select new { od, d.DomainName, d.ZoneItemID }).ToList();
        return rows.Select(r => new OrganizationDomainName
        {
            DomainId = r.od.DomainID ?? 0,
            ItemId = r.od.ItemID,
            DomainName = r.DomainName,
            DomainTypeId = r.od.DomainTypeID,
            DomainType = (ExchangeAcceptedDomainType)r.od.DomainTypeID,
            IsDefault = r.od.IsHost ?? false,
            ZoneItemID = r.ZoneItemID ?? 0,
            MosDomainType = (MosDomainTypes)r.od.MosDomainType,
            MosIsVerified = r.od.MosIsVerified,
            IsUsedByHostedOrganization = true,
        }).OrderByDescending(d => d.IsDefault).ThenBy(d => d.DomainName).ToList();
    }

    public List<OrganizationDomainName> GetOrganizationDomains(int itemId)
    {
        DemandOrgItem(itemId);
        return DomainNames(itemId);
    }

    public OrganizationDomainName GetOrganizationDomain(int itemId, int domainId)
    {
        DemandOrgItem(itemId);
        return DomainNames(itemId).FirstOrDefault(d => d.DomainId == domainId)!;
    }

    /// <summary>The domain, marked as used when any account of the organization carries it in its name or address.</summary>
    public OrganizationDomainName GetOrganizationDomainWithComparing(int itemId, int domainId)
    {
        var domain = GetOrganizationDomain(itemId, domainId);
        if (domain != null)
            domain.IsUsedByHostedOrganization = CheckDomainUsedByHostedOrganization(itemId, domainId);
        return domain!;
    }

    /// <summary>The organization's "*.onmicrosoft.com" domain, null when it has none.</summary>
    public OrganizationDomainName GetOrganizationOnMicrosoftComDomain(int itemId) =>
        GetOrganizationDomains(itemId).FirstOrDefault(d => d.DomainName != null && d.DomainName.EndsWith(".onmicrosoft.com", StringComparison.OrdinalIgnoreCase))!;

    public int AddOrganizationDomain(int itemId, string domainName)
    {
        var check = OrgForChange(itemId, out var item);
        if (check < 0)
            return check;
        if (string.IsNullOrWhiteSpace(domainName))
            return ErrorInvalidData;
        var domain = SpaceDomain(item.PackageID ?? 0, domainName);
        if (domain == null)
            return ErrorDomainNotFound;
        if (_db.ExchangeOrganizationDomains.Any(d => d.DomainID == domain.DomainID))
            return ErrorDomainExists;
        var packageIds = Packages.PackageController.NestedPackageIds(_db, item.PackageID ?? 0);
        var spaceOrgs = OrgItems().Where(i => i.PackageID != null && packageIds.Contains(i.PackageID.Value)).Select(i => i.ItemID);
        if (QuotaExceeded(item.PackageID ?? 0, DomainsQuota, _db.ExchangeOrganizationDomains.Count(d => spaceOrgs.Contains(d.ItemID))))
            return ErrorQuotaExceeded;
        return InTask("ADD_DOMAIN", domain.DomainName, () =>
        {
            var dn = GetItemProperty(itemId, nameof(Organization.DistinguishedName));
            if (!string.IsNullOrEmpty(dn))
                OrgProxy(item).CreateOrganizationDomain(dn, domain.DomainName);
            var first = !_db.ExchangeOrganizationDomains.Any(d => d.ItemID == itemId);
            _db.ExchangeOrganizationDomains.Add(new ExchangeOrganizationDomainsEntity
            {
                ItemID = itemId,
                DomainID = domain.DomainID,
                IsHost = first,
                DomainTypeID = (int)ExchangeAcceptedDomainType.Authoritative,
                MosDomainType = (int)MosDomainTypes.NotSet,
            });
            _db.SaveChanges();
            return 0;
        });
    }

    public int ChangeOrganizationDomainType(int itemId, int domainId, ExchangeAcceptedDomainType newDomainType)
    {
        var check = OrgForChange(itemId, out _);
        if (check < 0)
            return check;
        var row = _db.ExchangeOrganizationDomains.FirstOrDefault(d => d.ItemID == itemId && d.DomainID == domainId);
        if (row == null)
            return ErrorDomainNotFound;
        row.DomainTypeID = (int)newDomainType;
        _db.SaveChanges();
        return 0;
    }

    /// <summary>Removes a domain from the organization; the default domain and a domain that accounts use stay.</summary>
    public int DeleteOrganizationDomain(int itemId, int domainId)
    {
        var check = OrgForChange(itemId, out var item);
        if (check < 0)
            return check;
        var row = _db.ExchangeOrganizationDomains.FirstOrDefault(d => d.ItemID == itemId && d.DomainID == domainId);
        if (row == null)
            return ErrorDomainNotFound;
        if (row.IsHost == true)
            return ErrorDefaultDomain;
        if (CheckDomainUsedByHostedOrganization(itemId, domainId))
            return ErrorDomainInUse;
        var name = _db.Domains.Where(d => d.DomainID == domainId).Select(d => d.DomainName).FirstOrDefault() ?? "";
        return InTask("DELETE_DOMAIN", name, () =>
        {
            var dn = GetItemProperty(itemId, nameof(Organization.DistinguishedName));
            if (!string.IsNullOrEmpty(dn))
                OrgProxy(item).DeleteOrganizationDomain(dn, name);
            _db.ExchangeOrganizationDomains.Remove(row);
            _db.SaveChanges();
            return 0;
        });
    }

    public int SetOrganizationDefaultDomain(int itemId, int domainId)
    {
        var check = OrgForChange(itemId, out _);
        if (check < 0)
            return check;
        var rows = _db.ExchangeOrganizationDomains.Where(d => d.ItemID == itemId).ToList();
        if (!rows.Any(r => r.DomainID == domainId))
            return ErrorDomainNotFound;
        foreach (var r in rows)
            r.IsHost = r.DomainID == domainId;
        _db.SaveChanges();
        return 0;
    }

    /// <summary>The accounts of the organization whose name or address is in the domain (table "Objects").</summary>
    public DataSet GetOrganizationObjectsByDomain(int itemId, string domainName)
    {
        DemandOrgItem(itemId);
        var suffix = "@" + (domainName ?? "").Trim();
        var rows = OrgAccounts(itemId).ToList()
            .Where(a => (a.UserPrincipalName ?? "").EndsWith(suffix, StringComparison.OrdinalIgnoreCase)
                     || (a.PrimaryEmailAddress ?? "").EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
            .Select(a => new { ObjectID = a.AccountID, a.AccountType, a.DisplayName, a.AccountName, a.PrimaryEmailAddress, a.UserPrincipalName })
            .ToList();
        return ToDataSet(ToTable("Objects", rows));
    }

    public bool CheckDomainUsedByHostedOrganization(int itemId, int domainId)
    {
        DemandOrgItem(itemId);
        var name = _db.Domains.Where(d => d.DomainID == domainId).Select(d => d.DomainName).FirstOrDefault();
        return name != null && DomainUsed(itemId, name);
    }

    public string[] CheckDomainsUsedByHostedOrganization(int itemId, string[] domainNames)
    {
        DemandOrgItem(itemId);
        return (domainNames ?? Array.Empty<string>()).Where(n => !string.IsNullOrWhiteSpace(n) && DomainUsed(itemId, n)).ToArray();
    }

    private bool DomainUsed(int itemId, string domainName)
    {
        var suffix = "@" + domainName.Trim().ToLowerInvariant();
        return _db.ExchangeAccounts.Any(a => a.ItemID == itemId
            && ((a.UserPrincipalName != null && a.UserPrincipalName.ToLower().EndsWith(suffix))
             || (a.PrimaryEmailAddress != null && a.PrimaryEmailAddress.ToLower().EndsWith(suffix))))
            || _db.ExchangeAccountEmailAddresses.Any(e => e.Account.ItemID == itemId && e.EmailAddress.ToLower().EndsWith(suffix));
    }

    /// <summary>The organization that holds the domain of the name or of an address ("user@domain"), null when none does.</summary>
    public OrganizationByDomainResult GetOrganizationByDomain(string domainOrAddress)
    {
        var domain = (domainOrAddress ?? "").Trim();
        var at = domain.LastIndexOf('@');
        if (at >= 0)
            domain = domain[(at + 1)..];
        domain = domain.ToLowerInvariant();
        if (domain.Length == 0)
            return null!;
        var itemId = (from od in _db.ExchangeOrganizationDomains
                      join d in _db.Domains on od.DomainID equals d.DomainID
                      where d.DomainName.ToLower() == domain
                      select (int?)od.ItemID).FirstOrDefault();
        if (itemId is not int id || FindOrgItem(id) is not { } item || !CanAccessPackage(item.PackageID))
            return null!;
        return new OrganizationByDomainResult { ItemId = id, Domain = domain };
    }

    #endregion

    #region Users

    /// <summary>The organization's password settings as the shared validator takes them.</summary>
    private UserPasswordPolicy PasswordPolicyOf(int itemId)
    {
        var s = GetOrgSettings<OrganizationPasswordSettings>(itemId, PasswordSettingsName) ?? DefaultPasswordSettings();
        if (!s.Enabled)
            return null!;
        return new UserPasswordPolicy
        {
            MinLength = s.MinimumLength > 0 ? s.MinimumLength : null,
            MaxLength = s.MaximumLength > 0 ? s.MaximumLength : null,
            MinNumbers = s.PasswordComplexityEnabled ? s.NumbersCount : null,
            MinUpperCase = s.PasswordComplexityEnabled ? s.UppercaseLettersCount : null,
            MinSymbols = s.PasswordComplexityEnabled ? s.SymbolsCount : null,
            NotEqualToUserName = s.NotEqualedUserName,
            BreachTolerance = s.PasswordBreachTolerance,
        };
    }

    private bool AddressTaken(string address) =>
        _db.ExchangeAccounts.Any(a => a.UserPrincipalName == address || a.PrimaryEmailAddress == address)
        || _db.ExchangeAccountEmailAddresses.Any(e => e.EmailAddress == address);

    /// <summary>
    /// Creates the user in the organization's directory (the provider; a Microsoft 365 account is made in the tenant by
    /// the create task instead) and its account record. The name, domain (one of the organization's) and display
    /// name are required; the address must be free and the password must meet the organization's policy.
    /// </summary>
    public int CreateUser(int itemId, string displayName, string name, string domain, string password, string alternateEmail, string subscriberNumber, bool enabled, bool sendNotification, string to, bool isO365Account, string twoFactorProvider, int? deviceProfileOverride)
    {
        var check = OrgForChange(itemId, out var item);
        if (check < 0)
            return check;
        name = (name ?? "").Trim();
        domain = (domain ?? "").Trim().ToLowerInvariant();
        displayName = (displayName ?? "").Trim();
        if (name.Length == 0 || domain.Length == 0 || displayName.Length == 0 || name.Contains('@') || name.Contains(' '))
            return ErrorInvalidData;
        if (!DomainNames(itemId).Any(d => string.Equals(d.DomainName, domain, StringComparison.OrdinalIgnoreCase)))
            return ErrorDomainNotFound;
        var upn = $"{name}@{domain}";
        if (AddressTaken(upn))
            return ErrorAccountNameExists;
        var packageId = item.PackageID ?? 0;
        var spaceOrgs = OrgItems().Where(i => i.PackageID == packageId).Select(i => i.ItemID).ToList();
        var userTypes = UserAccountTypes.Select(t => (int)t).ToList();
        if (QuotaExceeded(packageId, UsersQuota, _db.ExchangeAccounts.Count(a => spaceOrgs.Contains(a.ItemID) && userTypes.Contains(a.AccountType))))
            return ErrorQuotaExceeded;
        if (!PasswordPolicyValidator.IsValid(PasswordPolicyOf(itemId), password, name))
            return ErrorPasswordPolicy;
        var orgId = OrgId(itemId);
        var samName = UniqueSamAccountName(name);
        return InTask("CREATE_USER", upn, () =>
        {
            if (!isO365Account)
                OrgProxy(item).CreateUser(orgId, samName, displayName, upn, password, enabled);
            var account = new ExchangeAccountsEntity
            {
                ItemID = itemId,
                AccountType = (int)ExchangeAccountType.User,
                AccountName = samName,
                SamAccountName = samName,
                DisplayName = displayName,
                UserPrincipalName = upn,
                PrimaryEmailAddress = upn,
                AlternateEmailAddress = string.IsNullOrWhiteSpace(alternateEmail) ? null : alternateEmail.Trim(),
                SubscriberNumber = subscriberNumber,
                CreatedDate = DateTime.UtcNow,
                IsO365Account = isO365Account,
                AccountStatus = (int)ExchangeAccountStatus.Active,
                DisabledByCustomer = !enabled,
                TwoFactorProvider = twoFactorProvider,
                DeviceProfileOverride = deviceProfileOverride,
            };
            _db.ExchangeAccounts.Add(account);
            _db.SaveChanges();
            if (sendNotification && !string.IsNullOrWhiteSpace(to))
                _taskManager.Write($"The welcome letter of {upn} is for {to}.");
            return account.AccountID;
        });
    }

    /// <summary>A directory login name from the name: 20 characters at most, numbered where one is taken.</summary>
    private string UniqueSamAccountName(string name)
    {
        var bare = new string(name.Where(c => char.IsLetterOrDigit(c) || c == '.' || c == '-' || c == '_').ToArray());
        if (bare.Length == 0)
            bare = "user";
        var baseName = bare.Length > 20 ? bare[..20] : bare;
        var candidate = baseName;
        for (var i = 1; _db.ExchangeAccounts.Any(a => a.SamAccountName == candidate || a.AccountName == candidate); i++)
        {
            var suffix = i.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
            candidate = (baseName.Length + suffix.Length > 20 ? baseName[..(20 - suffix.Length)] : baseName) + suffix;
        }
        return candidate;
    }

    /// <summary>
    /// The create-user page's second step: applies what the page chose to the new account (mailbox plan, archiving,
    /// device profile, two-factor provider, names), records the creation in the task log and tells the user who ran it
    /// (<see cref="CreateUserLetter"/>); answers 0.
    /// </summary>
    public int SetCreateNewUserTask(CreateUserTaskExecuteDataModel data)
    {
        if (data == null)
            return ErrorInvalidData;
        var check = AccountForChange(data.ItemId, data.AccountId, out var account);
        if (check < 0)
            return check;
        if (data.MailboxPlanId is int plan)
            account.MailboxPlanId = plan;
        if (data.ArchivingMailboxPlanId is int archivePlan)
            account.ArchivingMailboxPlanID = archivePlan;
        account.EnableArchiving = data.EnableArchiving;
        if (data.DeviceProfileOverride != null)
            account.DeviceProfileOverride = data.DeviceProfileOverride;
        if (!string.IsNullOrEmpty(data.TwoFactorProvider))
            account.TwoFactorProvider = data.TwoFactorProvider;
        if (!string.IsNullOrEmpty(data.SubscruberNumber))
            account.SubscriberNumber = data.SubscruberNumber;
        if (data.IsMailboxUser && account.AccountType == (int)ExchangeAccountType.User)
            account.AccountType = (int)(data.AccountType == 0 ? ExchangeAccountType.Mailbox : data.AccountType);
        _db.SaveChanges();
        var upn = account.UserPrincipalName ?? account.AccountName ?? "";
        _taskManager.WriteInfo("ORGANIZATION", "CREATE_USER_TASK", upn,
            $"ItemId={data.ItemId};AccountId={data.AccountId};IsO365User={data.IsO365User};Mailbox={data.IsMailboxUser}");
        // Each step's result is a line of the letter that ends the task; a refused step is logged as a warning.
        var steps = new List<string?[]> { new[] { upn, "Created" } };
        var failed = false;
        void Step(string step, string? error)
        {
            steps.Add(new[] { step, error ?? "Done" });
            failed |= error != null;
            if (error != null)
                _taskManager.WriteWarning("ORGANIZATION", "CREATE_USER_TASK", upn, error, "");
        }
        // A Microsoft 365 user (CreateUser made no directory object for it) is made in the tenant here.
        if (data.IsO365User && account.IsO365Account && string.IsNullOrEmpty(account.AzureObjectId))
        {
            var made = _services.GetRequiredService<MicrosoftOnlineServices.IOffice365SyncController>().SetUserSynchronizationWithO365(data.ItemId, data.AccountId, true);
            Step("Microsoft 365 user", made.IsSuccess ? null : $"Refused ({made.Value})");
            if (!made.IsSuccess)
            {
                CreateUserLetter(data.ItemId, account, steps, false);
                return made.Value < 0 ? made.Value : ErrorProvider;
            }
        }
        if ((!string.IsNullOrEmpty(data.FirstName) || !string.IsNullOrEmpty(data.LastName)) && !account.IsO365Account
            && FindOrgItem(data.ItemId) is { } item)
        {
            try
            {
                OrgProxy(item).SetUserGeneralSettingsNameOnly(OrgId(item.ItemID), account.AccountName, data.FirstName, data.LastName);
                Step("Names", null);
            }
            catch (Exception ex)
            {
                Step("Names", ex.Message);
            }
        }
        // The Exchange section's email security and protection report (at its frequency) go to the space's email security
        // service, as the users list's actions send them; a refusal is logged.
        var exchange = _services.GetRequiredService<ExchangeServer.IExchangeServerController>();
        if (data.EnableEmailSecurity)
            Step("Email security", exchange.SetEmailSecurity(data.ItemId, data.AccountId, true) is < 0 and var security ? $"Email security: {security}" : null);
        if (data.EnableDailyJournalEmail)
            Step("Protection report", exchange.EnableDailyJournalEmail(data.ItemId, data.AccountId, data.EmailProtectionReportFrequency) is < 0 and var report ? $"Protection report: {report}" : null);
        // The third-party licences ticked on the page are taken on their connector connections; a refusal is logged.
        foreach (var selection in data.ThirdPartyLicenses ?? new List<ConnectorProvisionSelection>())
            foreach (var sku in selection.Skus)
            {
                var taken = _services.GetRequiredService<IConnectorLifecycleService>()
                    .AssignUserLicense(data.ItemId, data.AccountId, selection.ConnectionId, sku).GetAwaiter().GetResult();
                Step(sku, taken.Success ? null : taken.Message ?? sku);
            }
        CreateUserLetter(data.ItemId, account, steps, !failed);
        return 0;
    }

    /// <summary>
    /// The create-user task's letter to the user who ran it (<see cref="Users.UserTaskLetter"/>): CreateUserSuccessLetter,
    /// or CreateUserFinishedWithErrorsLetter where a step was refused, its steps the [Report] table.
    /// </summary>
    private void CreateUserLetter(int itemId, ExchangeAccountsEntity account, List<string?[]> steps, bool succeeded)
    {
        var name = account.UserPrincipalName ?? account.AccountName ?? "";
        Users.UserTaskLetter.Send(_db, _system, _taskManager, _security.UserId, succeeded ? "CreateUserSuccessLetter" : "CreateUserFinishedWithErrorsLetter",
            succeeded ? $"The user {name} is created" : $"The user {name} is created with errors", ["Step", "Result"], steps, TaskLetterValues(itemId, account));
    }

    /// <summary>The organization's and the account's names, encoded, for the letter of a task on the account.</summary>
    private Dictionary<string, string?> TaskLetterValues(int itemId, ExchangeAccountsEntity account) => new()
    {
        ["Organization"] = global::System.Net.WebUtility.HtmlEncode(ItemName(itemId) ?? ""), ["DisplayName"] = global::System.Net.WebUtility.HtmlEncode(account.DisplayName ?? ""),
        ["UserPrincipalName"] = global::System.Net.WebUtility.HtmlEncode(account.UserPrincipalName ?? ""), ["AccountName"] = global::System.Net.WebUtility.HtmlEncode(account.AccountName ?? ""),
    };

    public OrganizationUser GetAccountById(int id) => ReadAccount(id) is { } a ? ToOrganizationUser(a, LocationNames(a.ItemID)) : null!;

    public OrganizationUser GetAccountByEmail(string email)
    {
        if (string.IsNullOrWhiteSpace(email))
            return null!;
        var address = email.Trim();
        var id = _db.ExchangeAccounts.Where(a => a.PrimaryEmailAddress == address || a.UserPrincipalName == address).Select(a => (int?)a.AccountID).FirstOrDefault()
            ?? _db.ExchangeAccountEmailAddresses.Where(e => e.EmailAddress == address).Select(e => (int?)e.AccountID).FirstOrDefault();
        return id is int accountId ? GetAccountById(accountId) : null!;
    }

    /// <summary>The type of the account that holds the address in the organization; Alias where it is an extra address.</summary>
    public ExchangeAccountType GetExchangeAccountTypeByEmail(int itemId, string emailAddress)
    {
        DemandOrgItem(itemId);
        var type = OrgAccounts(itemId).Where(a => a.PrimaryEmailAddress == emailAddress || a.UserPrincipalName == emailAddress).Select(a => (int?)a.AccountType).FirstOrDefault();
        if (type != null)
            return (ExchangeAccountType)type.Value;
        return _db.ExchangeAccountEmailAddresses.Any(e => e.EmailAddress == emailAddress && e.Account.ItemID == itemId)
            ? ExchangeAccountType.Alias : default;
    }

    public int GetAccountIdByUserPrincipalName(int itemId, string userPrincipalName)
    {
        DemandOrgItem(itemId);
        return OrgAccounts(itemId).Where(a => a.UserPrincipalName == userPrincipalName).Select(a => a.AccountID).FirstOrDefault();
    }

    public string GetExchangeAccountDisplayName(int orgItemId, int accountId)
    {
        DemandOrgItem(orgItemId);
        return OrgAccounts(orgItemId).Where(a => a.AccountID == accountId).Select(a => a.DisplayName).FirstOrDefault()!;
    }

    public ExchangeAccount[] GetAllOrganizationAccounts(int orgItemId)
    {
        DemandOrgItem(orgItemId);
        return OrgAccounts(orgItemId).OrderBy(a => a.DisplayName).ToList().Select(a => new ExchangeAccount
        {
            AccountId = a.AccountID,
            ItemId = a.ItemID,
            AccountType = !a.IsO365Account ? (ExchangeAccountType)a.AccountType
                : a.AccountType == (int)ExchangeAccountType.User ? ExchangeAccountType.AadUser
                : a.AccountType == (int)ExchangeAccountType.Guest ? ExchangeAccountType.AadGuest : (ExchangeAccountType)a.AccountType,
            AccountName = a.AccountName,
            DisplayName = a.DisplayName,
            PrimaryEmailAddress = a.PrimaryEmailAddress,
            UserPrincipalName = a.UserPrincipalName,
            SubscriberNumber = a.SubscriberNumber,
            MailboxPlanId = a.MailboxPlanId ?? 0,
            IsVIP = a.IsVIP,
            IsO365Account = a.IsO365Account,
        }).ToArray();
    }

    public int SetUserExternalEmail(int itemId, int accountId, string externalEmail)
    {
        var check = AccountForChange(itemId, accountId, out var account);
        if (check < 0)
            return check;
        if (!account.IsO365Account && FindOrgItem(itemId) is { } item)
            OrgProxy(item).SetUserGeneralSettingsExternalEmailOnly(OrgId(itemId), account.AccountName, externalEmail);
        return 0;
    }

    public void SetAccountBlockingExcluding(int accountId, bool exclude)
    {
        var account = ReadAccount(accountId) ?? throw new InvalidOperationException($"Account {accountId} is not found.");
        account.BlockingExclude = exclude;
        _db.SaveChanges();
    }

    public bool GetAccountBlockingExcluding(int accountId) => ReadAccount(accountId)?.BlockingExclude ?? false;

    public void SetMigrationDestinationAccountId(int accountId, int? destinationAccountId)
    {
        var account = ReadAccount(accountId) ?? throw new InvalidOperationException($"Account {accountId} is not found.");
        if (destinationAccountId is int d && ReadAccount(d) == null)
            throw new InvalidOperationException($"Account {d} is not found.");
        account.MigrationDestinationAccountId = destinationAccountId;
        _db.SaveChanges();
    }

    public int? GetMigrationDestinationAccountId(int accountId) => ReadAccount(accountId)?.MigrationDestinationAccountId;

    public string GetMigrationDestinationUpn(int accountId) =>
        GetMigrationDestinationAccountId(accountId) is int d ? ReadAccount(d)?.UserPrincipalName! : null!;

    /// <summary>
    /// Whether an account of the organization migrates to the account. The device agent asks it before handing out
    /// another organization's key, with no signed-in user, so it reads no more than that answer.
    /// </summary>
    public bool IsMigrationDestinationOfOrganization(int orgItemId, int accountId) =>
        _db.ExchangeAccounts.Any(a => a.ItemID == orgItemId && a.MigrationDestinationAccountId == accountId);

    /// <summary>
    /// The organization's users, filtered (a column or the names and addresses, LIKE style), by location (-1 or 0 all),
    /// by the chosen account IDs, by the users page's status (see ByStatus) and by the directory's job title and
    /// department, sorted and paged.
    /// </summary>
    private OrganizationUsersPaged UsersPage(int itemId, string? filterColumn, string? filterValue, string? sortColumn, int startRow, int maximumRows,
        int organizationLocationId, string[]? organizationUsers, int userStatus = 0, string? userStatusParam = null, string? jobTitle = null, string? department = null)
    {
        var item = DemandOrgItem(itemId);
        var query = ByStatus(OrgUsers(itemId), itemId, userStatus, userStatusParam);
        if (organizationLocationId > 0)
            query = query.Where(a => a.OrganizationLocationId == organizationLocationId);
        var chosen = (organizationUsers ?? Array.Empty<string>()).Select(s => int.TryParse(s, out var i) ? i : 0).Where(i => i > 0).ToList();
        if (chosen.Count > 0)
            query = query.Where(a => chosen.Contains(a.AccountID));
        var names = LocationNames(itemId);
        var users = query.ToList().Select(a => ToOrganizationUser(a, names))
            .Where(u => string.IsNullOrEmpty(filterColumn)
                ? Like(u.DisplayName, filterValue) || Like(u.UserPrincipalName, filterValue) || Like(u.PrimaryEmailAddress, filterValue) || Like(u.AccountName, filterValue)
                : Like(ColumnText(u, filterColumn), filterValue))
            .ToList();
        users = ByDirectory(item, users, userStatus, jobTitle, department);
        var sorted = SortBy(users.OrderBy(u => u.DisplayName), sortColumn);
        return new OrganizationUsersPaged { RecordsCount = users.Count, PageUsers = Page(sorted, startRow, maximumRows).ToArray() };
    }

    /// <summary>
    /// The accounts of the users page's status (UserStatuses: 0 all, 1 disabled, 2 password to reset, 3/4 with/without
    /// Microsoft 365, 5/9/10 with RDS, with RDS and no Microsoft 365, without RDS, 6 without service level, 11 holding the
    /// licence of the offer in the parameter, 13 of the service level in it, 20/21 with/without an EMS licence, 22 shared
    /// and 23 room mailboxes, 25 risky users, 26 without licences, 27 with user role issues, 28 of the user role in the
    /// parameter ("5" or "5:Issues"), 29 of the user role check status in it). 7, 8 and 12 are the directory's or the
    /// chosen accounts; the others have no record here and list everyone.
    /// </summary>
    private IQueryable<ExchangeAccountsEntity> ByStatus(IQueryable<ExchangeAccountsEntity> query, int itemId, int userStatus, string? param)
    {
        var rds = _db.RDSCollectionUsers.Select(r => r.AccountID);
        var licensed = _db.O365UserLicenses.Where(l => l.ItemID == itemId);
        var ems = licensed.Where(l => l.Offer.O365OfferResourceGroups.Any(g => g.ResourceGroup.Name.Contains("EMS"))).Select(l => l.AccountID);
        var parts = (param ?? "").Split(':');
        var id = int.TryParse(parts[0], out var i) ? i : 0;
        var roles = _db.UserRoleAssignments.Where(r => userStatus != 28 || r.UserRoleId == id).Select(r => r.AccountId);
        var check = userStatus == 29 ? parts[0] : parts.Length > 1 ? parts[1] : null;
        switch (userStatus)
        {
            case 1: return query.Where(a => a.DisabledByCustomer == true);
            case 2: return query.Where(a => a.ExchangeAccountPasswordResetState != null);
            case 3: return query.Where(a => a.IsO365Account);
            case 4: return query.Where(a => !a.IsO365Account);
            case 5: return query.Where(a => rds.Contains(a.AccountID));
            case 6: return query.Where(a => a.LevelID == null);
            case 9: return query.Where(a => rds.Contains(a.AccountID) && !a.IsO365Account);
            case 10: return query.Where(a => !rds.Contains(a.AccountID));
            case 11: return query.Where(a => licensed.Any(l => l.AccountID == a.AccountID && l.OfferId == param));
            case 13: return query.Where(a => a.LevelID == id);
            case 20: return query.Where(a => ems.Contains(a.AccountID));
            case 21: return query.Where(a => !ems.Contains(a.AccountID));
            case 22: return query.Where(a => a.AccountType == (int)ExchangeAccountType.SharedMailbox);
            case 23: return query.Where(a => a.AccountType == (int)ExchangeAccountType.Room);
            case 25:
                var risky = _db.ConnectWiseRiskyUser.Where(r => r.ItemId == itemId).Select(r => r.RiskyUserId).ToList().Select(g => g.ToString()).ToList();
                return query.Where(a => risky.Contains(a.AzureObjectId!));
            case 26: return query.Where(a => !licensed.Any(l => l.AccountID == a.AccountID));
            case 27: return query.Where(a => a.UserRoleComplianceStatus != null && a.UserRoleComplianceStatus.IssueCount > 0);
            case 28 or 29:
                query = query.Where(a => roles.Contains(a.AccountID));
                return check switch
                {
                    "NotChecked" => query.Where(a => a.UserRoleComplianceStatus == null),
                    "Issues" => query.Where(a => a.UserRoleComplianceStatus != null && a.UserRoleComplianceStatus.IssueCount > 0),
                    "CouldNotVerify" => query.Where(a => a.UserRoleComplianceStatus != null && a.UserRoleComplianceStatus.IssueCount == 0 && a.UserRoleComplianceStatus.WarningCount > 0),
                    "UpToDate" => query.Where(a => a.UserRoleComplianceStatus != null && a.UserRoleComplianceStatus.IssueCount == 0 && a.UserRoleComplianceStatus.WarningCount == 0),
                    _ => query,
                };
            default: return query;
        }
    }

    /// <summary>
    /// The users of the directory's values that the page asks for: not signed in for 90 days (7), without a manager (12),
    /// of the job title and of the department (the same text, case aside); each user's values read as its settings are.
    /// </summary>
    private List<OrganizationUser> ByDirectory(ServiceItemsEntity item, List<OrganizationUser> users, int userStatus, string? jobTitle, string? department)
    {
        if (userStatus == 7)
        {
            var since = DateTimeOffset.Now.AddDays(-90);
            var inactive = OrgProxy(item).GetOrganizationUserLastLogons(OrgId(item.ItemID))
                .Where(u => u.LastLogonDate == null || u.LastLogonDate < since).Select(u => u.SamAccountName).ToHashSet(StringComparer.OrdinalIgnoreCase);
            users = users.Where(u => u.SamAccountName != null && inactive.Contains(u.SamAccountName)).ToList();
        }
        if (userStatus != 12 && string.IsNullOrWhiteSpace(jobTitle) && string.IsNullOrWhiteSpace(department))
            return users;
        static bool Same(string? wanted, string? value) =>
            string.IsNullOrWhiteSpace(wanted) || string.Equals(wanted.Trim(), value?.Trim(), StringComparison.OrdinalIgnoreCase);
        return users.Where(u => GetUserGeneralSettings(item.ItemID, u.AccountId) is { } s
            && (userStatus != 12 || s.Manager == null) && Same(jobTitle, s.JobTitle) && Same(department, s.Department)).ToList();
    }

    public Task<OrganizationUsersPaged> GetOrganizationUsersPaged(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int organizationLocationId, int userStatus, string[] organizationUsers, string userStatusParam) =>
        Task.FromResult(UsersPage(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows, organizationLocationId, organizationUsers, userStatus, userStatusParam));

    public Task<OrganizationUsersPaged> GetOrganizationUsersPagedSimple(int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int organizationLocationId, int userStatus, string[] organizationUserIds, string userStatusParam, string jobTitle, string department) =>
        Task.FromResult(UsersPage(itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows, organizationLocationId, organizationUserIds, userStatus, userStatusParam, jobTitle, department));

    public List<OrganizationUser> SearchAccounts(int itemId, string filterColumn, string filterValue, string sortColumn, bool includeMailboxes)
    {
        DemandOrgItem(itemId);
        var types = includeMailboxes ? UserAccountTypes : new[] { ExchangeAccountType.User };
        var names = LocationNames(itemId);
        var users = OrgAccounts(itemId, types).ToList().Select(a => ToOrganizationUser(a, names))
            .Where(u => string.IsNullOrEmpty(filterColumn)
                ? Like(u.DisplayName, filterValue) || Like(u.PrimaryEmailAddress, filterValue)
                : Like(ColumnText(u, filterColumn), filterValue));
        return SortBy(users.OrderBy(u => u.DisplayName), sortColumn).ToList();
    }

    /// <summary>
    /// The user's settings: the account as the panel keeps it, with the directory's values (names, address, phones,
    /// manager...) on top where the provider answers; a provider that can't be reached leaves the panel's values. The
    /// WebDavPortal's verification page reads them with no one signed in, for the account of an open access token.
    /// </summary>
    public OrganizationUser GetUserGeneralSettings(int itemId, int accountId)
    {
        var item = !_security.IsAuthenticated && SecurityContext.IsWebDav
            && _db.AccessTokens.Any(t => t.ItemID == itemId && t.AccountID == accountId && t.ExpirationDate > DateTime.UtcNow)
            ? FindOrgItem(itemId) ?? throw new InvalidOperationException($"Organization {itemId} is not found.")
            : DemandOrgItem(itemId);
        var account = FindAccount(itemId, accountId);
        if (account == null)
            return null!;
        var user = ToOrganizationUser(account, LocationNames(itemId));
        if (!account.IsO365Account && string.IsNullOrEmpty(account.AccountName))
            return user;
        try
        {
            // A Microsoft 365 account has no directory object: its directory values (country...) are its tenant's, read through Graph.
            var remote = account.IsO365Account
                ? Servers.ServiceProxyFactory.GetPackageServiceProxy<Core.Server.Client.MicrosoftOnlineServicesProxy>(_db, item.PackageID ?? 0, ResourceGroups.MicrosoftOnlineServices)
                    .GetADUsersFromAADUsers(GetOrgSettings<OrganizationO365Settings>(itemId, O365SettingsName) ?? new OrganizationO365Settings(), [user]).FirstOrDefault()
                : OrgProxy(item).GetUserGeneralSettings(account.AccountName, OrgId(itemId));
            if (remote != null)
                MergeDirectoryValues(user, remote);
        }
        catch (Exception ex) when (ex is not UnauthorizedAccessException)
        {
            user.UserNotFoundInAzure = false;
        }
        return user;
    }

    private static void MergeDirectoryValues(OrganizationUser user, OrganizationUser remote)
    {
        user.FirstName = remote.FirstName;
        user.Initials = remote.Initials;
        user.LastName = remote.LastName;
        user.Address = remote.Address;
        user.City = remote.City;
        user.State = remote.State;
        user.Zip = remote.Zip;
        user.Country = remote.Country;
        user.JobTitle = remote.JobTitle;
        user.Company = remote.Company;
        user.Department = remote.Department;
        user.Office = remote.Office;
        user.Manager = remote.Manager;
        user.BusinessPhone = remote.BusinessPhone;
        user.Fax = remote.Fax;
        user.HomePhone = remote.HomePhone;
        user.MobilePhone = remote.MobilePhone;
        user.Extension1 = remote.Extension1;
        user.DirectPhone = remote.DirectPhone;
        user.Extension2 = remote.Extension2;
        user.Pager = remote.Pager;
        user.WebPage = remote.WebPage;
        user.Notes = remote.Notes;
        user.ExternalEmail = remote.ExternalEmail;
        user.Disabled = remote.Disabled;
        user.Locked = remote.Locked;
        user.UserMustChangePassword = remote.UserMustChangePassword;
        user.PasswordNeverExpires = remote.PasswordNeverExpires;
        user.DistinguishedName = remote.DistinguishedName;
        user.PasswordExpirationDateTime = remote.PasswordExpirationDateTime;
        user.Custom1 = remote.Custom1; user.Custom2 = remote.Custom2; user.Custom3 = remote.Custom3; user.Custom4 = remote.Custom4;
        user.Custom5 = remote.Custom5; user.Custom6 = remote.Custom6; user.Custom7 = remote.Custom7; user.Custom8 = remote.Custom8;
        user.Custom9 = remote.Custom9; user.Custom10 = remote.Custom10;
    }

    public OrganizationUser GetUserGeneralSettingsWithExtraData(int itemId, int accountId)
    {
        var user = GetUserGeneralSettings(itemId, accountId);
        if (user != null)
            user.IsPendingPassword = _db.ExchangeAccountPasswordResetState.Any(s => s.AccountID == accountId);
        return user!;
    }

    public OrganizationUser[] GetUsersGeneralSettings(int itemId, int[] accountIds) =>
        (accountIds ?? Array.Empty<int>()).Distinct().Select(id => GetUserGeneralSettings(itemId, id)).Where(u => u != null).ToArray();

    /// <summary>
    /// Saves the user's settings: the directory's values go to the provider, the panel's (display name, alternate
    /// e-mail, level, VIP, location, exclusions...) to the account. A new password must meet the policy.
    /// </summary>
    public int SetUserGeneralSettings(int itemId, int accountId, string displayName, string password, string alternateEmail, bool hideAddressBook, bool disabled, bool locked, bool excludeFromIUReport, string firstName, string initials, string lastName, string address, string city, string state, string zip, string country, string jobTitle, string company, string department, string office, string managerAccountName, string businessPhone, string fax, string homePhone, string mobilePhone, string extension1, string directPhone, string extension2, string pager, string webPage, string notes, string externalEmail, string subscriberNumber, int levelId, bool isVIP, bool userMustChangePassword, bool passwordNeverExpires, int? organizationLocationId, string twoFactorProvider, bool excludeFromMaichimpSync, int? deviceProfileOverride, bool autoRenewPassword, bool savePasswordToVault, bool excludeFromUsersWithoutManagerReport, bool excludeFromMFACompliance, string exclusionReasonMFACompliance, int? exclusionReasonMFAComplianceUpdatedBy, bool excludeFromMFAEnforcement, bool excludeFromBlockLegacyAuthentication, bool ignoreOversizedMailboxCondition)
    {
        var check = AccountForChange(itemId, accountId, out var account);
        if (check < 0)
            return check;
        if (string.IsNullOrWhiteSpace(displayName))
            return ErrorInvalidData;
        if (!string.IsNullOrEmpty(password) && !PasswordPolicyValidator.IsValid(PasswordPolicyOf(itemId), password, account.AccountName))
            return ErrorPasswordPolicy;
        if (organizationLocationId is int loc && loc > 0 && !_db.OrganizationLocations.Any(l => l.ID == loc && l.ItemID == itemId))
            return ErrorInvalidData;
        var item = FindOrgItem(itemId)!;
        if (!account.IsO365Account && !string.IsNullOrEmpty(account.AccountName))
        {
            var result = InTask("UPDATE_USER_GENERAL", account.UserPrincipalName ?? account.AccountName, () =>
            {
                OrgProxy(item).SetUserGeneralSettings(OrgId(itemId), account.AccountName, displayName, password, hideAddressBook, disabled, locked,
                    firstName, initials, lastName, address, city, state, zip, country, jobTitle, company, department, office, managerAccountName,
                    businessPhone, fax, homePhone, mobilePhone, extension1, directPhone, extension2, pager, webPage, notes, externalEmail,
                    userMustChangePassword, passwordNeverExpires);
                return 0;
            });
            if (result < 0)
                return result;
        }
        else if (account.IsO365Account && O365Tenant(_db, itemId) is (var proxy, var settings))
        {
            if (!string.IsNullOrEmpty(password) && proxy.SetO365UserPassword(settings, account.UserPrincipalName!, password, account.AzureObjectId!) is { IsSuccess: false })
                return ErrorProvider;
            if (proxy.SetO365UserPasswordNeverExpireUsingObjectId(account.UserPrincipalName!, account.AzureObjectId!, settings, passwordNeverExpires) is { IsSuccess: false })
                return ErrorProvider;
        }
        account.DisplayName = displayName.Trim();
        account.AlternateEmailAddress = string.IsNullOrWhiteSpace(alternateEmail) ? null : alternateEmail.Trim();
        account.ExcludedFromIUReport = excludeFromIUReport;
        account.SubscriberNumber = subscriberNumber;
        account.LevelID = levelId > 0 ? levelId : null;
        account.IsVIP = isVIP;
        account.OrganizationLocationId = organizationLocationId > 0 ? organizationLocationId : null;
        account.TwoFactorProvider = twoFactorProvider;
        account.ExcludeFromMailchimpSync = excludeFromMaichimpSync;
        account.DeviceProfileOverride = deviceProfileOverride;
        account.AutoRenewPassword = autoRenewPassword;
        account.SavePasswordToVault = savePasswordToVault;
        account.ExcludeFromUsersWithoutManagerReport = excludeFromUsersWithoutManagerReport;
        if (account.ExcludeFromMFACompliance != excludeFromMFACompliance || account.ExclusionReasonMFACompliance != exclusionReasonMFACompliance)
            account.ExclusionReasonMFAComplianceUpdatedOn = DateTime.UtcNow;
        account.ExcludeFromMFACompliance = excludeFromMFACompliance;
        account.ExclusionReasonMFACompliance = exclusionReasonMFACompliance;
        account.ExclusionReasonMFAComplianceUpdatedBy = exclusionReasonMFAComplianceUpdatedBy;
        account.ExcludeFromMFAEnforcement = excludeFromMFAEnforcement;
        account.ExcludeFromBlockLegacyAuthentication = excludeFromBlockLegacyAuthentication;
        account.IgnoreOversizedMailboxCondition = ignoreOversizedMailboxCondition;
        account.DisabledByCustomer = disabled;
        _db.SaveChanges();
        return 0;
    }

    public void UpdateUserCustomData(int itemId, int accountId, string custom1, string custom2, string custom3, string custom4, string custom5, string custom6, string custom7, string custom8, string custom9, string custom10)
    {
        if (AccountForChange(itemId, accountId, out var account) < 0)
            throw new UnauthorizedAccessException($"The signed-in user may not change account {accountId}.");
        // The custom fields are the directory's; a Microsoft 365 account has no directory object (as in SetUserGeneralSettings).
        if (!account.IsO365Account)
            OrgProxy(FindOrgItem(itemId)!).UpdateUserCustomData(OrgId(itemId), account.AccountName, custom1, custom2, custom3, custom4, custom5, custom6, custom7, custom8, custom9, custom10);
    }

    /// <summary>A dated property of the user (birth, hire), kept as invariant text in OrganizationUserProperties.</summary>
    public void AddOrUpdateOrganizationUserDateProperty(int accountId, UserProperty property, DateTime? value)
    {
        SetUserProperty(accountId, property, value?.ToString("o", global::System.Globalization.CultureInfo.InvariantCulture));
        // A Microsoft 365 account's dates are its tenant user's birthday and employeeHireDate.
        if (value != null && ReadAccount(accountId) is { IsO365Account: true } account && O365Tenant(_db, account.ItemID) is (var proxy, var settings))
            proxy.SetAADUserDateProperty(settings, account.AzureObjectId ?? account.UserPrincipalName!,
                property is UserProperty.BirthDate or UserProperty.DateOfBirth ? "birthday" : "employeeHireDate", value.Value);
    }

    public DateTime? GetOrganizationUserDateProperty(int accountId, UserProperty property) =>
        GetOrganizationUserStringProperty(accountId, property) is { Length: > 0 } text
            && DateTime.TryParse(text, global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.DateTimeStyles.RoundtripKind, out var d) ? d : null;

    public string GetOrganizationUserStringProperty(int accountId, UserProperty property)
    {
        if (ReadAccount(accountId) == null)
            return null!;
        var row = _db.OrganizationUserProperties.FirstOrDefault(p => p.AccountId == accountId && p.Property == (int)property);
        return row == null ? null! : CryptoUtils.DecryptForAgent(row.ValueEncrypted);
    }

    public void AddOrUpdateOrganizationUserStringProperty(int accountId, UserProperty property, string value) => SetUserProperty(accountId, property, value);

    private void SetUserProperty(int accountId, UserProperty property, string? value)
    {
        if (ReadAccount(accountId) == null)
            throw new InvalidOperationException($"Account {accountId} is not found.");
        var row = _db.OrganizationUserProperties.FirstOrDefault(p => p.AccountId == accountId && p.Property == (int)property);
        if (value == null)
        {
            if (row != null)
                _db.OrganizationUserProperties.Remove(row);
        }
        else if (row == null)
            _db.OrganizationUserProperties.Add(new OrganizationUserPropertiesEntity { AccountId = accountId, Property = (int)property, Type = 0, ValueEncrypted = CryptoUtils.EncryptForAgent(value) });
        else
            row.ValueEncrypted = CryptoUtils.EncryptForAgent(value);
        _db.SaveChanges();
    }

    public int SetUserServiceLevel(int itemId, int accountId, int levelId)
    {
        var check = AccountForChange(itemId, accountId, out var account);
        if (check < 0)
            return check;
        if (levelId > 0 && !_db.SupportServiceLevels.Any(l => l.LevelID == levelId))
            return ErrorInvalidData;
        account.LevelID = levelId > 0 ? levelId : null;
        _db.SaveChanges();
        return 0;
    }

    public async Task<int> SetUsersManager(int itemId, int[] accountIds, int managerAccountId)
    {
        var check = AccountForChange(itemId, managerAccountId, out var manager);
        if (check < 0)
            return check;
        var names = OrgAccounts(itemId).Where(a => accountIds.Contains(a.AccountID) && a.AccountID != managerAccountId).Select(a => a.AccountName).ToList();
        if (names.Count == 0)
            return 0;
        await OrgProxy(FindOrgItem(itemId)!).SetUsersManagerAsync(OrgId(itemId), names.ToArray(), manager.AccountName);
        return 0;
    }

    /// <summary>Renames the user's sign-in (UPN) to another domain of the organization; the address must be free.</summary>
    public int SetUserPrincipalName(int itemId, int accountId, string userPrincipalName, InheritUPN inherit)
    {
        var check = AccountForChange(itemId, accountId, out var account);
        if (check < 0)
            return check;
        var upn = (userPrincipalName ?? "").Trim();
        var at = upn.IndexOf('@');
        if (at <= 0 || !DomainNames(itemId).Any(d => string.Equals(d.DomainName, upn[(at + 1)..], StringComparison.OrdinalIgnoreCase)))
            return ErrorInvalidData;
        if (!string.Equals(upn, account.UserPrincipalName, StringComparison.OrdinalIgnoreCase) && AddressTaken(upn))
            return ErrorAccountNameExists;
        if (!account.IsO365Account)
            OrgProxy(FindOrgItem(itemId)!).SetUserPrincipalName(OrgId(itemId), account.AccountName, upn);
        else if (inherit.HasFlag(InheritUPN.O365) && O365Tenant(_db, itemId) is (var proxy, var settings)
                 && proxy.SetO365UserPrincipalName(ToOrganizationUser(account), upn, settings) is { IsSuccess: false })
            return ErrorProvider;
        account.UserPrincipalName = upn;
        _db.SaveChanges();
        if (inherit.HasFlag(InheritUPN.PrimaryEmail) && account.AccountType == (int)ExchangeAccountType.Mailbox)
            return SetMailboxPrimaryEmailAddress(itemId, accountId, upn);
        return 0;
    }

    /// <summary>
    /// Sets the user's password at the directory after the organization's policy check; where the organization's
    /// password settings send a password change notification, the user is told (OrganizationUserPasswordChangeNotificationLetter).
    /// </summary>
    public int SetUserPassword(int itemId, int accountId, string password)
    {
        var check = AccountForChange(itemId, accountId, out var account);
        if (check < 0)
            return check;
        if (!PasswordPolicyValidator.IsValid(PasswordPolicyOf(itemId), password, account.AccountName))
            return ErrorPasswordPolicy;
        var result = InTask("SET_USER_PASSWORD", account.UserPrincipalName ?? "", () =>
        {
            if (!account.IsO365Account)
                OrgProxy(FindOrgItem(itemId)!).SetUserPassword(OrgId(itemId), account.AccountName, password);
            else if (O365Tenant(_db, itemId) is (var proxy, var settings)
                     && proxy.SetO365UserPassword(settings, account.UserPrincipalName!, password, account.AzureObjectId!) is { IsSuccess: false } failed)
                throw new InvalidOperationException(string.Join("; ", failed.ErrorCodes));
            _db.ExchangeAccountPasswordResetState.Where(s => s.AccountID == accountId).ExecuteDelete();
            return 0;
        });
        if (result == 0 && GetOrganizationPasswordSettings(itemId).SendPasswordChangeNotification)
            AccountLetter(itemId, account, "OrganizationUserPasswordChangeNotificationLetter",
                string.IsNullOrWhiteSpace(account.PrimaryEmailAddress) ? account.AlternateEmailAddress : account.PrimaryEmailAddress,
                "Your password was changed", $"The password of {account.UserPrincipalName} was changed at {DateTime.UtcNow:u}.", new());
        return result;
    }

    public int SetUserCountry(int itemId, int accountId, string country)
    {
        var check = AccountForChange(itemId, accountId, out var account);
        if (check < 0)
            return check;
        var user = GetUserGeneralSettings(itemId, accountId);
        OrgProxy(FindOrgItem(itemId)!).SetUserAzureAttributesSettings(OrgId(itemId), account.AccountName, user.DisplayName, user.FirstName, user.LastName,
            user.Address, user.City, user.State, user.Zip, country, user.JobTitle, user.Department, user.Office, user.Manager?.AccountName,
            user.BusinessPhone, user.Extension1, user.Fax, user.MobilePhone, false);
        return 0;
    }

    /// <summary>Moves the office name of all users of the organization in the old office to the new one.</summary>
    public void SetUsersOffice(int itemId, string office, string oldOffice)
    {
        if (OrgForChange(itemId, out var item) < 0)
            throw new UnauthorizedAccessException($"The signed-in user may not change organization {itemId}.");
        var proxy = OrgProxy(item);
        var orgId = OrgId(itemId);
        foreach (var account in OrgUsers(itemId).Where(a => !a.IsO365Account).ToList())
        {
            var current = proxy.GetUserGeneralSettings(account.AccountName, orgId);
            if (current != null && string.Equals(current.Office ?? "", oldOffice ?? "", StringComparison.OrdinalIgnoreCase))
                proxy.SetUserGeneralSettingsOfficeOnly(orgId, account.AccountName, office);
        }
    }

    public byte[] GetUserThumbnailPhoto(int itemId, int accountId)
    {
        DemandOrgItem(itemId);
        var account = FindAccount(itemId, accountId);
        return account == null || account.IsO365Account ? null! : OrgProxy(FindOrgItem(itemId)!).GetUserThumbnailPhoto(account.AccountName, OrgId(itemId));
    }

    public ResultObject SetUserThumbnailPhoto(int itemId, int accountId, byte[] photo)
    {
        var check = AccountForChange(itemId, accountId, out var account);
        if (check < 0)
            return new ResultObject { IsSuccess = false, ErrorCodes = new() { check.ToString(global::System.Globalization.CultureInfo.InvariantCulture) } };
        try
        {
            OrgProxy(FindOrgItem(itemId)!).SetUserThumbnailPhoto(OrgId(itemId), account.AccountName, photo);
            return new ResultObject { IsSuccess = true };
        }
        catch (Exception ex)
        {
            return new ResultObject { IsSuccess = false, ErrorCodes = new() { ex.Message } };
        }
    }

    #endregion

    #region Deleted users

    /// <summary>
    /// Deletes the user: removes it from the directory (unless the Microsoft 365 user is to stay) and keeps the account
    /// as a deleted user (type DeletedUser with its record of who deleted it and when), which the deleted-users page
    /// lists. A deleted user deleted again is removed for good.
    /// </summary>
    public int DeleteUser(int itemId, int accountId, bool leaveUserInO365, bool deleteFromRemoteAd) =>
        SetDeletedUser(new DeleteUserTaskExecuteDataModel { ItemId = itemId, AccountId = accountId, LeaveO365User = leaveUserInO365, DeleteFromRemoteAd = deleteFromRemoteAd });

    public int SetDeletedUser(DeleteUserTaskExecuteDataModel data)
    {
        if (data == null)
            return ErrorInvalidData;
        var check = AccountForChange(data.ItemId, data.AccountId, out var account);
        if (check < 0)
            return check;
        var item = FindOrgItem(data.ItemId)!;
        var name = account.UserPrincipalName ?? account.AccountName ?? "";
        // The deletion is told to the user who ran it in DeleteAccountSuccessMessage, or DeleteAccountFailMessage with the error.
        return Users.UserTaskLetter.SendOutcome(_db, _system, _taskManager, _security.UserId, "User", name, "Deleted",
            ("DeleteAccountSuccessMessage", $"The user {name} is deleted"), ("DeleteAccountFailMessage", $"The user {name} was not deleted"),
            TaskLetterValues(data.ItemId, account), () => InTask("DELETE_USER", name, () =>
        {
            if (account.AccountType == (int)ExchangeAccountType.DeletedUser)
            {
                _db.ExchangeDeletedAccounts.Where(d => d.AccountID == account.AccountID).ExecuteDelete();
                _db.OrganizationUserProperties.Where(p => p.AccountId == account.AccountID).ExecuteDelete();
                _db.ExchangeAccountEmailAddresses.Where(e => e.AccountID == account.AccountID).ExecuteDelete();
                _db.ExchangeAccounts.Remove(account);
                _db.SaveChanges();
                return 0;
            }
            if (!account.IsO365Account && !string.IsNullOrEmpty(account.AccountName))
                OrgProxy(item).DeleteUser(account.AccountName, OrgId(data.ItemId));
            var inTenant = account.IsO365Account;
            if (inTenant && !data.LeaveO365User)
            {
                var objectId = account.AzureObjectId;
                var removed = _services.GetRequiredService<MicrosoftOnlineServices.IOffice365SyncController>().SetUserSynchronizationWithO365(data.ItemId, account.AccountID, false);
                if (!removed.IsSuccess)
                    return removed.Value < 0 ? removed.Value : ErrorProvider;
                // Kept: the tenant's deleted user is restored by its object id.
                account.AzureObjectId = objectId;
            }
            var aliases = _db.ExchangeAccountEmailAddresses.Where(e => e.AccountID == account.AccountID).Select(e => e.EmailAddress).ToList();
            _db.ExchangeDeletedAccounts.Add(new ExchangeDeletedAccountsEntity
            {
                AccountID = account.AccountID,
                OriginAT = account.AccountType,
                DeletedOn = DateTime.UtcNow,
                DeletedBy = data.DeletedBy > 0 ? data.DeletedBy : _security.UserId > 0 ? _security.UserId : null,
                IsAzureADUser = inTenant,
                ServiceLevelId = account.LevelID,
                EmailAliases = aliases.Count > 0 ? string.Join(";", aliases) : null,
                EmailSignatureId = account.EmailSignatureId,
                OneDriveRetentionDays = data.OneDriveRetentionDays,
                OneDriveNewOwner = data.OneDriveNewOwner,
                BoundPeerUserId = data.BoundPeerUserId,
                HadPendingPasswordReset = _db.ExchangeAccountPasswordResetState.Any(s => s.AccountID == account.AccountID),
            });
            account.AccountType = (int)ExchangeAccountType.DeletedUser;
            account.AccountStatus = (int)ExchangeAccountStatus.Active;
            _db.ExchangeAccountPasswordResetState.Where(s => s.AccountID == account.AccountID).ExecuteDelete();
            _db.SaveChanges();
            return 0;
        }));
    }

    private IQueryable<OrganizationDeletedUser> DeletedUsers(int itemId) =>
        from a in _db.ExchangeAccounts
        join d in _db.ExchangeDeletedAccounts on a.AccountID equals d.AccountID
        join u in _db.Users on d.DeletedBy equals (int?)u.UserID into deleters
        from u in deleters.DefaultIfEmpty()
        where a.ItemID == itemId && a.AccountType == (int)ExchangeAccountType.DeletedUser
        select new OrganizationDeletedUser
        {
            AccountId = a.AccountID,
            DisplayName = a.DisplayName,
            UserPrincipalName = a.UserPrincipalName,
            PrimaryEmailAddress = a.PrimaryEmailAddress,
            DeletedBy = d.DeletedBy ?? 0,
            DeletedByDisplayName = u == null ? null : u.Username,
            OriginAT = (ExchangeAccountType)d.OriginAT,
            DeletedOn = d.DeletedOn ?? DateTime.MinValue,
            IsOneDriveExists = d.IsOneDriveExists,
            OneDriveRetentionDays = d.OneDriveRetentionDays,
            OneDriveNewOwner = d.OneDriveNewOwner,
            IsAzureADUser = d.IsAzureADUser ?? false,
            KindOfLicenses = d.KindOfLicenses,
            EmailAliases = d.EmailAliases,
            EnableEmailSecurity = d.EnableEmailSecurity ?? false,
            EnableEmailProtectionReport = d.EnableEmailProtectionReport ?? false,
            EmailSignatureId = d.EmailSignatureId ?? 0,
            GroupsAndDistributionLists = d.GroupsAndDistributionLists,
            AccessToRDS = d.AccessToRDS ?? false,
            AccessToCloudFolder = d.AccessToCloudFolder,
            HavePersonalFolderWithInformation = d.HavePersonalFolderWithInformation ?? false,
        };

    public OrganizationDeletedUsersPaged GetOrganizationDeletedUsersPaged(int itemId, DataQueryOptions dataQueryOptions)
    {
        DemandOrgItem(itemId);
        var options = dataQueryOptions ?? new DataQueryOptions();
        var rows = DeletedUsers(itemId).ToList()
            .Where(u => string.IsNullOrEmpty(options.FilterColumn)
                ? Like(u.DisplayName, options.FilterValue) || Like(u.UserPrincipalName, options.FilterValue) || Like(u.PrimaryEmailAddress, options.FilterValue)
                : Like(ColumnText(u, options.FilterColumn), options.FilterValue))
            .OrderByDescending(u => u.DeletedOn).ToList();
        var size = options.PageSize > 0 ? options.PageSize : int.MaxValue;
        var start = options.PageSize > 0 ? Math.Max(0, options.PageIndex) * options.PageSize : 0;
        return new OrganizationDeletedUsersPaged { RecordsCount = rows.Count, PageDeletedUsers = Page(rows, start, size).ToArray() };
    }

    public OrganizationDeletedUser GetOrganizationDeletedUser(int itemId, int accountId)
    {
        DemandOrgItem(itemId);
        var user = DeletedUsers(itemId).FirstOrDefault(u => u.AccountId == accountId);
        if (user != null && FindAccount(itemId, accountId) is { } account)
            user.User = ToOrganizationUser(account, LocationNames(itemId));
        return user!;
    }

    #endregion
}
