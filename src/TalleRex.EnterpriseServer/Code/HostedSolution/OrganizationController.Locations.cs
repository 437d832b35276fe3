using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.HostedSolution;
using CustomField = TalleRex.EnterpriseServer.Base.CustomFields.CustomField;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// An organization's locations, the support and organization service levels, custom fields and a user's additional
/// groups: records the panel keeps. A location is also an OU below the organization's in the directory, named by its
/// LocationId (its name when made, kept by a rename; as the import reads it), where its accounts are moved.
/// </summary>
public partial class OrganizationController
{
    public const int ErrorLocationExists = -2720;
    public const int ErrorLocationNotFound = -2721;
    public const int ErrorServiceLevelInUse = -2722;

    /// <summary>The organization's property (ServiceItemProperties) that names its organization service level.</summary>
    internal const string OrgServiceLevelProperty = "OrganizationServiceLevelId";

    /// <summary>A space gives the level of this name and the accounts it counts by the quota "ServiceLevel.&lt;level name&gt;".</summary>
    private const string ServiceLevelQuotaPrefix = "ServiceLevel.";

    /// <summary>The address of a location has no column: it is kept on the organization, one property per location.</summary>
    private static string LocationAddressProperty(int locationId) => "LocationAddress." + locationId;

    private sealed class LocationAddress
    {
        public string? Address { get; set; }
        public string? Address2 { get; set; }
        public string? City { get; set; }
        public string? State { get; set; }
        public string? Zip { get; set; }
        public string? Country { get; set; }
        public string? PhoneNumber { get; set; }
        public string? PhoneNumber2 { get; set; }
        public string? SecondaryPhone { get; set; }
        public string? Fax { get; set; }
    }

    #region Locations

    public int AddOrganizationLocation(int itemId, OrganizationLocation location)
    {
        var check = OrgForChange(itemId, out var item);
        if (check < 0)
            return check;
        var name = location?.LocationName?.Trim();
        if (string.IsNullOrEmpty(name))
            return ErrorInvalidData;
        if (_db.OrganizationLocations.Any(l => l.ItemID == itemId && l.LocationName.ToLower() == name.ToLower()))
            return ErrorLocationExists;
        var row = new OrganizationLocationsEntity { ItemID = itemId };
        CopyLocation(location!, row, name);
        InTask("ADD_LOCATION", name, () => OrgProxy(item).CreateLocation(OrgId(itemId), row.LocationId));
        _db.OrganizationLocations.Add(row);
        _db.SaveChanges();
        SetItemJson(itemId, LocationAddressProperty(row.ID), ToAddress(location!));
        _db.SaveChanges();
        return row.ID;
    }

    public int UpdateOrganizationLocation(int itemId, OrganizationLocation location)
    {
        var check = OrgForChange(itemId, out _);
        if (check < 0)
            return check;
        var row = _db.OrganizationLocations.FirstOrDefault(l => l.ID == location.Id && l.ItemID == itemId);
        if (row == null)
            return ErrorLocationNotFound;
        var name = location.LocationName?.Trim();
        if (string.IsNullOrEmpty(name))
            return ErrorInvalidData;
        if (_db.OrganizationLocations.Any(l => l.ItemID == itemId && l.ID != row.ID && l.LocationName.ToLower() == name.ToLower()))
            return ErrorLocationExists;
        CopyLocation(location, row, name);
        SetItemJson(itemId, LocationAddressProperty(row.ID), ToAddress(location));
        _db.SaveChanges();
        // The location's address goes to its Microsoft 365 users in the tenant.
        if (row.UpdateAddressOfAllAssociatedLocationUsers && O365Tenant(_db, itemId) is (var proxy, var settings))
            foreach (var account in OrgUsers(itemId).Where(a => a.OrganizationLocationId == row.ID && a.IsO365Account).ToList())
                proxy.SetAadUserLocationAttributes(account.UserPrincipalName!, account.AzureObjectId!, settings, new OrganizationUser
                {
                    UserPrincipalName = account.UserPrincipalName, Address = location.Address, City = location.City, State = location.State,
                    Zip = location.Zip, Country = location.Country,
                });
        return 0;
    }

    /// <summary>The accounts and peers placed in the location lose it; they stay in the organization.</summary>
    public async Task<int> DeleteOrganizationLocation(int itemId, int id)
    {
        var check = OrgForChange(itemId, out var item);
        if (check < 0)
            return check;
        var row = await _db.OrganizationLocations.Include(l => l.User).FirstOrDefaultAsync(l => l.ID == id && l.ItemID == itemId);
        if (row == null)
            return ErrorLocationNotFound;
        InTask("DELETE_LOCATION", row.LocationName, () => { OrgProxy(item).DeleteLocation(OrgId(itemId), row.LocationId); return 0; });
        foreach (var account in _db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.OrganizationLocationId == id))
            account.OrganizationLocationId = null;
        row.User.Clear();
        SetItemProperty(itemId, LocationAddressProperty(id), null);
        _db.OrganizationLocations.Remove(row);
        await _db.SaveChangesAsync();
        return 0;
    }

    public OrganizationLocation GetOrganizationLocation(int itemId, int id)
    {
        var item = DemandOrgItem(itemId);
        var row = _db.OrganizationLocations.FirstOrDefault(l => l.ID == id && l.ItemID == itemId);
        return row == null ? null! : ToLocation(row, item.ItemName);
    }

    public OrganizationLocation GetOrganizationLocationFast(int id)
    {
        var row = _db.OrganizationLocations.FirstOrDefault(l => l.ID == id);
        if (row == null)
            return null!;
        var item = DemandOrgItem(row.ItemID);
        return ToLocation(row, item.ItemName);
    }

    /// <summary>The first location of the peer's locations, by ID; with none, an empty location (the create-peer page fills its address from it).</summary>
    public OrganizationLocation GetDefaultLocationByUserId(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var row = _db.Users.Where(u => u.UserID == userId).SelectMany(u => u.Location).OrderBy(l => l.ID).FirstOrDefault();
        return row == null ? new OrganizationLocation() : ToLocation(row, ItemName(row.ItemID));
    }

    public List<OrganizationLocation> GetOrganizationLocations(int itemId) => GetOrganizationLocationsFromDb(itemId, false);

    /// <summary>With <paramref name="withDefault"/>, the list starts with the "no location" choice (ID 0).</summary>
    public List<OrganizationLocation> GetOrganizationLocationsFromDb(int itemId, bool withDefault = true)
    {
        var item = DemandOrgItem(itemId);
        var list = _db.OrganizationLocations.Where(l => l.ItemID == itemId).OrderBy(l => l.LocationName).ToList()
            .Select(l => ToLocation(l, item.ItemName)).ToList();
        if (withDefault)
            list.Insert(0, new OrganizationLocation { Id = 0, ItemId = itemId, ItemName = item.ItemName, LocationName = "Default" });
        return list;
    }

    /// <summary>The locations that the peer is placed in, in the organizations that the caller reaches.</summary>
    public List<OrganizationLocation> GetPeerAvailableOrganizationLocations(int peerUserId)
    {
        _security.CheckUserAccess(_db, peerUserId);
        var rows = _db.Users.Where(u => u.UserID == peerUserId).SelectMany(u => u.Location).OrderBy(l => l.LocationName).ToList();
        return rows.Where(r => FindOrgItem(r.ItemID) is { } item && CanAccessPackage(item.PackageID))
            .Select(r => ToLocation(r, ItemName(r.ItemID))).ToList();
    }

    public int SetExchangeAccountLocationId(int itemId, int accountId, int id)
    {
        var check = AccountForChange(itemId, accountId, out var account);
        if (check < 0)
            return check;
        if (id > 0 && !_db.OrganizationLocations.Any(l => l.ID == id && l.ItemID == itemId))
            return ErrorLocationNotFound;
        MoveToLocation(DemandOrgItem(itemId), [account], id);
        account.OrganizationLocationId = id > 0 ? id : null;
        _db.SaveChanges();
        return 0;
    }

    /// <summary>Moves the accounts that the directory holds (not Microsoft 365 ones) into the location's OU, the organization's for none.</summary>
    private void MoveToLocation(ServiceItemsEntity item, IEnumerable<ExchangeAccountsEntity> accounts, int locationId)
    {
        var ou = locationId > 0 ? _db.OrganizationLocations.Where(l => l.ID == locationId).Select(l => l.LocationId).First() : null;
        foreach (var account in accounts.Where(a => !a.IsO365Account))
            OrgProxy(item).MoveUserToLocation(account.AccountName, OrgId(item.ItemID), ou!, null!);
    }

    public int GetExchangeAccountLocationId(int itemId, int accountId)
    {
        DemandOrgItem(itemId);
        return FindAccount(itemId, accountId)?.OrganizationLocationId ?? 0;
    }

    /// <summary>Moves the accounts as a task of the audit log (the signed-in user's, who is <paramref name="createdBy"/>).</summary>
    public void SetLocationForMultipleAccountsBackground(int itemId, List<int> accountsIds, int locationId, int createdBy)
    {
        var item = DemandOrgItem(itemId);
        if (OrgForChange(itemId, out _) < 0)
            throw new UnauthorizedAccessException($"The signed-in user may not change organization {itemId}.");
        if (locationId > 0 && !_db.OrganizationLocations.Any(l => l.ID == locationId && l.ItemID == itemId))
            throw new InvalidOperationException($"Location {locationId} is not in organization {itemId}.");
        InTask("SET_ACCOUNTS_LOCATION", item.ItemName ?? "", () =>
        {
            var ids = accountsIds ?? [];
            var accounts = _db.ExchangeAccounts.Where(a => a.ItemID == itemId && ids.Contains(a.AccountID)).ToList();
            MoveToLocation(item, accounts, locationId);
            foreach (var account in accounts)
                account.OrganizationLocationId = locationId > 0 ? locationId : null;
            var saved = _db.SaveChanges();
            // The user who set the location (createdBy) is told that it is done.
            var location = _db.OrganizationLocations.Where(l => l.ID == locationId).Select(l => l.LocationName).FirstOrDefault() ?? "";
            Users.UserTaskLetter.Send(_db, _system, _taskManager, createdBy > 0 ? createdBy : _security.UserId, "SetLocationForMultipleUsersCompleteLetter",
                $"{item.ItemName}: {accounts.Count} user(s) moved to {(location.Length > 0 ? location : "no location")}", ["User", "Location"],
                accounts.Select(a => new[] { a.UserPrincipalName ?? a.AccountName, location }),
                new Dictionary<string, string?> { ["Organization"] = item.ItemName, ["Location"] = location });
            return saved;
        });
    }

    private string? ItemName(int itemId) => _db.ServiceItems.Where(i => i.ItemID == itemId).Select(i => i.ItemName).FirstOrDefault();

    private static void CopyLocation(OrganizationLocation from, OrganizationLocationsEntity to, string name)
    {
        to.LocationName = name;
        to.LocationId = string.IsNullOrWhiteSpace(from.LocationId) ? name : from.LocationId.Trim();
        to.LocationCode = from.LocationCode ?? "";
        to.WebsiteUrl = from.WebsiteUrl ?? "";
        to.ManagerAccountId = from.ManagerAccountId > 0 ? from.ManagerAccountId : null;
        to.ExcludeFromManagerRequirement = from.ExcludeFromManagerRequirement;
        to.UpdateAddressOfAllAssociatedLocationUsers = from.UpdateAddressOfAllAssociatedLocationUsers;
    }

    private static LocationAddress ToAddress(OrganizationLocation l) => new()
    {
        Address = l.Address, Address2 = l.Address2, City = l.City, State = l.State, Zip = l.Zip, Country = l.Country,
        PhoneNumber = l.PhoneNumber, PhoneNumber2 = l.PhoneNumber2, SecondaryPhone = l.SecondaryPhone, Fax = l.Fax,
    };

    private OrganizationLocation ToLocation(OrganizationLocationsEntity row, string? itemName)
    {
        var a = GetItemJson<LocationAddress>(row.ItemID, LocationAddressProperty(row.ID)) ?? new LocationAddress();
        return new OrganizationLocation
        {
            Id = row.ID,
            ItemId = row.ItemID,
            ItemName = itemName!,
            LocationName = row.LocationName,
            LocationId = row.LocationId,
            LocationCode = row.LocationCode,
            WebsiteUrl = row.WebsiteUrl,
            ManagerAccountId = row.ManagerAccountId ?? 0,
            ExcludeFromManagerRequirement = row.ExcludeFromManagerRequirement,
            UpdateAddressOfAllAssociatedLocationUsers = row.UpdateAddressOfAllAssociatedLocationUsers,
            Address = a.Address!, Address2 = a.Address2!, City = a.City!, State = a.State!, Zip = a.Zip!, Country = a.Country!,
            PhoneNumber = a.PhoneNumber!, PhoneNumber2 = a.PhoneNumber2!, SecondaryPhone = a.SecondaryPhone!, Fax = a.Fax!,
        };
    }

    #endregion

    #region Support service levels

    public ServiceLevel[] GetSupportServiceLevels() =>
        _db.SupportServiceLevels.Include(l => l.SupportServiceLevelsLicenses).OrderBy(l => l.LevelName).ToList().Select(ToServiceLevel).ToArray();

    public ServiceLevel GetSupportServiceLevel(int levelID)
    {
        var row = _db.SupportServiceLevels.Include(l => l.SupportServiceLevelsLicenses).FirstOrDefault(l => l.LevelID == levelID);
        return row == null ? null! : ToServiceLevel(row);
    }

    public int AddSupportServiceLevel(ServiceLevel serviceLevel)
    {
        DemandAdministrator();
        if (string.IsNullOrWhiteSpace(serviceLevel?.LevelName))
            return ErrorInvalidData;
        var row = new SupportServiceLevelsEntity();
        CopyServiceLevel(serviceLevel, row);
        EnsureServiceLevelQuota(null, row.LevelName);
        _db.SupportServiceLevels.Add(row);
        _db.SaveChanges();
        return row.LevelID;
    }

    public void UpdateSupportServiceLevel(ServiceLevel serviceLevel)
    {
        DemandAdministrator();
        var row = _db.SupportServiceLevels.Include(l => l.SupportServiceLevelsLicenses).FirstOrDefault(l => l.LevelID == serviceLevel.LevelId)
            ?? throw new InvalidOperationException($"Service level {serviceLevel.LevelId} is not found.");
        var oldName = row.LevelName;
        CopyServiceLevel(serviceLevel, row);
        EnsureServiceLevelQuota(oldName, row.LevelName);
        _db.SaveChanges();
    }

    /// <summary>A level that accounts still hold is kept.</summary>
    public TalleRex.Providers.Base.ResultObjects.ResultObject DeleteSupportServiceLevel(int levelId)
    {
        var result = new TalleRex.Providers.Base.ResultObjects.ResultObject { IsSuccess = false };
        if (!_security.IsAdministrator)
        {
            result.ErrorCodes.Add(ErrorAccessDenied.ToString());
            return result;
        }
        var row = _db.SupportServiceLevels.Include(l => l.SupportServiceLevelsLicenses).FirstOrDefault(l => l.LevelID == levelId);
        if (row == null)
        {
            result.ErrorCodes.Add(ErrorItemNotFound.ToString());
            return result;
        }
        if (_db.ExchangeAccounts.Any(a => a.LevelID == levelId))
        {
            result.ErrorCodes.Add(ErrorServiceLevelInUse.ToString());
            return result;
        }
        _db.SupportServiceLevelsLicenses.RemoveRange(row.SupportServiceLevelsLicenses);
        _db.SupportServiceLevels.Remove(row);
        _db.SaveChanges();
        result.IsSuccess = true;
        return result;
    }

    /// <summary>Required where the organization's space has service levels to give (a quota of them) and levels exist.</summary>
    public bool CheckIsServiceLevelRequired(int itemId)
    {
        var item = DemandOrgItem(itemId);
        if (!_db.SupportServiceLevels.Any())
            return false;
        return _db.HostingPlanQuotas.Any(q => q.Quota.QuotaName.StartsWith(ServiceLevelQuotaPrefix)
            && _db.Packages.Any(p => p.PackageID == item.PackageID && p.PlanID == q.PlanID) && q.QuotaValue != 0);
    }

    /// <summary>
    /// A level is given to a space by its quota "ServiceLevel.&lt;level name&gt;" (group Service Levels), which plans
    /// set and the organization's statistics count: made with the level, renamed with it.
    /// </summary>
    private void EnsureServiceLevelQuota(string? oldName, string name)
    {
        QuotasEntity? Find(string level) => _db.Quotas.FirstOrDefault(q => q.QuotaName == ServiceLevelQuotaPrefix + level);
        var quota = (oldName == null ? null : Find(oldName)) ?? Find(name);
        if (quota == null)
        {
            var group = _db.ResourceGroups.FirstOrDefault(g => g.GroupName == ResourceGroups.ServiceLevels);
            if (group == null)
            {
                group = new ResourceGroupsEntity { GroupName = ResourceGroups.ServiceLevels, GroupOrder = (_db.ResourceGroups.Max(g => (int?)g.GroupOrder) ?? 0) + 1, ShowGroup = true };
                _db.ResourceGroups.Add(group);
                _db.SaveChanges();
            }
            quota = new QuotasEntity { GroupID = group.GroupID, QuotaTypeID = 2, QuotaOrder = _db.Quotas.Count(q => q.GroupID == group.GroupID) + 1 };
            _db.Quotas.Add(quota);
        }
        quota.QuotaName = ServiceLevelQuotaPrefix + name;
        quota.QuotaDescription = name;
    }

    private void CopyServiceLevel(ServiceLevel from, SupportServiceLevelsEntity to)
    {
        to.LevelName = from.LevelName.Trim();
        to.LevelDescription = from.LevelDescription;
        to.Color = from.Color;
        to.ConnectWiseContactTypeName = from.ConnectWiseContactTypeName;
        to.ConnectWiseContactsSyncDisabled = from.ConnectWiseContactsSyncDisabled;
        to.EnforceLicenseAssignment = from.EnforceLicenseAssignment;
        var offers = (from.LicenseOffers ?? []).Where(o => !string.IsNullOrEmpty(o)).Distinct().ToList();
        foreach (var gone in to.SupportServiceLevelsLicenses.Where(l => !offers.Contains(l.OfferId)).ToList())
            to.SupportServiceLevelsLicenses.Remove(gone);
        foreach (var offer in offers.Where(o => to.SupportServiceLevelsLicenses.All(l => l.OfferId != o)))
            to.SupportServiceLevelsLicenses.Add(new SupportServiceLevelsLicensesEntity { OfferId = offer });
    }

    private static ServiceLevel ToServiceLevel(SupportServiceLevelsEntity l) => new()
    {
        LevelId = l.LevelID,
        LevelName = l.LevelName,
        LevelDescription = l.LevelDescription,
        Color = l.Color,
        ConnectWiseContactTypeName = l.ConnectWiseContactTypeName,
        ConnectWiseContactsSyncDisabled = l.ConnectWiseContactsSyncDisabled,
        EnforceLicenseAssignment = l.EnforceLicenseAssignment,
        LicenseOffers = (l.SupportServiceLevelsLicenses ?? []).Select(x => x.OfferId).ToArray(),
        LicenseOffersWithUpgrades = (l.SupportServiceLevelsLicenses ?? []).Select(x => x.OfferId).ToArray(),
    };

    private void DemandAdministrator()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator may change service levels.");
    }

    #endregion

    #region Organization service levels

    public async Task<List<OrganizationServiceLevel>> GetOrganizationServiceLevels() =>
        (await _db.OrganizationServiceLevels.OrderBy(l => l.Name).ToListAsync()).Select(l => ToOrgServiceLevel(l, null)).ToList();

    /// <summary>Each level with the number of organizations that hold it (the default also counts those holding none).</summary>
    public async Task<List<OrganizationServiceLevel>> GetOrganizationServiceLevelsWithAssignedCount()
    {
        var levels = await _db.OrganizationServiceLevels.OrderBy(l => l.Name).ToListAsync();
        var assigned = await _db.ServiceItemProperties.Where(p => p.PropertyName == OrgServiceLevelProperty)
            .Select(p => p.PropertyValue).ToListAsync();
        var orgCount = await _db.ExchangeOrganizations.CountAsync();
        return levels.Select(l =>
        {
            var count = assigned.Count(v => v == l.Id.ToString());
            if (l.IsDefault)
                count += orgCount - assigned.Count(v => levels.Any(x => x.Id.ToString() == v));
            return ToOrgServiceLevel(l, count);
        }).ToList();
    }

    public async Task<OrganizationServiceLevel> GetOrganizationServiceLevel(int orgServiceLevelId)
    {
        var row = await _db.OrganizationServiceLevels.FirstOrDefaultAsync(l => l.Id == orgServiceLevelId);
        return row == null ? null! : ToOrgServiceLevel(row, null);
    }

    /// <summary>The level the organization holds, the default one where it holds none.</summary>
    public OrganizationServiceLevel GetOrganizationServiceLevelByOrgId(int orgId)
    {
        DemandOrgItem(orgId);
        var held = int.TryParse(GetItemProperty(orgId, OrgServiceLevelProperty), out var id) ? id : 0;
        var row = _db.OrganizationServiceLevels.FirstOrDefault(l => l.Id == held) ?? _db.OrganizationServiceLevels.FirstOrDefault(l => l.IsDefault);
        return row == null ? null! : ToOrgServiceLevel(row, null);
    }

    public async Task<int> AddOrganizationServiceLevel(OrganizationServiceLevel orgServiceLevel)
    {
        DemandAdministrator();
        if (string.IsNullOrWhiteSpace(orgServiceLevel?.Name))
            return ErrorInvalidData;
        var row = new OrganizationServiceLevelsEntity();
        await CopyOrgServiceLevel(orgServiceLevel, row);
        _db.OrganizationServiceLevels.Add(row);
        await _db.SaveChangesAsync();
        return row.Id;
    }

    public async Task UpdateOrganizationServiceLevel(OrganizationServiceLevel orgServiceLevel)
    {
        DemandAdministrator();
        var row = await _db.OrganizationServiceLevels.FirstOrDefaultAsync(l => l.Id == orgServiceLevel.Id)
            ?? throw new InvalidOperationException($"Organization service level {orgServiceLevel.Id} is not found.");
        await CopyOrgServiceLevel(orgServiceLevel, row);
        await _db.SaveChangesAsync();
    }

    /// <summary>The organizations that held the level fall back to the default one.</summary>
    public async Task DeleteOrganizationServiceLevel(int orgServiceLevelId)
    {
        DemandAdministrator();
        var row = await _db.OrganizationServiceLevels.FirstOrDefaultAsync(l => l.Id == orgServiceLevelId);
        if (row == null)
            return;
        var value = orgServiceLevelId.ToString();
        _db.ServiceItemProperties.RemoveRange(_db.ServiceItemProperties.Where(p => p.PropertyName == OrgServiceLevelProperty && p.PropertyValue == value));
        _db.OrganizationServiceLevels.Remove(row);
        await _db.SaveChangesAsync();
    }

    /// <summary>One default level: making a level the default clears the flag on the others.</summary>
    private async Task CopyOrgServiceLevel(OrganizationServiceLevel f, OrganizationServiceLevelsEntity t)
    {
        if (f.IsDefault)
            foreach (var other in await _db.OrganizationServiceLevels.Where(l => l.IsDefault && l.Id != t.Id).ToListAsync())
                other.IsDefault = false;
        t.Name = f.Name.Trim();
        t.Description = f.Description;
        t.IsDefault = f.IsDefault;
        t.CwTicketIncidentsEnabled = f.CwTicketIncidentsEnabled;
        t.CwTicketRecsHighEnabled = f.CwTicketRecsHighEnabled;
        t.CwTicketRecsMediumEnabled = f.CwTicketRecsMediumEnabled;
        t.CwTicketRecsLowEnabled = f.CwTicketRecsLowEnabled;
        t.CwTicketRiskyUsersEnabled = f.CwTicketRiskyUsersEnabled;
        t.CwTicketRiskySignInsEnabled = f.CwTicketRiskySignInsEnabled;
        t.CwTicketRiskDetectionsEnabled = f.CwTicketRiskDetectionsEnabled;
        t.CwTicketAppleCertsEnabled = f.CwTicketAppleCertsEnabled;
        t.CwTicketAppleVppTokensEnabled = f.CwTicketAppleVppTokensEnabled;
        t.CwTicketBaselinePolicyEnabled = f.CwTicketBaselinePolicyEnabled;
        t.CwTicketBaselineUserConsentEnabled = f.CwTicketBaselineUserConsentEnabled;
        t.CwTicketBaselineStdProtectionEnabled = f.CwTicketBaselineStdProtectionEnabled;
        t.CwTicketEmailSecurityAlertsEnabled = f.CwTicketEmailSecurityAlertsEnabled;
        t.CwTicketDomainsDkimEnabled = f.CwTicketDomainsDkimEnabled;
        t.CwTicketGlobalAdminsNoMfaEnabled = f.CwTicketGlobalAdminsNoMfaEnabled;
        t.CwTicketIntuneSettingsEnabled = f.CwTicketIntuneSettingsEnabled;
        t.CwSyncContactsEnabled = f.CwSyncContactsEnabled;
    }

    private static OrganizationServiceLevel ToOrgServiceLevel(OrganizationServiceLevelsEntity l, int? assigned) => new()
    {
        Id = l.Id,
        Name = l.Name,
        Description = l.Description,
        IsDefault = l.IsDefault,
        AssignedOrganizationsCount = assigned,
        CwTicketIncidentsEnabled = l.CwTicketIncidentsEnabled,
        CwTicketRecsHighEnabled = l.CwTicketRecsHighEnabled,
        CwTicketRecsMediumEnabled = l.CwTicketRecsMediumEnabled,
        CwTicketRecsLowEnabled = l.CwTicketRecsLowEnabled,
        CwTicketRiskyUsersEnabled = l.CwTicketRiskyUsersEnabled,
        CwTicketRiskySignInsEnabled = l.CwTicketRiskySignInsEnabled,
        CwTicketRiskDetectionsEnabled = l.CwTicketRiskDetectionsEnabled,
        CwTicketAppleCertsEnabled = l.CwTicketAppleCertsEnabled,
        CwTicketAppleVppTokensEnabled = l.CwTicketAppleVppTokensEnabled,
        CwTicketBaselinePolicyEnabled = l.CwTicketBaselinePolicyEnabled,
        CwTicketBaselineUserConsentEnabled = l.CwTicketBaselineUserConsentEnabled,
        CwTicketBaselineStdProtectionEnabled = l.CwTicketBaselineStdProtectionEnabled,
        CwTicketEmailSecurityAlertsEnabled = l.CwTicketEmailSecurityAlertsEnabled,
        CwTicketDomainsDkimEnabled = l.CwTicketDomainsDkimEnabled,
        CwTicketGlobalAdminsNoMfaEnabled = l.CwTicketGlobalAdminsNoMfaEnabled,
        CwTicketIntuneSettingsEnabled = l.CwTicketIntuneSettingsEnabled,
        CwSyncContactsEnabled = l.CwSyncContactsEnabled,
    };

    #endregion

    #region Custom fields

    /// <summary>The organization's fields; without an organization, the panel-wide ones.</summary>
    public CustomField[] GetCustomFields(int? itemId)
    {
        if (itemId is int id)
            DemandOrgItem(id);
        return _db.CustomFields.Where(f => f.ItemId == itemId).OrderBy(f => f.CustomFieldId).ToList()
            .Select(f => new CustomField { Id = f.Id, CustomFieldId = f.CustomFieldId, DisplayName = f.DisplayName, ItemId = f.ItemId }).ToArray();
    }

    public int AddCustomFields(int? orgItemId, CustomField[] customFields)
    {
        var check = CustomFieldsForChange(orgItemId);
        if (check < 0)
            return check;
        var fields = customFields ?? [];
        if (fields.Any(f => string.IsNullOrWhiteSpace(f.DisplayName)))
            return ErrorInvalidData;
        foreach (var f in fields)
            _db.CustomFields.Add(new CustomFieldsEntity { CustomFieldId = f.CustomFieldId, DisplayName = f.DisplayName.Trim(), ItemId = orgItemId });
        _db.SaveChanges();
        return 0;
    }

    public int UpdateCustomFields(int? orgItemId, CustomField[] customFields)
    {
        var check = CustomFieldsForChange(orgItemId);
        if (check < 0)
            return check;
        var fields = customFields ?? [];
        if (fields.Any(f => string.IsNullOrWhiteSpace(f.DisplayName)))
            return ErrorInvalidData;
        var ids = fields.Select(f => f.Id).ToList();
        var rows = _db.CustomFields.Where(f => f.ItemId == orgItemId && ids.Contains(f.Id)).ToDictionary(f => f.Id);
        foreach (var f in fields)
        {
            if (!rows.TryGetValue(f.Id, out var row))
                return ErrorItemNotFound;
            row.CustomFieldId = f.CustomFieldId;
            row.DisplayName = f.DisplayName.Trim();
        }
        _db.SaveChanges();
        return 0;
    }

    public int DeleteCustomFields(int? orgItemId, int[] ids)
    {
        var check = CustomFieldsForChange(orgItemId);
        if (check < 0)
            return check;
        var list = ids ?? [];
        _db.CustomFields.RemoveRange(_db.CustomFields.Where(f => f.ItemId == orgItemId && list.Contains(f.Id)));
        _db.SaveChanges();
        return 0;
    }

    /// <summary>The panel-wide fields are the administrator's; an organization's, whoever may change it.</summary>
    private int CustomFieldsForChange(int? orgItemId) =>
        orgItemId is int id ? OrgForChange(id, out _) : _security.IsAdministrator ? 0 : ErrorAccessDenied;

    #endregion

    #region Additional groups

    /// <summary>Named groups that a panel user keeps for itself.</summary>
    public List<AdditionalGroup> GetAdditionalGroups(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.AdditionalGroups.Where(g => g.UserID == userId).OrderBy(g => g.GroupName)
            .Select(g => new AdditionalGroup { GroupId = g.ID, GroupName = g.GroupName }).ToList();
    }

    public int AddAdditionalGroup(int userId, string groupName)
    {
        _security.CheckUserAccess(_db, userId);
        if (string.IsNullOrWhiteSpace(groupName))
            return ErrorInvalidData;
        var row = new AdditionalGroupsEntity { UserID = userId, GroupName = groupName.Trim() };
        _db.AdditionalGroups.Add(row);
        _db.SaveChanges();
        return row.ID;
    }

    public void UpdateAdditionalGroup(int groupId, string groupName)
    {
        var row = AdditionalGroupForChange(groupId);
        if (string.IsNullOrWhiteSpace(groupName))
            throw new ArgumentException("The group name is required.", nameof(groupName));
        row.GroupName = groupName.Trim();
        _db.SaveChanges();
    }

    public void DeleteAdditionalGroup(int groupId)
    {
        var row = AdditionalGroupForChange(groupId);
        _db.AdditionalGroups.Remove(row);
        _db.SaveChanges();
    }

    private AdditionalGroupsEntity AdditionalGroupForChange(int groupId)
    {
        var row = _db.AdditionalGroups.FirstOrDefault(g => g.ID == groupId)
            ?? throw new InvalidOperationException($"Group {groupId} is not found.");
        _security.CheckUserAccess(_db, row.UserID);
        return row;
    }

    #endregion
}
