/*
 * Builds UI models for the quotas of a hosting package or hosting plan, drawing on two sources:
 * the cached package context from PackageContextService, and remote calls through IProxyProvider.
 * The remote calls return either a DataSet, with groups in table 0 and quotas in table 1, or typed
 * arrays that WebMapper converts. Each group and quota gets a display title, either from
 * LocalizationHelper with a fallback or through GetQuotaTitle, which handles "Mos.O." offers and
 * ServiceLevel names through O365Offer. The brief, Office 365 and service level lists read only
 * the cached context. Where the code sorts, it sorts quotas and groups by their localized titles.
 */
using Microsoft.Extensions.Localization;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Services.Package;

public class PackageQuotasService : IScopedService
{
    /// <summary>
    /// Used by MapQuotasToObject and GetQuotaTitle, while the other methods localize through
    /// LocalizationHelper with an explicit fallback value.
    /// </summary>
    private readonly IStringLocalizer<PackageQuotasService> _localize;
    private readonly PackageContextService _packageContext;
    private readonly IProxyProvider _proxyProvider;

    public PackageQuotasService(PackageContextService packageContext, IProxyProvider proxyProvider, IStringLocalizer<PackageQuotasService> localize)
    {
        _packageContext = packageContext;
        _proxyProvider = proxyProvider;
        _localize = localize;
    }

    /// <summary>
    /// Reads one quota from the cached package context by name. A name that is not in the context
    /// still yields a new, unpopulated QuotaValueInfoUi rather than null.
    /// </summary>
    public async Task<QuotaValueInfoUi> GetQuota(int packageId, string quotaName)
    {
        try
        {
            var packageCtx = await _packageContext.GetCachedPackageContext(packageId);

            var mappedQuota = new QuotaValueInfoUi();

            if (packageCtx.Quotas.TryGetValue(quotaName, out var retQuota))
            {
                mappedQuota.QuotaName = retQuota.QuotaName;
                mappedQuota.QuotaDescription = retQuota.QuotaDescription;
                mappedQuota.QuotaTypeId = retQuota.QuotaTypeId;
                mappedQuota.QuotaUsedValue = retQuota.QuotaUsedValue;
                mappedQuota.QuotaAllocatedValue = retQuota.QuotaAllocatedValue;
                mappedQuota.QuotaExhausted = retQuota.QuotaExhausted;
                mappedQuota.QuotaTitle = LocalizeQuotaTitle(retQuota.QuotaName, retQuota.QuotaDescription);
                mappedQuota.Quota = QuotaNameMap.ToQuotaUi(retQuota.QuotaName);
            }

            return mappedQuota;
        }
        catch (Exception ex)
        {
            // Every failure, including one from loading the context, is rethrown as an
            // ArgumentException whose message carries packageId and quotaName, with the cause kept
            // as the inner exception.
            throw new ArgumentException($"Something went wrong. Try again later (packageId: {packageId}, quota: {quotaName})", ex);
        }
    }

    /// <summary>
    /// Tells whether a quota is usable, based on the mapped values from GetQuota.
    /// </summary>
    public async Task<bool> CheckQuota(int packageId, string quotaName)
    {
        var quotaUi = await GetQuota(packageId, quotaName);
        // && binds tighter than ||, so this reads as (type 1 and allocated exactly 1) or (any
        // other type with allocated above 0 or equal to -1). For example, type 1 with 5 gives
        // false, type 2 with -1 gives true, and type 2 with 0 gives false.
        return quotaUi != null && quotaUi.QuotaAllocatedValue == 1 && quotaUi.QuotaTypeId == 1 || quotaUi.QuotaTypeId != 1 && (quotaUi.QuotaAllocatedValue > 0 || quotaUi.QuotaAllocatedValue == -1);
    }

    /// <summary>
    /// When excludeOverridenQuotas is set, only the quotas the package does not override are
    /// fetched; both calls return the same two-table shape.
    /// </summary>
    public async Task<List<DataSetQuotaGroupUi>> GetQuotas(int packageId, bool excludeOverridenQuotas)
    {
        DataSet dsQuotas;
        if (excludeOverridenQuotas)
        {
            dsQuotas = await _proxyProvider.Packages.GetNotOverriddenPackageQuotasAsync(packageId);
        }
        else
        {
            dsQuotas = await _proxyProvider.Packages.GetPackageQuotasAsync(packageId);
        }

        var quotaList = new List<DataSetQuotaGroupUi>();
        // Each group row becomes a new entry, and quotaList[^1] below always refers to that entry.
        // The GroupID, QuotaTypeID, QuotaValue and QuotaUsedValue columns must hold non-null ints,
        // or the casts throw.
        foreach (DataRow dr in dsQuotas.Tables[0].Rows)
        {
            var groupName = dr["GroupName"].ToString();
            quotaList.Add(new()
            {
                GroupId = (int)dr["GroupID"],
                GroupName = groupName,
                GroupTitle = LocalizationHelper.Localize(this, "ResourceGroup." + groupName, groupName),
                Quotas = new(),
            });

            // Table 1 is scanned in full for every group, so the cost grows as groups times
            // quotas, and a quota whose GroupID matches no group row is dropped.
            foreach (DataRow drq in dsQuotas.Tables[1].Rows)
            {
                if ((int)drq["GroupID"] == quotaList[^1].GroupId)
                {
                    quotaList[^1].Quotas.Add(new()
                    {
                        QuotaName = drq["QuotaName"].ToString(),
                        QuotaDescription = drq["QuotaDescription"].ToString(),
                        QuotaTypeId = (int)drq["QuotaTypeID"],
                        QuotaAllocatedValue = (int)drq["QuotaValue"],
                        QuotaUsedValue = (int)drq["QuotaUsedValue"],
                        QuotaTitle = LocalizeQuotaTitle(drq["QuotaName"].ToString(), drq["QuotaDescription"].ToString()),
                    });
                }
            }

            // Quotas are sorted within each group first, and the groups themselves are sorted only
            // once the loop has finished.
            quotaList[^1].Quotas = quotaList[^1].Quotas.OrderBy(q => q.QuotaTitle).ToList();
        }

        return quotaList.OrderBy(g => g.GroupTitle).ToList();
    }

    /// <summary>
    /// Looks up "Quota." plus the quota name, returning defaultValue when that key has no localized
    /// text.
    /// </summary>
    public string LocalizeQuotaTitle(string quotaName, string defaultValue = null) => LocalizationHelper.Localize(this, "Quota." + quotaName, defaultValue);

    /// <summary>
    /// Produces at most one group: the first returned item fixes the group, and only items sharing
    /// its GroupId are kept. For example, items from groups 5, 5 and 7 give one group 5 with two
    /// quotas. No items give an empty list.
    /// </summary>
    public async Task<List<DataSetQuotaGroupUi>> GetAccountManagementQuotas(int packageId)
    {
        var quotas = await _proxyProvider.System.GetAccountManagementQuotasAsync(packageId);

        var groups = new List<DataSetQuotaGroupUi>();

        if (quotas.Any())
        {
            var containerGroup = quotas.First();
            var quotaGroup = new DataSetQuotaGroupUi
            {
                GroupId = containerGroup.GroupId,
                GroupName = containerGroup.GroupName,
                GroupTitle = LocalizationHelper.Localize(this, "ResourceGroup." + containerGroup.GroupName, containerGroup.GroupName),
                Quotas = new()
            };

            foreach (var quota in quotas)
            {
                if (quota.GroupId == quotaGroup.GroupId)
                {
                    quotaGroup.Quotas.Add(new()
                    {
                        QuotaName = quota.QuotaName,
                        QuotaDescription = quota.QuotaDescription,
                        QuotaTypeId = quota.QuotaTypeId,
                        QuotaAllocatedValue = quota.QuotaValue,
                        QuotaUsedValue = quota.QuotaUsedValue,
                        QuotaTitle = LocalizeQuotaTitle(quota.QuotaName, quota.QuotaDescription)
                    });
                }
            }

            groups.Add(quotaGroup);
        }

        return groups;
    }

    /// <summary>
    /// Fetches one page of package offers and titles each row through GetQuotaTitle.
    /// </summary>
    public async Task<TablePagedDataUi<DataSetQuotaValueUi>> GetPackageOffers(int packageId, bool isO365Addon, int pageSize, int pageIndex, string searchInput, string searchColumn)
    {
        var quotas = await _proxyProvider.Packages.GetPackageOffersAsync(packageId, isO365Addon, pageSize, pageIndex, searchInput, searchColumn);
        var mappedQuotas = quotas.ToTablePagedDataUi(WebMapper.ToDataSetQuotaValueUi);
        foreach (var quota in mappedQuotas.Data)
        {
            var quotaName = quota.QuotaName;
            // A name with the "Mos.O." prefix and exactly one slash is skipped, so it keeps the
            // title set by the mapper. For example, "Mos.O.a/b" splits into 2 parts and is
            // skipped, while "Mos.O.a" and "Mos.O.a/b/c" are titled.
            if (quotaName.StartsWith("Mos.O.", StringComparison.InvariantCulture) &&
                    quotaName.Contains('/') &&
                    quotaName.Split('/').Length == 2)
            {
                continue;
            }

            quota.QuotaTitle = await GetQuotaTitle(quotaName, quota.QuotaDescription, quota.IsO365Addon, quota.O365UnitType);
        }

        return mappedQuotas;
    }

    /// <summary>
    /// Works the same way as GetPackageOffers, but for a hosting plan on a given server.
    /// </summary>
    public async Task<TablePagedDataUi<DataSetQuotaValueUi>> GetHostingPlanOffers(int packageId, int planId, int serverId, bool isO365Addon, int pageSize, int pageIndex, string searchInput, string searchColumn)
    {
        var quotas = await _proxyProvider.Packages.GetHostingPlanOffersAsync(packageId, planId, serverId, isO365Addon, pageSize, pageIndex, searchInput, searchColumn);
        var mappedQuotas = quotas.ToTablePagedDataUi(WebMapper.ToDataSetQuotaValueUi);
        foreach (var quota in mappedQuotas.Data)
        {
            var quotaName = quota.QuotaName;
            if (quotaName.StartsWith("Mos.O.", StringComparison.InvariantCulture) &&
                    quotaName.Contains('/') &&
                    quotaName.Split('/').Length == 2)
            {
                continue;
            }

            quota.QuotaTitle = await GetQuotaTitle(quotaName, quota.QuotaDescription, quota.IsO365Addon, quota.O365UnitType);
        }

        return mappedQuotas;
    }

    /// <summary>
    /// The mapped groups already contain their quotas. Only the group titles, the quota titles and
    /// the sort order are filled in here.
    /// </summary>
    public async Task<List<DataSetQuotaGroupUi>> GetPackageQuotasWithoutOffers(int packageId)
    {
        var quotas = await _proxyProvider.Packages.GetPackageQuotasWithoutOffersAsync(packageId);
        var mappedQuotas = quotas.ToArray(WebMapper.ToDataSetQuotaGroupUi);

        foreach (var quotaGroup in mappedQuotas)
        {
            quotaGroup.GroupTitle = LocalizationHelper.Localize(this, "ResourceGroup." + quotaGroup.GroupName, quotaGroup.GroupName);
            foreach (var quota in quotaGroup.Quotas)
            {
                var quotaName = quota.QuotaName;
                if (quotaName.StartsWith("Mos.O.", StringComparison.InvariantCulture) &&
                    quotaName.Contains('/') &&
                    quotaName.Split('/').Length == 2)
                {
                    continue;
                }

                // Passing false for isO365Addon rules out the "description (unit)" form, so the
                // title comes from offer decoration or from the localizer.
                quota.QuotaTitle = await GetQuotaTitle(quotaName, quota.QuotaDescription, false, quota.O365UnitType);
            }

            quotaGroup.Quotas = quotaGroup.Quotas.OrderBy(q => q.QuotaTitle).ToList();
        }

        return mappedQuotas.OrderBy(g => g.GroupTitle).ToList();
    }

    public async Task<List<DataSetQuotaGroupUi>> GetHostingPlanQuotasWithoutOffers(int packageId, int planId, int serverId)
    {
        var quotas = await _proxyProvider.Packages.GetHostingPlanQuotasWithoutOffersAsync(packageId, planId, serverId);
        var mappedQuotas = quotas.ToArray(WebMapper.ToDataSetQuotaGroupUi);

        foreach (var quotaGroup in mappedQuotas)
        {
            quotaGroup.GroupTitle = LocalizationHelper.Localize(this, "ResourceGroup." + quotaGroup.GroupName, quotaGroup.GroupName);
            foreach (var quota in quotaGroup.Quotas)
            {
                var quotaName = quota.QuotaName;
                if (quotaName.StartsWith("Mos.O.", StringComparison.InvariantCulture) &&
                    quotaName.Contains('/') &&
                    quotaName.Split('/').Length == 2)
                {
                    continue;
                }

                quota.QuotaTitle = await GetQuotaTitle(quotaName, quota.QuotaDescription, false, quota.O365UnitType);
            }

            quotaGroup.Quotas = quotaGroup.Quotas.OrderBy(q => q.QuotaTitle).ToList();
        }

        return mappedQuotas.OrderBy(g => g.GroupTitle).ToList();
    }

    /// <summary>
    /// Both edit views share MapQuotasToObject and differ only in which remote call supplies the
    /// DataSet.
    /// </summary>
    public async Task<List<DataSetQuotaGroupUi>> GetQuotasForEdit(int packageId)
    {
        var dsQuotas = await _proxyProvider.Packages.GetPackageQuotasForEditAsync(packageId);
        var quotaList = await MapQuotasToObject(dsQuotas);

        return quotaList;
    }

    public async Task<List<DataSetQuotaGroupUi>> GetHostingPlanQuotasForEdit(int packageId, int planId, int serverId)
    {
        var dsQuotas = await _proxyProvider.Packages.GetHostingPlanQuotasAsync(packageId, planId, serverId);
        var quotaList = await MapQuotasToObject(dsQuotas);

        return quotaList;
    }

    /// <summary>
    /// Unlike GetQuotas, this keeps the edit-related columns, namely the enabled flags, the parent
    /// value, the offer id and the add-on fields. It also omits the one-slash "Mos.O." quotas
    /// entirely instead of leaving them untitled.
    /// </summary>
    private async Task<List<DataSetQuotaGroupUi>> MapQuotasToObject(DataSet dsQuotas)
    {
        var quotaList = new List<DataSetQuotaGroupUi>();
        foreach (DataRow dr in dsQuotas.Tables[0].Rows)
        {
            quotaList.Add(new()
            {
                GroupId = (int)dr["GroupID"],
                GroupName = dr["GroupName"].ToString(),
                GroupTitle = _localize[$"ResourceGroup.{dr["GroupName"]}"],
                CalculateDiskSpace = (bool)dr["CalculateDiskSpace"],
                CalculateBandwidth = (bool)dr["CalculateBandwidth"],
                Enabled = (bool)dr["Enabled"],
                ParentEnabled = (bool)dr["ParentEnabled"],
                Quotas = new()
            });

            foreach (DataRow drq in dsQuotas.Tables[1].Rows)
            {
                if ((int)drq["GroupID"] == quotaList[^1].GroupId)
                {
                    var quotaName = drq["QuotaName"].ToString();
                    if (quotaName.StartsWith("Mos.O.", StringComparison.InvariantCulture) &&
                        quotaName.Contains('/') &&
                        quotaName.Split('/').Length == 2)
                    {
                        continue;
                    }

                    quotaList[^1].Quotas.Add(new()
                    {
                        QuotaId = (int)drq["QuotaID"],
                        QuotaName = quotaName,
                        QuotaDescription = drq["QuotaDescription"].ToString(),
                        QuotaTypeId = (int)drq["QuotaTypeID"],
                        QuotaAllocatedValue = (int)drq["QuotaValue"],
                        ParentQuotaValue = (int)drq["ParentQuotaValue"],
                        QuotaTitle = await GetQuotaTitle(quotaName, drq["QuotaDescription"].ToString(), (bool)drq["IsO365Addon"], drq["O365UnitType"].ToString()),
                        OfferId = drq["OfferId"].ToString(),
                        IsO365Addon = (bool)drq["IsO365Addon"],
                        O365UnitType = drq["O365UnitType"].ToString()
                    });
                }
            }
        }

        return quotaList;
    }

    /// <summary>
    /// Chooses the title source in order: first an add-on with a unit type, then a ServiceLevel or
    /// "Mos.O." name, and otherwise the localizer. Throws when quotaName is null or empty.
    /// </summary>
    public async Task<string> GetQuotaTitle(string quotaName, string quotaDescription, bool? isO365Addon, string o365UnitType)
    {
        ArgumentException.ThrowIfNullOrEmpty(quotaName);

        // Removes every occurrence of the prefix, leaving the offer key that O365Offer expects.
        var offerKey = quotaName.Replace("Mos.O.", string.Empty, StringComparison.InvariantCulture);

        string localizedText;
        // For example, description "Plan" with unit "Seats" yields "Plan (Seats)". A null
        // description yields " (Seats)".
        if (isO365Addon is true && !string.IsNullOrEmpty(o365UnitType))
        {
            // Custom Office 365 quota
            localizedText = quotaDescription + " (" + o365UnitType + ")";
        }
        else
        {
            var localizedTextKey = "Quota." + quotaName;
            var quotaDecorationValue = string.IsNullOrEmpty(quotaDescription) ? string.Empty : quotaDescription;
            // Only the two name patterns checked here go to O365Offer, with a null description
            // passed as empty. Every other name uses the injected localizer.
            localizedText = quotaName.Contains("ServiceLevel", StringComparison.InvariantCulture) || quotaName.Contains("Mos.O.", StringComparison.InvariantCulture)
                ? new O365Offer(offerKey).DecorateOfferDescription(quotaDecorationValue)
                : _localize[localizedTextKey];
        }

        // The method has nothing else to await, so it completes synchronously.
        await Task.CompletedTask;

        // An empty result falls back to the raw "Quota." key, so callers never get an empty title.
        return string.IsNullOrEmpty(localizedText) ? "Quota." + quotaName : localizedText;
    }

    /// <summary>
    /// Returns the quotas from the fixed name list that the package actually has, in that list's
    /// order.
    /// </summary>
    public async Task<List<QuotaValueInfo>> GetBriefQuotas(int packageId)
    {
        List<QuotaValueInfo> result = new List<QuotaValueInfo>();
        var packageContext = await _packageContext.GetCachedPackageContext(packageId);

        var briefQuotaHash = GetBriefQuotaHash();
        var quotas = await GetPackageQuotasValue(packageId);

        var groups = await GetBriefQuotaGroups(packageId);
        var hasQuotaToStore = false;
        foreach (var kvp in briefQuotaHash)
        {
            // The name list drives the loop, so names the package lacks are simply skipped.
            var qvi = quotas.Find(x => x.QuotaName == kvp);
            if (qvi != null)
            {
                // Groups is enumerated as key/value pairs, so when no group matches,
                // FirstOrDefault returns a pair whose Key and Value are null.
                var group = packageContext.Groups.FirstOrDefault(x => x.Value.GroupId == qvi.GroupId);
                // A quota is dropped only when its group is known and that group has no service,
                // as decided by GetBriefQuotaGroups. A quota whose group is not in the context is
                // kept.
                if (group.Key != null && group.Value != null && groups.All(x => x != group.Value.GroupName))
                {
                    continue;
                }

                // Type 1 counts only positive allocations, while types 2 to 4 also count -1. For
                // example, -1 with type 1 is left out, but -1 with type 3 is stored.
                switch (qvi.QuotaTypeId)
                {
                    case 1:
                        hasQuotaToStore = qvi.QuotaAllocatedValue > 0;
                        break;

                    case 2:
                    case 3:
                    case 4:
                        hasQuotaToStore = qvi.QuotaAllocatedValue != 0;
                        break;
                }

                if (hasQuotaToStore)
                {
                    result.Add(qvi);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Returns an empty list unless GetBriefQuotaGroups reports a group named
    /// "MicrosoftOnlineServices", compared without regard to case.
    /// </summary>
    public async Task<List<QuotaValueInfo>> GetOffice365OffersQuotas(OrganizationO365SettingsUi[] settings, int packageId)
    {
        var quotaGroups = await GetBriefQuotaGroups(packageId);

        if (quotaGroups.All(x => x.ToUpper() != "MicrosoftOnlineServices".ToUpper()))
            return new();

        var packageContext = await _packageContext.GetCachedPackageContext(packageId);

        // Keeps the "Mos.O." quotas whose offer id passes OfferIdIsNewCommerce. The matches are
        // copied, so the edits below change only the copies and not the objects held by the
        // package context.
        var quotas = Array.FindAll(packageContext.QuotasArray, x => x.QuotaName.Contains("Mos.O.")).Where(q =>
        {
            var offerId = q.QuotaName.Replace("Mos.O.", "");
            var isAddedOffer = O365Offer.OfferIdIsNewCommerce(offerId);
            return isAddedOffer;
        }).Select(CopyQuota).ToList();

        foreach (var quota in quotas)
        {
            // Spaces are stripped before the offer id is decorated, unlike in the filter above,
            // and a colon is appended to the decorated description.
            var offerId = quota.QuotaName.Replace("Mos.O.", "").Replace(" ", string.Empty).Trim();
            quota.QuotaDescription = new O365Offer(offerId).DecorateOfferDescription(quota.QuotaDescription) + ":";
        }

        return quotas;
    }

    /// <summary>
    /// Only "ServiceLevel." quotas with a non-zero allocation are kept. They are copied for the
    /// same reason as above, so each call appends a single colon to fresh objects.
    /// </summary>
    public async Task<List<QuotaValueInfo>> GetServiceLevelQuotas(int packageId)
    {
        var packageContext = await _packageContext.GetCachedPackageContext(packageId);
        var quotas = packageContext.QuotasArray.Where(q => q.QuotaName.Contains("ServiceLevel.") && q.QuotaAllocatedValue != 0).Select(CopyQuota).ToList();

        quotas.ForEach(q =>
        {
            q.QuotaDescription += ":";
        });

        return quotas;
    }

    /// <summary>
    /// A group is included when the package has a service for it, checked first by quota group and
    /// then by parent package and group name. The second remote call runs only when the first
    /// returns 0 or less.
    /// </summary>
    private async Task<List<string>> GetBriefQuotaGroups(int packageId)
    {
        List<string> briefQuotasGroups = new List<string>();
        var packageContext = await _packageContext.GetCachedPackageContext(packageId);

        foreach (KeyValuePair<string, HostingPlanGroupInfo> group in packageContext.Groups)
        {
            var serviceId = await _proxyProvider.Packages.GetPackageServiceIdByQuotaGroupAsync(packageId, group.Value.GroupName);
            if (serviceId > 0)
            {
                briefQuotasGroups.Add(group.Value.GroupName);
                continue;
            }

            var packageGroupId = await _proxyProvider.Packages.GetPackageServiceIDByParentPackageIdAndGroupNameAsync(packageId, group.Value.GroupName);
            if (packageGroupId > 0)
            {
                briefQuotasGroups.Add(group.Value.GroupName);
            }
        }

        return briefQuotasGroups;
    }

    /// <summary>
    /// Makes a deep copy through a JSON round trip, carrying over only what System.Text.Json
    /// serializes, which by default is the public properties.
    /// </summary>
    private static QuotaValueInfo CopyQuota(QuotaValueInfo quota) =>
        JsonSerializer.Deserialize<QuotaValueInfo>(JsonSerializer.Serialize(quota));

    /// <summary>
    /// ToList gives a List for the Find calls, but it holds the same QuotaValueInfo instances as
    /// the context.
    /// </summary>
    private async Task<List<QuotaValueInfo>> GetPackageQuotasValue(int packageId)
    {
        var packageContext = await _packageContext.GetCachedPackageContext(packageId);

        return packageContext.QuotasArray.ToList();
    }

    /// <summary>
    /// A new list is built on each call. Its order sets the order of GetBriefQuotas results.
    /// </summary>
    private List<string> GetBriefQuotaHash() =>
        new List<string>()
        {
            "OS.Diskspace",
            "OS.Bandwidth",
            "OS.Domains",
            "OS.SubDomains",
            "HostedSolution.Organizations",
            "HostedSolution.Users",
            "HostedSolution.DeletedUsers",
            "Exchange2007.Mailboxes",
            "Exchange2013.SharedMailboxes",
            "Exchange2007.DiskSpace",
            "Mail.Accounts",
            "HostedSharePoint.Sites",
            "HostedSharePointEnterprise.Sites",
            "Web.Sites",
            "FTP.Accounts",
            "MsSqlServer.Databases",
            "MsSqlServerLinux.Databases",
            "MySQL.Databases",
            "VPS2016.NumberOfVirtualNetworks",
            "EnterpriseStorage.Folders",
            "EnterpriseStorage.DiskStorageSpace",
            "EnterpriseStorage.PersonalFolders",
            "RDS.Collections",
            "RDS.Servers",
            "RDS.Users",
            "Mos.Office365Domains",
            "Mos.Office365Users",
            "Mos.Office365Groups",
            "Mos.Office365SharedMailboxes",
        };
}
