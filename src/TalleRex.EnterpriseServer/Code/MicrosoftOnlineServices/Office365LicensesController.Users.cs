using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.o365;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>Users' licences, the tenant's subscriptions and the licence tasks.</summary>
public partial class Office365LicensesController
{
    #region Users' licences

    private O365UserLicense ToLicense(O365UserLicensesEntity row, bool withFullOfferPath)
    {
        var offer = FindOffer(row.OfferId);
        var license = new O365UserLicense
        {
            Id = row.ID,
            ItemId = row.ItemID,
            AccountId = row.AccountID,
            SkuId = row.SkuId,
            OfferId = row.OfferId,
            Name = offer?.DisplayName ?? row.Name,
            IsAddon = offer?.IsAddOn ?? false,
            IsExternal = row.IsExternal ?? false,
            OfferUrl = offer?.OfferUrl!,
            ResourceGroups = offer?.ResourceGroups ?? new List<O365ResourceGroup>(),
        };
        if (withFullOfferPath && offer != null)
        {
            var chain = new List<string> { license.Name };
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { offer.OfferId };
            var parentId = offer.PrerequisiteOffersIds.FirstOrDefault();
            while (parentId != null && seen.Add(parentId))
            {
                var parent = FindOffer(parentId);
                if (parent == null)
                    break;
                chain.Insert(0, parent.DisplayName);
                parentId = parent.PrerequisiteOffersIds.FirstOrDefault();
            }
            license.Name = string.Join(" / ", chain);
        }
        return license;
    }

    public List<O365UserLicense> GetUserO365Licenses(int itemId, int accountId, bool useExtraData, bool withFullOfferPath)
    {
        // Account 0: the licences of all the organization's users (the users list's licence filter asks so).
        var account = accountId == 0 ? null : Account(itemId, accountId);
        OrgItem(itemId);
        var licenses = Db.O365UserLicenses.AsNoTracking().Where(l => l.ItemID == itemId && (accountId == 0 || l.AccountID == accountId)).OrderBy(l => l.ID).ToList()
            .Select(l => ToLicense(l, withFullOfferPath)).ToList();
        if (useExtraData && licenses.Count > 0 && account is { IsO365Account: true })
        {
            var settings = O365Settings(itemId);
            var proxy = Proxy(itemId);
            foreach (var license in licenses)
            {
                var extra = proxy.GetUserO365LicenseExtra(account.UserPrincipalName!, account.AzureObjectId!, license.SkuId.ToString(), settings);
                if (extra?.ServicePlans != null)
                    license.ServicePlans = extra.ServicePlans;
            }
        }
        return licenses;
    }

    public Dictionary<int, O365UserLicense[]> GetUsersO365Licenses(int itemId, int[] accountIds, bool withFullOfferPath)
    {
        OrgItem(itemId);
        var ids = (accountIds ?? []).ToList();
        var rows = Db.O365UserLicenses.AsNoTracking().Where(l => l.ItemID == itemId && ids.Contains(l.AccountID)).OrderBy(l => l.ID).ToList();
        return ids.Distinct().ToDictionary(id => id, id => rows.Where(r => r.AccountID == id).Select(r => ToLicense(r, withFullOfferPath)).ToArray());
    }

    public O365ResourceGroup[] GetOrgUsersO365ResourceGroups(int itemId)
    {
        OrgItem(itemId);
        return (from l in Db.O365UserLicenses
                join og in Db.O365OfferResourceGroups on l.OfferId equals og.OfferId
                join g in Db.O365ResourceGroups on og.ResourceGroupId equals g.ID
                where l.ItemID == itemId
                select g).Distinct().AsNoTracking().ToList()
            .Select(g => new O365ResourceGroup { Id = g.ID, Name = g.Name, DependOfId = g.DependOfId, ParentId = g.ParentId }).ToArray();
    }

    public O365UserLicense GetUserO365LicenseById(int licenseId)
    {
        var row = Db.O365UserLicenses.AsNoTracking().FirstOrDefault(l => l.ID == licenseId);
        if (row == null)
            return null!;
        OrgItem(row.ItemID);
        return ToLicense(row, false);
    }

    public O365UserLicense[] GetLocalO365UserLicenses(int itemId, int accountId) =>
        GetUserO365Licenses(itemId, accountId, false, false).ToArray();

    public O365UserLicense[] GetRemoteO365UserLicenses(int itemId, int accountId)
    {
        var account = Account(itemId, accountId);
        var licenses = Proxy(itemId).GetUsersO365LicensesExtra([ToOrgUser(account)], O365Settings(itemId)) ?? [];
        foreach (var l in licenses)
        {
            l.ItemId = itemId;
            l.AccountId = accountId;
        }
        return licenses;
    }

    public O365UserLicense[] GetRemoteO365UserLicensesByUpn(int itemId, string userPrincipalName)
    {
        OrgItem(itemId);
        var account = Db.ExchangeAccounts.AsNoTracking().FirstOrDefault(a => a.ItemID == itemId && a.UserPrincipalName == userPrincipalName);
        if (account != null)
            return GetRemoteO365UserLicenses(itemId, account.AccountID);
        var user = new TalleRex.Providers.Base.HostedSolution.OrganizationUser { ItemId = itemId, UserPrincipalName = userPrincipalName };
        return Proxy(itemId).GetUsersO365LicensesExtra([user], O365Settings(itemId)) ?? [];
    }

    /// <summary>
    /// A licence of the catalogue: refused with no offer chosen, an offer not in the catalogue, one that the user holds,
    /// or when the space's quota of the offer is used up; else assigned in the tenant and recorded.
    /// </summary>
    public ResultObject AddO365LicenseToUser(O365UserLicense license, bool isUserNew)
    {
        if (license == null || string.IsNullOrWhiteSpace(license.OfferId))
            return Failed(OfferNotSelected);
        var account = Account(license.ItemId, license.AccountId);
        OrgItem(license.ItemId);
        var offer = FindOffer(license.OfferId);
        if (offer == null)
            return Failed(OfferNotFound, license.OfferId);
        if (Db.O365UserLicenses.Any(l => l.ItemID == license.ItemId && l.AccountID == license.AccountId && l.OfferId == offer.OfferId))
            return Failed(LicenseExists, offer.OfferId);
        if (!QuotaAllows(license.ItemId, offer.OfferId, 1))
            return Failed(QuotaExceeded, offer.OfferId);
        using (_taskManager.StartTask(AuditSource, AssignTaskName, account.UserPrincipalName ?? account.AccountName ?? ""))
        {
            var skuId = Proxy(license.ItemId).AssignLicenseToUser(ToOrgUser(account), O365Settings(license.ItemId), offer);
            Record(license.ItemId, license.AccountId, offer.OfferId, skuId, offer.DisplayName, false);
            _taskManager.WriteInfo(AuditSource, AssignTaskName, account.UserPrincipalName ?? "", $"ItemId: {license.ItemId}, Offer: {offer.OfferId}, New user: {isUserNew}");
        }
        return Success(offer.OfferId);
    }

    /// <summary>A licence bought outside the panel (a tenant subscription that the catalogue lacks): no quota applies.</summary>
    public ResultObject AddO365ExternalLicenseToUser(O365UserLicense license)
    {
        if (license == null || string.IsNullOrWhiteSpace(license.OfferId))
            return Failed(OfferNotSelected);
        var account = Account(license.ItemId, license.AccountId);
        var external = GetExternalLicensesOffersForTenant(license.ItemId).Offers
            .FirstOrDefault(o => string.Equals(o.OfferId, license.OfferId, StringComparison.OrdinalIgnoreCase));
        if (external == null)
            return Failed(OfferNotFound, license.OfferId);
        if (Db.O365UserLicenses.Any(l => l.ItemID == license.ItemId && l.AccountID == license.AccountId && l.OfferId == external.OfferId))
            return Failed(LicenseExists, external.OfferId);
        var skuId = Proxy(license.ItemId).AssignLicenseToUser(ToOrgUser(account), O365Settings(license.ItemId), external);
        Record(license.ItemId, license.AccountId, external.OfferId, skuId, external.DisplayName, true);
        _taskManager.WriteInfo(AuditSource, AssignTaskName, account.UserPrincipalName ?? "", $"ItemId: {license.ItemId}, External offer: {external.OfferId}");
        return Success(external.OfferId);
    }

    private void Record(int itemId, int accountId, string offerId, Guid skuId, string name, bool isExternal)
    {
        Db.O365UserLicenses.Add(new O365UserLicensesEntity
        {
            ItemID = itemId,
            AccountID = accountId,
            OfferId = offerId,
            SkuId = skuId,
            Name = name ?? offerId,
            IsExternal = isExternal,
        });
        Db.SaveChanges();
    }

    /// <summary>Subscriptions of the tenant that the catalogue does not hold, offered as external licences.</summary>
    public O365OffersAndSubscriptions GetExternalLicensesOffersForTenant(int itemId)
    {
        var subscriptions = Proxy(itemId).GetMosSubscriptionsSimplify(O365Settings(itemId), true) ?? [];
        var known = Db.O365Offers.Select(o => o.OfferId).ToHashSet(StringComparer.OrdinalIgnoreCase);
        var offers = subscriptions.Where(s => !string.IsNullOrEmpty(s.OfferId) && !known.Contains(s.OfferId))
            .GroupBy(s => s.OfferId, StringComparer.OrdinalIgnoreCase)
            .Select(g => new O365Offer(g.Key) { DisplayName = g.First().FriendlyName ?? g.First().NameChain ?? g.Key })
            .Where(o => o.IsExternal).ToArray();
        return new O365OffersAndSubscriptions { Offers = offers, Subscriptions = subscriptions };
    }

    /// <summary>One offer to many users: the quota must cover them all; each user's outcome comes back.</summary>
    public BulkAssignResultItem[] AddO365LicenseToUsers(O365UserLicense license, int[] accountIds)
    {
        if (license == null || string.IsNullOrWhiteSpace(license.OfferId))
            return [new BulkAssignResultItem { StatusCode = OfferNotSelected }];
        OrgItem(license.ItemId);
        var offer = FindOffer(license.OfferId);
        if (offer == null)
            return [new BulkAssignResultItem { StatusCode = OfferNotFound }];
        var ids = (accountIds ?? []).Distinct().ToList();
        var holding = Db.O365UserLicenses.Where(l => l.ItemID == license.ItemId && l.OfferId == offer.OfferId).Select(l => l.AccountID).ToHashSet();
        var accounts = Db.ExchangeAccounts.AsNoTracking().Where(a => a.ItemID == license.ItemId && ids.Contains(a.AccountID)).ToList();
        var results = accounts.Where(a => holding.Contains(a.AccountID))
            .Select(a => new BulkAssignResultItem { UserPrincipalName = a.UserPrincipalName!, StatusCode = LicenseExists }).ToList();
        var toAssign = accounts.Where(a => !holding.Contains(a.AccountID)).ToList();
        if (toAssign.Count == 0)
            return results.ToArray();
        if (!QuotaAllows(license.ItemId, offer.OfferId, toAssign.Count))
            return results.Concat(toAssign.Select(a => new BulkAssignResultItem { UserPrincipalName = a.UserPrincipalName!, StatusCode = QuotaExceeded })).ToArray();
        var bulk = Proxy(license.ItemId).AssignLicenseToUsers(toAssign.Select(ToOrgUser).ToArray(), O365Settings(license.ItemId), offer);
        var failed = (bulk?.Items ?? new()).Where(i => !string.IsNullOrEmpty(i.StatusCode))
            .ToDictionary(i => i.UserPrincipalName ?? "", i => i, StringComparer.OrdinalIgnoreCase);
        foreach (var account in toAssign)
        {
            if (failed.TryGetValue(account.UserPrincipalName ?? "", out var failure))
            {
                results.Add(failure);
                continue;
            }
            Record(license.ItemId, account.AccountID, offer.OfferId, bulk?.SkuId ?? Guid.Empty, offer.DisplayName, false);
            results.Add(new BulkAssignResultItem { UserPrincipalName = account.UserPrincipalName!, StatusCode = null! });
        }
        return results.ToArray();
    }

    /// <summary>The bulk assignment as a task: its result is 0, or a negative code when nothing could be started.</summary>
    public int RunAssignO365LicenseTask(int itemId, O365UserLicense license, int[] accountIds, UserInfo selectedUser)
    {
        if (license == null || string.IsNullOrWhiteSpace(license.OfferId))
            return ErrorOfferNotSelected;
        if (accountIds == null || accountIds.Length == 0)
            return ErrorNoAccounts;
        OrgItem(itemId);
        license.ItemId = itemId;
        if (FindOffer(license.OfferId) == null)
            return ErrorOfferNotFound;
        if (!QuotaAllows(itemId, license.OfferId, accountIds.Distinct().Count()
            - Db.O365UserLicenses.Count(l => l.ItemID == itemId && l.OfferId == license.OfferId && accountIds.Contains(l.AccountID))))
            return ErrorLicenseQuotaExceeded;
        using (_taskManager.StartTask(AuditSource, AssignTaskName, license.OfferId))
        {
            var items = AddO365LicenseToUsers(license, accountIds);
            foreach (var item in items.Where(i => !string.IsNullOrEmpty(i.StatusCode)))
                _taskManager.WriteWarning(AuditSource, AssignTaskName, item.UserPrincipalName ?? "", item.StatusCode,
                    $"ItemId: {itemId}, By: {selectedUser?.Username}");
            TaskLetter(itemId, selectedUser?.UserId, "AssignOffice365License", $"Licence {license.OfferId} assigned",
                items.Select(i => new[] { i.UserPrincipalName, string.IsNullOrEmpty(i.StatusCode) ? "assigned" : i.StatusCode }), new() { ["License"] = license.OfferId });
        }
        return 0;
    }

    public ResultObject DeleteUserO365License(int itemId, int licenseId) => DeleteLicense(itemId, licenseId, false);

    public ResultObject DeleteUserO365ExternalLicense(int itemId, int licenseId) => DeleteLicense(itemId, licenseId, true);

    /// <summary>The licence goes in the tenant, then its row; AdditionalInfo carries the offer id that the page waits on.</summary>
    private ResultObject DeleteLicense(int itemId, int licenseId, bool external)
    {
        OrgItem(itemId);
        var row = Db.O365UserLicenses.FirstOrDefault(l => l.ID == licenseId && l.ItemID == itemId);
        if (row == null)
            return Failed("MOS_LICENSE_NOT_FOUND");
        if ((row.IsExternal ?? false) != external)
            return Failed(external ? "MOS_LICENSE_NOT_EXTERNAL" : "MOS_LICENSE_EXTERNAL");
        var account = Account(itemId, row.AccountID);
        using (_taskManager.StartTask(AuditSource, "REMOVE_O365_LICENSE", account.UserPrincipalName ?? ""))
        {
            if (row.SkuId != Guid.Empty)
                LicenceProxy(itemId).RemoveLicenseFromUserBySkuId(account.UserPrincipalName!, account.AzureObjectId!, O365Settings(itemId), row.SkuId);
            Db.O365UserLicenses.Remove(row);
            Db.SaveChanges();
            _taskManager.WriteInfo(AuditSource, "REMOVE_O365_LICENSE", account.UserPrincipalName ?? "", $"ItemId: {itemId}, Offer: {row.OfferId}");
        }
        return Success(row.OfferId);
    }

    /// <summary>One licence swapped for another in one step in the tenant (the quota of the new one applies).</summary>
    public ResultObject ChangeUserO365License(O365UserLicense licenseToAdd, int licenseToRemoveId)
    {
        if (licenseToAdd == null || string.IsNullOrWhiteSpace(licenseToAdd.OfferId))
            return Failed(OfferNotSelected);
        var row = Db.O365UserLicenses.FirstOrDefault(l => l.ID == licenseToRemoveId);
        if (row == null)
            return Failed("MOS_LICENSE_NOT_FOUND");
        var account = Account(row.ItemID, row.AccountID);
        OrgItem(row.ItemID);
        var offer = FindOffer(licenseToAdd.OfferId);
        var old = FindOffer(row.OfferId) ?? new O365Offer(row.OfferId) { DisplayName = row.Name };
        if (offer == null)
            return Failed(OfferNotFound, licenseToAdd.OfferId);
        if (!QuotaAllows(row.ItemID, offer.OfferId, 1))
            return Failed(QuotaExceeded, offer.OfferId);
        var skuId = LicenceProxy(row.ItemID).ChangeUserLicense(account.UserPrincipalName!, account.AzureObjectId!, O365Settings(row.ItemID), offer, old);
        row.OfferId = offer.OfferId;
        row.SkuId = skuId;
        row.Name = offer.DisplayName;
        row.IsExternal = false;
        Db.SaveChanges();
        _taskManager.WriteInfo(AuditSource, "CHANGE_O365_LICENSE", account.UserPrincipalName ?? "", $"From: {old.OfferId}, To: {offer.OfferId}");
        return Success(offer.OfferId);
    }

    /// <summary>The service plans enabled within the user's licences.</summary>
    public ResultObject UpdateUserO365Licenses(int itemId, int accountId, List<O365UserLicense> licenses)
    {
        var account = Account(itemId, accountId);
        var held = Db.O365UserLicenses.Where(l => l.ItemID == itemId && l.AccountID == accountId).Select(l => l.SkuId).ToHashSet();
        var list = (licenses ?? new()).Where(l => held.Contains(l.SkuId)).ToArray();
        if (list.Length == 0)
            return Failed("MOS_LICENSE_NOT_FOUND");
        Proxy(itemId).UpdateUserLicensesServicePlans(account.UserPrincipalName!, account.AzureObjectId!, O365Settings(itemId), list);
        return Success();
    }

    /// <summary>The rows of the user follow the tenant: licences gone there are dropped, new ones recorded.</summary>
    public ResultObject SyncUserO365Licenses(int itemId, int accountId)
    {
        var remote = GetRemoteO365UserLicenses(itemId, accountId);
        var local = Db.O365UserLicenses.Where(l => l.ItemID == itemId && l.AccountID == accountId).ToList();
        var remoteSkus = remote.Select(r => r.SkuId).ToHashSet();
        var removed = local.Where(l => l.SkuId != Guid.Empty && !remoteSkus.Contains(l.SkuId)).ToList();
        Db.O365UserLicenses.RemoveRange(removed);
        var localSkus = local.Select(l => l.SkuId).ToHashSet();
        var added = 0;
        foreach (var r in remote.Where(r => !localSkus.Contains(r.SkuId)))
        {
            var offerId = !string.IsNullOrEmpty(r.OfferId) ? r.OfferId
                : Db.O365UserLicenses.Where(l => l.SkuId == r.SkuId).Select(l => l.OfferId).FirstOrDefault() ?? r.SkuId.ToString();
            Db.O365UserLicenses.Add(new O365UserLicensesEntity
            {
                ItemID = itemId,
                AccountID = accountId,
                OfferId = offerId,
                SkuId = r.SkuId,
                Name = r.Name ?? offerId,
                IsExternal = !Db.O365Offers.Any(o => o.OfferId == offerId),
            });
            added++;
        }
        Db.SaveChanges();
        var result = Success(string.Join(";", removed.Select(r => r.OfferId)));
        result.InfoMessages.Add($"Removed: {removed.Count}, added: {added}");
        return result;
    }

    #endregion

    #region Change of many users' licences

    /// <summary>An action of the change page: "itemId|accountId|currentOfferId|newOfferId|remove".</summary>
    private sealed record LicenceAction(int ItemId, int AccountId, string CurrentOfferId, string NewOfferId, bool Remove);

    private static LicenceAction? ParseAction(string data)
    {
        var parts = (data ?? "").Split('|');
        if (parts.Length < 5 || !int.TryParse(parts[0], out var itemId) || !int.TryParse(parts[1], out var accountId))
            return null;
        return new LicenceAction(itemId, accountId, parts[2], parts[3], bool.TryParse(parts[4], out var remove) && remove);
    }

    public ChangeO365LicenseResultObject[] ChangeO365UsersLicenses(string[] actionsData, UserInfo selectedUser)
    {
        var results = new List<ChangeO365LicenseResultObject>();
        foreach (var data in actionsData ?? [])
        {
            var result = new ChangeO365LicenseResultObject { AdditionalInfo = data };
            var action = ParseAction(data);
            try
            {
                ResultObject outcome;
                var current = action == null ? null : Db.O365UserLicenses.AsNoTracking()
                    .FirstOrDefault(l => l.ItemID == action.ItemId && l.AccountID == action.AccountId && l.OfferId == action.CurrentOfferId);
                if (action == null)
                    outcome = Failed("MOS_CHANGE_LICENSE_INVALID_ACTION");
                else if (action.Remove)
                    outcome = current == null ? Failed("MOS_LICENSE_NOT_FOUND") : DeleteLicense(action.ItemId, current.ID, current.IsExternal ?? false);
                else if (current == null)
                    outcome = AddO365LicenseToUser(new O365UserLicense { ItemId = action.ItemId, AccountId = action.AccountId, OfferId = action.NewOfferId }, false);
                else
                    outcome = ChangeUserO365License(new O365UserLicense { ItemId = action.ItemId, AccountId = action.AccountId, OfferId = action.NewOfferId }, current.ID);
                result.IsSuccess = outcome.IsSuccess;
                result.ErrorCodes.AddRange(outcome.ErrorCodes);
            }
            catch (Exception ex) when (ex is not UnauthorizedAccessException)
            {
                result.AddError("MOS_CHANGE_LICENSE", ex);
            }
            results.Add(result);
        }
        return results.ToArray();
    }

    public int RunChangeO365LicensesTask(int itemId, string[] actionsData, UserInfo selectedUser)
    {
        OrgItem(itemId);
        var actions = (actionsData ?? []).Select(ParseAction).ToList();
        if (actions.Count == 0 || actions.Any(a => a == null || a.ItemId != itemId))
            return ErrorInvalidData;
        if (actions.Any(a => !a!.Remove && string.IsNullOrEmpty(a.NewOfferId)))
            return ErrorOfferNotSelected;
        foreach (var group in actions.Where(a => !a!.Remove && a.CurrentOfferId != a.NewOfferId).GroupBy(a => a!.NewOfferId))
            if (!QuotaAllows(itemId, group.Key, group.Count()))
                return ErrorLicenseQuotaExceeded;
        return RunChangeTask(itemId, ChangeTaskName, () => ChangeO365UsersLicenses(actionsData!, selectedUser), $"By: {selectedUser?.Username}",
            "ChangeOffice365Licenses", selectedUser?.UserId);
    }

    /// <summary>
    /// Runs the changes inside the organization's task of the name, each failed one a warning of it, and tells the user
    /// who ran them in the template's letter; any failure answers ErrorLicenseChangeFailed.
    /// </summary>
    private int RunChangeTask(int itemId, string taskName, Func<ChangeO365LicenseResultObject[]> changes, string description, string template, int? userId)
    {
        var failed = 0;
        using (_taskManager.StartTask(AuditSource, taskName, itemId.ToString(global::System.Globalization.CultureInfo.InvariantCulture)))
        {
            var results = changes();
            foreach (var r in results.Where(r => !r.IsSuccess))
            {
                _taskManager.WriteWarning(AuditSource, taskName, r.AdditionalInfo ?? "", string.Join(", ", r.ErrorCodes), description);
                failed++;
            }
            TaskLetter(itemId, userId, template, failed == 0 ? "Licence changes done" : $"Licence changes: {failed} failed",
                results.Select(r => new[] { r.AdditionalInfo, r.IsSuccess ? "done" : string.Join(", ", r.ErrorCodes) }), []);
        }
        return failed == 0 ? 0 : ErrorLicenseChangeFailed;
    }

    /// <summary>The letter of a licence task to the user who ran it (the signed-in user where none is named): one row an item.</summary>
    private void TaskLetter(int itemId, int? userId, string template, string subject, IEnumerable<string?[]> rows, Dictionary<string, string?> values)
    {
        values["Organization"] = OrgItem(itemId).ItemName;
        Users.UserTaskLetter.Send(Db, _system, _taskManager, userId > 0 ? userId.Value : Security.UserId, template, $"{values["Organization"]}: {subject}", ["Item", "Result"], rows, values);
    }

    /// <summary>A service-plan action: "itemId|accountId|offerId|servicePlanId|enabled".</summary>
    public ChangeO365LicenseResultObject[] ChangeO365UsersServicePlans(string[] actionsData)
    {
        var results = new List<ChangeO365LicenseResultObject>();
        foreach (var byAccount in (actionsData ?? []).Select(d => (Data: d, Parts: (d ?? "").Split('|')))
                     .GroupBy(a => a.Parts.Length >= 5 ? a.Parts[0] + "|" + a.Parts[1] : ""))
        {
            var result = new ChangeO365LicenseResultObject { AdditionalInfo = byAccount.Key };
            try
            {
                var first = byAccount.First().Parts;
                if (byAccount.Key == "" || !int.TryParse(first[0], out var itemId) || !int.TryParse(first[1], out var accountId))
                {
                    result.AddError("MOS_CHANGE_PLANS_INVALID_ACTION");
                    results.Add(result);
                    continue;
                }
                var licenses = GetUserO365Licenses(itemId, accountId, true, false);
                foreach (var (_, parts) in byAccount)
                {
                    var license = licenses.FirstOrDefault(l => string.Equals(l.OfferId, parts[2], StringComparison.OrdinalIgnoreCase));
                    var plan = license?.ServicePlans.FirstOrDefault(p => p.ServicePlanId.ToString().Equals(parts[3], StringComparison.OrdinalIgnoreCase));
                    if (plan != null)
                        plan.IsInUse = bool.TryParse(parts[4], out var enabled) && enabled;
                }
                var outcome = UpdateUserO365Licenses(itemId, accountId, licenses);
                result.IsSuccess = outcome.IsSuccess;
                result.ErrorCodes.AddRange(outcome.ErrorCodes);
            }
            catch (Exception ex) when (ex is not UnauthorizedAccessException)
            {
                result.AddError("MOS_CHANGE_PLANS", ex);
            }
            results.Add(result);
        }
        return results.ToArray();
    }

    public int RunChangeO365ServicePlansTask(int itemId, string[] actionsData)
    {
        OrgItem(itemId);
        if (actionsData == null || actionsData.Length == 0)
            return ErrorInvalidData;
        return RunChangeTask(itemId, "CHANGE_O365_SERVICE_PLANS", () => ChangeO365UsersServicePlans(actionsData), "", "ChangeO365ServicePlansLetter", null);
    }

    /// <summary>Access to the organization and well-formed actions of it; the model carries no more.</summary>
    public O365LicenseChangePlanValidation ValidateO365LicenseChangePlan(int itemId, string[] actionsData)
    {
        OrgItem(itemId);
        if ((actionsData ?? []).Any(d => (d ?? "").Split('|') is var p && (p.Length < 5 || p[0] != itemId.ToString(global::System.Globalization.CultureInfo.InvariantCulture))))
            throw new ArgumentException("A service-plan action is not of this organization or not well formed.", nameof(actionsData));
        return new O365LicenseChangePlanValidation();
    }

    public bool CheckExistenceActiveTaskForProcessLicenses(int itemId, string offerIdRegex) =>
        ActiveLicenceTasks(itemId, offerIdRegex).Any(t => t.ScheduleId == 0);

    public bool CheckExistenceActiveScheduleTaskForProcessLicenses(int itemId, string offerIdRegex) =>
        ActiveLicenceTasks(itemId, offerIdRegex).Any(t => t.ScheduleId != 0);

    /// <summary>Running licence tasks of the organization (by its id or an offer matching the pattern).</summary>
    private IEnumerable<Base.Tasks.BackgroundTask> ActiveLicenceTasks(int itemId, string offerIdRegex)
    {
        OrgItem(itemId);
        var names = new[] { AssignTaskName, ChangeTaskName, "CHANGE_O365_SERVICE_PLANS" };
        var id = itemId.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
        var offers = Db.O365UserLicenses.Where(l => l.ItemID == itemId).Select(l => l.OfferId).Distinct().ToList();
        return names.SelectMany(n => _taskManager.GetRunningTasks(n) ?? new()).Where(t => !t.Completed && t.Source == AuditSource
            && (t.ItemName == id || (t.ItemName != null && offers.Contains(t.ItemName)
                && (string.IsNullOrEmpty(offerIdRegex) || Regex.IsMatch(t.ItemName, offerIdRegex, RegexOptions.None, TimeSpan.FromMilliseconds(100))))));
    }

    #endregion

    #region Subscriptions and statistics

    public MosSubscription[] GetMosSubscriptions(int itemId) =>
        Proxy(itemId).GetMosSubscriptions(O365Settings(itemId), null!) ?? [];

    public MosSubscription[] GetMosSubscriptionsSimplify(int itemId, bool activeSubscriptionsOnly) =>
        Proxy(itemId).GetMosSubscriptionsSimplify(O365Settings(itemId), activeSubscriptionsOnly) ?? [];

    /// <summary>A row per subscription of the tenant and per offer held without one: bought, assigned and the quota.</summary>
    public O365LicenseStatistics GetO365LicenseStatistics(int itemId)
    {
        OrgItem(itemId);
        var assigned = Db.O365UserLicenses.Where(l => l.ItemID == itemId).GroupBy(l => l.OfferId)
            .Select(g => new { g.Key, Count = g.Count() }).ToDictionary(g => g.Key, g => g.Count);
        var items = new List<O365LicenseStatisticsItem>();
        foreach (var group in GetMosSubscriptionsSimplify(itemId, false).GroupBy(s => s.OfferId ?? ""))
        {
            var offer = FindOffer(group.Key);
            var subs = group.ToList();
            foreach (var s in subs)
                items.Add(new O365LicenseStatisticsItem
                {
                    Id = s.Id.ToString(),
                    OfferId = group.Key,
                    Offer = offer!,
                    Name = offer?.DisplayName ?? s.FriendlyName ?? group.Key,
                    NameChain = s.NameChain,
                    Total = subs.Sum(x => x.Quantity),
                    TotalPartner = s.Quantity,
                    Valid = s.State is MosSubscriptionState.Active or MosSubscriptionState.Enabled ? s.Quantity : 0,
                    Suspended = s.State == MosSubscriptionState.Suspended ? s.Quantity : 0,
                    WarningUnits = s.State == MosSubscriptionState.Warning ? s.Quantity : 0,
                    Status = s.State.ToString(),
                    SuspensionReason = s.SuspensionReason,
                    IsTrial = s.IsTrial,
                    StartDate = s.StartDate,
                    RenewalDate = s.EndDate,
                    ExpiredDate = s.EndDate.ToString("yyyy-MM-dd", global::System.Globalization.CultureInfo.InvariantCulture),
                    TermDuration = s.TermDuration,
                    CancellationAllowedUntilDate = s.CancellationAllowedUntilDate,
                    AutoRenewEnabled = s.AutoRenewEnabled,
                    IsNewCommerce = O365Offer.OfferIdIsNewCommerce(group.Key),
                    UnitType = offer?.UnitType!,
                    Assigned = assigned.GetValueOrDefault(group.Key),
                    Quota = OrgQuota(itemId, group.Key)!,
                    RowSpan = s == subs[0] ? subs.Count : 0,
                    RefundableQuantities = s.RefundableQuantities,
                });
        }
        foreach (var (offerId, count) in assigned.Where(a => items.All(i => i.OfferId != a.Key)))
        {
            var offer = FindOffer(offerId);
            items.Add(new O365LicenseStatisticsItem
            {
                Id = offerId,
                OfferId = offerId,
                Offer = offer!,
                Name = offer?.DisplayName ?? offerId,
                Assigned = count,
                Quota = OrgQuota(itemId, offerId)!,
                RowSpan = 1,
                IsNewCommerce = O365Offer.OfferIdIsNewCommerce(offerId),
                Status = MosSubscriptionState.Unknown.ToString(),
            });
        }
        return new O365LicenseStatistics { Items = items };
    }

    /// <summary>The access check of the organization; the model carries no figures to fill.</summary>
    public OrganizationLicenseReconciliation GetOrganizationLicenseReconciliation(int itemId)
    {
        OrgItem(itemId);
        return new OrganizationLicenseReconciliation();
    }

    public Task<OrganizationLicenseRowsPaged> GetOrganizationLicensesPaged(int itemId, string skuId, string offerId, bool onlyUnmatched, string cursor, int pageSize)
    {
        OrgItem(itemId);
        return Task.FromResult(new OrganizationLicenseRowsPaged());
    }

    public LicenseMismatchOrganization[] GetLicenseMismatchesAcrossOrgs(int[] orgItemIds, bool includeMicrosoftCounts)
    {
        var result = new List<LicenseMismatchOrganization>();
        foreach (var itemId in orgItemIds ?? [])
        {
            var stats = GetO365LicenseStatistics(itemId).Items ?? new();
            if (stats.Any(s => s.Assigned > s.Total || (s.Quota != null && s.Quota.QuotaAllocatedValue != -1 && s.Assigned > s.Quota.QuotaAllocatedValue)))
                result.Add(new LicenseMismatchOrganization());
        }
        return result.ToArray();
    }

    /// <summary>Tenants of the reseller's contracts that no organization is joined to yet.</summary>
    public O365ContractsResult GetResellerFreeContracts(int itemId)
    {
        var contracts = Proxy(itemId).GetResellerContracts() ?? new O365ContractsResult();
        var joined = Db.ExchangeOrganizationSettings.Where(s => s.SettingsName == HostedSolution.OrganizationController.O365SettingsName)
            .Select(s => s.Xml).ToList();
        contracts.Value = contracts.Value.Where(c => !joined.Any(x => x != null && x.Contains(c.TenantId.ToString(), StringComparison.OrdinalIgnoreCase))).ToList();
        return contracts;
    }

    /// <summary>Each organization of the space with full-quota subscriptions gets its subscriptions set to the quotas again.</summary>
    public void StartSetFullQuotaTask(int packageId)
    {
        var itemIds = Db.ServiceItems.Where(i => i.PackageID == packageId && Db.ExchangeOrganizations.Any(o => o.ItemID == i.ItemID)).Select(i => i.ItemID).ToList();
        using (_taskManager.StartTask(AuditSource, "SET_FULL_QUOTA_SUBSCRIPTIONS", packageId.ToString(global::System.Globalization.CultureInfo.InvariantCulture)))
            foreach (var itemId in itemIds.Where(id => O365Settings(id).FullQuotaSubscription))
                SetFullQuotaSubscriptions(itemId);
    }

    /// <summary>The tenant's subscriptions hold what the quotas allot (not what users hold).</summary>
    public void SetFullQuotaSubscriptions(int itemId)
    {
        var settings = O365Settings(itemId);
        settings.FullQuotaSubscription = true;
        Orgs.UpdateOrganizationO365Settings(itemId, settings);
        var proxy = Proxy(itemId);
        foreach (var quota in GetPackageSoftwareQuotas(OrgItem(itemId).PackageID ?? 0).Where(q => q.QuotaAllocatedValue > 0))
        {
            var offer = FindOffer(quota.QuotaName[QuotaValueInfo.MosQuotaNamePrefix.Length..]);
            if (offer != null && !offer.IsExternal)
                proxy.UpdateOfferSubscriptionsQuantity(settings, offer, quota.QuotaAllocatedValue, SubscriptionStateAction.UpdateQuantity);
        }
    }

    /// <summary>The tenant's subscriptions go back to what the organization's users hold.</summary>
    public void UnsetFullQuotaSubscriptions(int itemId)
    {
        var settings = O365Settings(itemId);
        settings.FullQuotaSubscription = false;
        Orgs.UpdateOrganizationO365Settings(itemId, settings);
        var proxy = Proxy(itemId);
        foreach (var group in Db.O365UserLicenses.Where(l => l.ItemID == itemId && l.IsExternal != true).GroupBy(l => l.OfferId)
                     .Select(g => new { g.Key, Count = g.Count() }).ToList())
        {
            var offer = FindOffer(group.Key);
            if (offer != null && !offer.AlwaysFullQuota)
                proxy.UpdateOfferSubscriptionsQuantity(settings, offer, group.Count, SubscriptionStateAction.UpdateQuantity);
        }
    }

    /// <summary>A one-unit order of a software (perpetual or term) offer, within the quota.</summary>
    public ResultObject ActivateSoftwareSubscription(int itemId, string offerId)
    {
        if (string.IsNullOrEmpty(offerId))
            return Failed(OfferNotSelected);
        var offer = FindOffer(offerId);
        if (offer == null)
            return Failed(OfferNotFound, offerId);
        if (!QuotaAllows(itemId, offerId, 1))
            return Failed(QuotaExceeded, offerId);
        using (_taskManager.StartTask(AuditSource, "ACTIVATE_SOFTWARE_SUBSCRIPTION", offerId))
            Proxy(itemId).CreatMosOrder(O365Settings(itemId), offer, 1);
        return Success(offerId);
    }

    public ResultObject CancelSoftwareSubscription(int itemId, string offerId, Guid subscriptionId) =>
        SubscriptionAction(itemId, offerId, subscriptionId, SubscriptionStateAction.Cancel);

    public ResultObject EnableAutoRenewSoftwareSubscription(int itemId, string offerId, Guid subscriptionId) =>
        SubscriptionAction(itemId, offerId, subscriptionId, SubscriptionStateAction.Renew);

    private ResultObject SubscriptionAction(int itemId, string offerId, Guid subscriptionId, SubscriptionStateAction action)
    {
        var subscription = GetMosSubscriptionsSimplify(itemId, false).FirstOrDefault(s => s.Id == subscriptionId);
        if (subscription == null || !string.Equals(subscription.OfferId, offerId, StringComparison.OrdinalIgnoreCase))
            return Failed("MOS_SUBSCRIPTION_NOT_FOUND", offerId);
        Proxy(itemId).UpdateSubscriptionQuantity(O365Settings(itemId), subscriptionId.ToString(), subscription.Quantity, action, subscription.Quantity);
        _taskManager.WriteInfo(AuditSource, action.ToString().ToUpperInvariant() + "_SOFTWARE_SUBSCRIPTION", offerId, $"ItemId: {itemId}, Subscription: {subscriptionId}");
        return Success(offerId);
    }

    #endregion
}
