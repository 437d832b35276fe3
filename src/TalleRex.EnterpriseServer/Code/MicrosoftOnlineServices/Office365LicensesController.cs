using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.o365;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// Microsoft 365 licences. The offer catalogue (O365Offers with its hierarchy, resource groups and references) is the
/// panel's; a space may give of an offer what its plan allots in the quota "Mos.O." + offer id, counted over the
/// licences that its organizations' users hold (O365UserLicenses). Assigning and removing goes to the tenant through
/// the provider, and the row follows what the tenant did.
/// </summary>
public partial class Office365LicensesController : MicrosoftOnlineSatelliteBase, IOffice365LicensesController
{
    public const int ErrorOfferNotSelected = -2730;
    public const int ErrorOfferNotFound = -2731;
    public const int ErrorLicenseQuotaExceeded = -2732;
    public const int ErrorNoAccounts = -2733;
    public const int ErrorLicenseChangeFailed = -2734;
    public const int ErrorInvalidData = -2707;

    /// <summary>The codes that a failed licence result carries first: the page shows them.</summary>
    public const string OfferNotSelected = "MOS_OFFER_NOT_SELECTED";
    public const string OfferNotFound = "MOS_OFFER_NOT_FOUND";
    public const string QuotaExceeded = "MOS_LICENSE_QUOTA_EXCEEDED";
    public const string LicenseExists = "MOS_LICENSE_ALREADY_ASSIGNED";

    private const string AssignTaskName = "ASSIGN_O365_LICENSE";
    private const string ChangeTaskName = "CHANGE_O365_LICENSES";

    private readonly Tasks.ITaskManager _taskManager;
    private readonly Packages.IPackageController _packages;
    private readonly System.ISystemController _system;

    public Office365LicensesController(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs,
        Tasks.ITaskManager taskManager, Packages.IPackageController packages, System.ISystemController system) : base(db, security, orgs)
    {
        _taskManager = taskManager;
        _packages = packages;
        _system = system;
    }

    private MicrosoftOnlineLicenceProxy LicenceProxy(int itemId) =>
        ServiceProxyFactory.GetPackageServiceProxy<MicrosoftOnlineLicenceProxy>(Db, OrgItem(itemId).PackageID ?? 0, ResourceGroups.MicrosoftOnlineServices);

    private static ResultObject Failed(string code, string? info = null)
    {
        var result = new ResultObject { IsSuccess = false, AdditionalInfo = info! };
        result.AddError(code);
        return result;
    }

    private static ResultObject Success(string? info = null) => new() { IsSuccess = true, AdditionalInfo = info! };

    #region Offers

    private O365Offer? FindOffer(string offerId)
    {
        if (string.IsNullOrEmpty(offerId))
            return null;
        var row = Db.O365Offers.AsNoTracking().FirstOrDefault(o => o.OfferId == offerId);
        return row == null ? null : ToOffer(row);
    }

    private O365Offer ToOffer(O365OffersEntity row)
    {
        var offer = new O365Offer(row.OfferId)
        {
            DisplayName = row.DisplayName,
            OfferUrl = row.OfferUrl,
            LicenseAgreementType = (O365AgreementType)row.LicenseAgreementType,
            IsAddOn = row.IsAddon,
            UnitType = row.UnitType,
            IsNotAvailableForPurchase = row.IsNotAvailableForPurchase,
            AlwaysFullQuota = row.AlwaysFullQuota,
        };
        offer.ResourceGroups = GetO365OfferResourceGroups(row.OfferId);
        offer.PrerequisiteOffersIds = Db.O365OffersHierarchy.Where(h => h.ChildOfferId == row.OfferId).Select(h => h.OfferId).ToList();
        return offer;
    }

    public O365Offer[] GetO365Offers() =>
        Db.O365Offers.AsNoTracking().OrderBy(o => o.DisplayName).ToList().Select(ToOffer).ToArray();

    public O365OfferLite[] GetO365OffersFiltered(string[] offerIds, string productId, string skuId, string tag, bool? forSale, bool? boundToAddon)
    {
        IEnumerable<O365Offer> offers = GetO365Offers();
        if (offerIds is { Length: > 0 })
            offers = offers.Where(o => offerIds.Contains(o.OfferId, StringComparer.OrdinalIgnoreCase));
        if (!string.IsNullOrEmpty(productId))
            offers = offers.Where(o => string.Equals(o.ProductId, productId, StringComparison.OrdinalIgnoreCase));
        if (!string.IsNullOrEmpty(skuId))
            offers = offers.Where(o => string.Equals(o.SkuId, skuId, StringComparison.OrdinalIgnoreCase));
        if (!string.IsNullOrEmpty(tag))
            offers = offers.Where(o => Contains(o.DisplayName, tag) || o.ResourceGroups.Any(g => Contains(g.Name, tag)));
        if (forSale != null)
            offers = offers.Where(o => o.IsNotAvailableForPurchase != forSale.Value);
        if (boundToAddon != null)
        {
            var addonOffers = AddonPlanOfferIds();
            offers = offers.Where(o => addonOffers.Contains(o.OfferId) == boundToAddon.Value);
        }
        return offers.Select(_ => new O365OfferLite()).ToArray();
    }

    /// <summary>Offers whose quota an add-on plan gives.</summary>
    private HashSet<string> AddonPlanOfferIds() =>
        (from hq in Db.HostingPlanQuotas
         join p in Db.HostingPlans on hq.PlanID equals p.PlanID
         join q in Db.Quotas on hq.QuotaID equals q.QuotaID
         where p.IsAddon && q.QuotaName.StartsWith(QuotaValueInfo.MosQuotaNamePrefix) && hq.QuotaValue != 0
         select q.QuotaName).ToList().Select(n => n[QuotaValueInfo.MosQuotaNamePrefix.Length..]).ToHashSet(StringComparer.OrdinalIgnoreCase);

    public O365Offer[] GetHostingPlanAddonsOffers()
    {
        var ids = AddonPlanOfferIds();
        return GetO365Offers().Where(o => ids.Contains(o.OfferId)).ToArray();
    }

    public HostingPlanInfo[] GetHostingPlansForO365Offer(string offerId)
    {
        var name = QuotaValueInfo.MosQuotaNamePrefix + offerId;
        return (from hq in Db.HostingPlanQuotas
                join p in Db.HostingPlans on hq.PlanID equals p.PlanID
                join q in Db.Quotas on hq.QuotaID equals q.QuotaID
                where q.QuotaName == name && hq.QuotaValue != 0
                select p).AsNoTracking().ToList()
            .Where(p => Security.IsAdministrator || Security.CanAccessUser(Db, p.UserID))
            .Select(p => new HostingPlanInfo
            {
                PlanId = p.PlanID,
                ParentPlanId = p.ParentPlanID,
                UserId = p.UserID,
                PackageId = p.PackageID ?? 0,
                PlanName = p.PlanName,
                PlanDescription = p.PlanDescription,
                IsAddon = p.IsAddon,
            }).ToArray();
    }

    public O365Offer[] GetO365OffersInUse()
    {
        var used = Db.O365UserLicenses.Select(l => l.OfferId).Distinct().ToList();
        return GetO365Offers().Where(o => used.Contains(o.OfferId)).ToArray();
    }

    /// <summary>The add-ons of the offer, each with the organization's space quota of it.</summary>
    public O365Offer[] GetO365OfferAddonsWithUsingQuotas(string offerId, int itemId)
    {
        OrgItem(itemId);
        var childIds = Db.O365OffersHierarchy.Where(h => h.OfferId == offerId).Select(h => h.ChildOfferId).ToList();
        return GetO365Offers().Where(o => childIds.Contains(o.OfferId) && OrgQuota(itemId, o.OfferId) is not { QuotaAllocatedValue: 0 }).ToArray();
    }

    public O365Offer GetO365OfferWithPrerequisiteOffers(string offerId, int itemId)
    {
        var offer = FindOffer(offerId);
        if (offer == null)
            return null!;
        var held = itemId > 0 ? Db.O365UserLicenses.Where(l => l.ItemID == itemId).Select(l => l.OfferId).Distinct().ToList() : new();
        offer.PrerequisiteOffers = offer.PrerequisiteOffersIds.Select(FindOffer).Where(o => o != null)
            .OrderByDescending(o => held.Contains(o!.OfferId)).Select(o => o!).ToList();
        return offer;
    }

    public O365Offer GetO365OfferLiteData(string offerId)
    {
        var row = Db.O365Offers.AsNoTracking().FirstOrDefault(o => o.OfferId == offerId);
        return row == null ? null! : new O365Offer(row.OfferId)
        {
            DisplayName = row.DisplayName,
            IsAddOn = row.IsAddon,
            UnitType = row.UnitType,
            IsNotAvailableForPurchase = row.IsNotAvailableForPurchase,
            AlwaysFullQuota = row.AlwaysFullQuota,
        };
    }

    /// <summary>The offer with its prerequisites down the whole chain (a chain that loops stops at the repeat).</summary>
    public O365Offer GetO365OfferWithAllPrerequisiteOffers(string offerId) => WithPrerequisites(offerId, new HashSet<string>(StringComparer.OrdinalIgnoreCase))!;

    private O365Offer? WithPrerequisites(string offerId, HashSet<string> seen)
    {
        if (!seen.Add(offerId))
            return null;
        var offer = FindOffer(offerId);
        if (offer == null)
            return null;
        offer.PrerequisiteOffers = offer.PrerequisiteOffersIds.Select(id => WithPrerequisites(id, new HashSet<string>(seen, StringComparer.OrdinalIgnoreCase)))
            .Where(o => o != null).Select(o => o!).ToList();
        return offer;
    }

    public string[] ExcludeOfferAddonsAndNotAvailableIds(string[] offersIds)
    {
        var ids = (offersIds ?? []).ToList();
        var excluded = Db.O365Offers.Where(o => ids.Contains(o.OfferId) && (o.IsAddon || o.IsNotAvailableForPurchase)).Select(o => o.OfferId).ToHashSet();
        return ids.Where(id => !excluded.Contains(id)).ToArray();
    }

    public O365Offer GetO365OfferById(string offerId) => FindOffer(offerId)!;

    public O365Offer GetO365OfferByIdWithPrices(string offerId)
    {
        var offer = FindOffer(offerId);
        if (offer == null)
            return null!;
        var prices = Db.O365OfferPrice.AsNoTracking().Where(p => p.OfferId == offerId).ToList();
        if (prices.Count > 0)
            offer.DisplayName = offer.DisplayName + " (" + string.Join(", ", prices.Select(p =>
                $"{p.Currency} {(p.ListPrice ?? p.ErpPrice ?? 0).ToString("0.00", global::System.Globalization.CultureInfo.InvariantCulture)}")) + ")";
        return offer;
    }

    public ResultObject AddO365Offer(O365Offer offer)
    {
        if (!Security.IsAdministrator)
            return Failed("ACCESS_DENIED");
        if (offer == null || string.IsNullOrWhiteSpace(offer.OfferId) || string.IsNullOrWhiteSpace(offer.DisplayName))
            return Failed("MOS_OFFER_INVALID");
        if (Db.O365Offers.Any(o => o.OfferId == offer.OfferId))
            return Failed("MOS_OFFER_EXISTS");
        Db.O365Offers.Add(new O365OffersEntity { OfferId = offer.OfferId.Trim(), DisplayName = "", OfferUrl = "", UnitType = "" });
        Db.SaveChanges();
        return UpdateO365Offer(offer);
    }

    /// <summary>The offer's values, its prerequisites and resource groups; its quota is added where missing.</summary>
    public ResultObject UpdateO365Offer(O365Offer offer)
    {
        if (!Security.IsAdministrator)
            return Failed("ACCESS_DENIED");
        var row = offer == null ? null : Db.O365Offers.FirstOrDefault(o => o.OfferId == offer.OfferId);
        if (row == null)
            return Failed(OfferNotFound);
        row.DisplayName = offer!.DisplayName ?? "";
        row.OfferUrl = offer.OfferUrl ?? "";
        row.LicenseAgreementType = (int)offer.LicenseAgreementType;
        row.IsAddon = offer.IsAddOn;
        row.UnitType = offer.UnitType ?? "";
        row.IsNotAvailableForPurchase = offer.IsNotAvailableForPurchase;
        row.AlwaysFullQuota = offer.AlwaysFullQuota;
        Db.O365OffersHierarchy.RemoveRange(Db.O365OffersHierarchy.Where(h => h.ChildOfferId == row.OfferId));
        foreach (var parent in (offer.PrerequisiteOffersIds ?? new()).Where(p => !string.IsNullOrEmpty(p) && p != row.OfferId).Distinct())
            Db.O365OffersHierarchy.Add(new O365OffersHierarchyEntity { OfferId = parent, ChildOfferId = row.OfferId });
        Db.SaveChanges();
        if (offer.ResourceGroups != null)
            SaveO365ResourceGroups(row.OfferId, offer.ResourceGroups);
        EnsureOfferQuota(row);
        return Success(row.OfferId);
    }

    private void EnsureOfferQuota(O365OffersEntity offer)
    {
        var name = QuotaValueInfo.MosQuotaNamePrefix + offer.OfferId;
        var quota = Db.Quotas.FirstOrDefault(q => q.QuotaName == name);
        var groupId = Db.ResourceGroups.Where(g => g.GroupName == ResourceGroups.MicrosoftOnlineServices).Select(g => (int?)g.GroupID).FirstOrDefault();
        if (groupId == null)
            return;
        if (quota == null)
        {
            Db.Quotas.Add(new QuotasEntity
            {
                QuotaID = (Db.Quotas.Max(q => (int?)q.QuotaID) ?? 0) + 1,
                GroupID = groupId.Value,
                QuotaName = name,
                QuotaDescription = offer.DisplayName,
                QuotaTypeID = 2,
                QuotaOrder = (Db.Quotas.Where(q => q.GroupID == groupId).Max(q => (int?)q.QuotaOrder) ?? 0) + 1,
            });
        }
        else
            quota.QuotaDescription = offer.DisplayName;
        Db.SaveChanges();
    }

    /// <summary>Refused while users hold the offer.</summary>
    public ResultObject DeleteO365Offer(string offerId)
    {
        if (!Security.IsAdministrator)
            return Failed("ACCESS_DENIED");
        var row = Db.O365Offers.FirstOrDefault(o => o.OfferId == offerId);
        if (row == null)
            return Failed(OfferNotFound);
        if (Db.O365UserLicenses.Any(l => l.OfferId == offerId))
            return Failed("MOS_OFFER_IN_USE");
        using var tx = Db.Database.BeginTransaction();
        Db.O365OffersHierarchy.RemoveRange(Db.O365OffersHierarchy.Where(h => h.OfferId == offerId || h.ChildOfferId == offerId));
        Db.O365OfferResourceGroups.RemoveRange(Db.O365OfferResourceGroups.Where(g => g.OfferId == offerId));
        Db.Office365OfferReferences.RemoveRange(Db.Office365OfferReferences.Where(r => r.OfferId == offerId || r.ParentOfferId == offerId));
        Db.Office365ServiceLevelOfferUpgrades.RemoveRange(Db.Office365ServiceLevelOfferUpgrades.Where(r => r.OfferId == offerId || r.ParentOfferId == offerId));
        Db.O365OfferPrice.RemoveRange(Db.O365OfferPrice.Where(p => p.OfferId == offerId));
        Db.O365Offers.Remove(row);
        Db.SaveChanges();
        tx.Commit();
        return Success(offerId);
    }

    /// <summary>"OfferId,DisplayName[,IsAddon,UnitType]" lines (a header line is skipped); known offers are updated.</summary>
    public void ImportSoftwareOffers(byte[] softwareCsvData)
    {
        if (!Security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator imports offers.");
        var text = Encoding.UTF8.GetString(softwareCsvData ?? []);
        foreach (var line in text.Split('\n').Select(l => l.Trim('\r', ' ')).Where(l => l.Length > 0))
        {
            var cells = line.Split(',').Select(c => c.Trim().Trim('"')).ToArray();
            if (cells.Length < 2 || cells[0].Equals("OfferId", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(cells[0]))
                continue;
            var row = Db.O365Offers.FirstOrDefault(o => o.OfferId == cells[0]);
            if (row == null)
                Db.O365Offers.Add(row = new O365OffersEntity { OfferId = cells[0], OfferUrl = "", UnitType = "" });
            row.DisplayName = cells[1];
            if (cells.Length > 2 && bool.TryParse(cells[2], out var isAddon))
                row.IsAddon = isAddon;
            if (cells.Length > 3)
                row.UnitType = cells[3];
            Db.SaveChanges();
            EnsureOfferQuota(row);
        }
    }

    public byte[] GetO365OffersExcelData(O365OffersFilter filter)
    {
        IEnumerable<O365Offer> offers = GetO365Offers();
        if (filter != null)
        {
            if (!string.IsNullOrEmpty(filter.Query))
                offers = offers.Where(o => Contains(o.DisplayName, filter.Query) || Contains(o.OfferId, filter.Query));
            if (bool.TryParse(filter.NotAvailable, out var notAvailable))
                offers = offers.Where(o => o.IsNotAvailableForPurchase == notAvailable);
            if (bool.TryParse(filter.OnlyInUse, out var onlyInUse) && onlyInUse)
            {
                var used = GetO365OffersInUse().Select(o => o.OfferId).ToHashSet();
                offers = offers.Where(o => used.Contains(o.OfferId));
            }
            if (!string.IsNullOrEmpty(filter.ResourceGroup))
                offers = offers.Where(o => o.ResourceGroups.Any(g => string.Equals(g.Name, filter.ResourceGroup, StringComparison.OrdinalIgnoreCase)));
        }
        var csv = new StringBuilder("OfferId,DisplayName,IsAddon,UnitType,NotAvailableForPurchase,ResourceGroups\r\n");
        foreach (var o in offers)
            csv.Append(Cell(o.OfferId)).Append(',').Append(Cell(o.DisplayName)).Append(',').Append(o.IsAddOn).Append(',')
                .Append(Cell(o.UnitType)).Append(',').Append(o.IsNotAvailableForPurchase).Append(',')
                .Append(Cell(string.Join("; ", o.ResourceGroups.Select(g => g.Name)))).Append("\r\n");
        return Encoding.UTF8.GetBytes(csv.ToString());
    }

    private static string Cell(string? value) => "\"" + (value ?? "").Replace("\"", "\"\"") + "\"";

    public List<O365ResourceGroup> GetAllO365ResourceGroups() =>
        Db.O365ResourceGroups.AsNoTracking().OrderBy(g => g.Name).ToList()
            .Select(g => new O365ResourceGroup { Id = g.ID, Name = g.Name, DependOfId = g.DependOfId, ParentId = g.ParentId }).ToList();

    public List<O365ResourceGroup> GetO365OfferResourceGroups(string offerId) =>
        (from og in Db.O365OfferResourceGroups
         join g in Db.O365ResourceGroups on og.ResourceGroupId equals g.ID
         where og.OfferId == offerId
         select g).AsNoTracking().ToList()
        .Select(g => new O365ResourceGroup { Id = g.ID, Name = g.Name, DependOfId = g.DependOfId, ParentId = g.ParentId }).ToList();

    public void SaveO365ResourceGroups(string offerId, List<O365ResourceGroup> groups)
    {
        if (!Security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator changes offers.");
        Db.O365OfferResourceGroups.RemoveRange(Db.O365OfferResourceGroups.Where(g => g.OfferId == offerId));
        var known = Db.O365ResourceGroups.Select(g => g.ID).ToHashSet();
        foreach (var id in (groups ?? new()).Select(g => g.Id).Where(known.Contains).Distinct())
            Db.O365OfferResourceGroups.Add(new O365OfferResourceGroupsEntity { OfferId = offerId, ResourceGroupId = id });
        Db.SaveChanges();
    }

    public bool CheckMosOfferResourceGroup(string resourceGroup, List<string> offerIds)
    {
        var ids = offerIds ?? new();
        return (from og in Db.O365OfferResourceGroups
                join g in Db.O365ResourceGroups on og.ResourceGroupId equals g.ID
                where ids.Contains(og.OfferId) && g.Name == resourceGroup
                select og.ID).Any();
    }

    public List<Office365OfferReference> GetOfferReferences(string offerId) =>
        Db.Office365OfferReferences.AsNoTracking().Where(r => r.ParentOfferId == offerId).ToList()
            .Select(r => new Office365OfferReference { OfferId = r.OfferId, ParentOfferId = r.ParentOfferId }).ToList();

    public ResultObject AddOfferReferences(string offerId, List<string> references)
    {
        if (!Security.IsAdministrator)
            return Failed("ACCESS_DENIED");
        Db.Office365OfferReferences.RemoveRange(Db.Office365OfferReferences.Where(r => r.ParentOfferId == offerId));
        foreach (var reference in (references ?? new()).Where(r => !string.IsNullOrEmpty(r) && r != offerId).Distinct())
            Db.Office365OfferReferences.Add(new Office365OfferReferencesEntity { OfferId = reference, ParentOfferId = offerId });
        Db.SaveChanges();
        return Success(offerId);
    }

    public List<Office365OfferReference> GetServiceLevelOfferUpgrades(string offerId) =>
        Db.Office365ServiceLevelOfferUpgrades.AsNoTracking().Where(r => r.ParentOfferId == offerId).ToList()
            .Select(r => new Office365OfferReference { OfferId = r.OfferId, ParentOfferId = r.ParentOfferId }).ToList();

    public ResultObject AddServiceLevelOfferUpgrades(string offerId, List<string> references)
    {
        if (!Security.IsAdministrator)
            return Failed("ACCESS_DENIED");
        Db.Office365ServiceLevelOfferUpgrades.RemoveRange(Db.Office365ServiceLevelOfferUpgrades.Where(r => r.ParentOfferId == offerId));
        foreach (var reference in (references ?? new()).Where(r => !string.IsNullOrEmpty(r) && r != offerId).Distinct())
            Db.Office365ServiceLevelOfferUpgrades.Add(new Office365ServiceLevelOfferUpgradesEntity { OfferId = reference, ParentOfferId = offerId });
        Db.SaveChanges();
        return Success(offerId);
    }

    #endregion

    #region Quotas

    /// <summary>Licences of the offer held in the organizations of the space and the spaces below it.</summary>
    private int UsedInPackage(int packageId, string offerId) => UsedInPackage(Db, packageId, offerId);

    private static int UsedInPackage(EnterpriseServerContext db, int packageId, string offerId)
    {
        var packageIds = Packages.PackageController.NestedPackageIds(db, packageId);
        return (from l in db.O365UserLicenses
                join i in db.ServiceItems on l.ItemID equals i.ItemID
                where l.OfferId == offerId && i.PackageID != null && packageIds.Contains(i.PackageID.Value) && l.IsExternal != true
                select l.ID).Count();
    }

    /// <summary>The space's quota of the offer with its use; null when the catalogue has no quota for it.</summary>
    private QuotaValueInfo? OrgQuota(int itemId, string offerId)
    {
        var packageId = OrgItem(itemId).PackageID ?? 0;
        var quota = _packages.GetPackageQuota(packageId, QuotaValueInfo.MosQuotaNamePrefix + offerId);
        if (quota == null)
            return null;
        quota.QuotaUsedValue = UsedInPackage(packageId, offerId);
        quota.QuotaUsedValueCurrentOrganization = Db.O365UserLicenses.Count(l => l.ItemID == itemId && l.OfferId == offerId && l.IsExternal != true);
        quota.QuotaExhausted = quota.QuotaAllocatedValue != -1 && quota.QuotaUsedValue >= quota.QuotaAllocatedValue;
        return quota;
    }

    /// <summary>Whether the space may give the offer to that many more users.</summary>
    private bool QuotaAllows(int itemId, string offerId, int more)
    {
        var quota = OrgQuota(itemId, offerId);
        return quota == null || quota.QuotaAllocatedValue == -1 || quota.QuotaUsedValue + more <= quota.QuotaAllocatedValue;
    }

    /// <summary>The space's Microsoft 365 offer quotas (those allotted) with their use, as the organization's statistics list them.</summary>
    internal static List<QuotaValueInfo> OfferQuotas(EnterpriseServerContext db, Packages.IPackageController packages, int packageId) =>
        (packages.GetPackageContext(packageId, false)?.QuotasArray ?? []).Where(q => q.QuotaName.StartsWith(QuotaValueInfo.MosQuotaNamePrefix, StringComparison.Ordinal)
            && q.QuotaAllocatedValue != 0).Select(q =>
        {
            q.QuotaUsedValue = packageId > 0 ? UsedInPackage(db, packageId, q.QuotaName[QuotaValueInfo.MosQuotaNamePrefix.Length..]) : 0;
            q.QuotaExhausted = q.QuotaAllocatedValue != -1 && q.QuotaUsedValue >= q.QuotaAllocatedValue;
            return q;
        }).ToList();

    /// <summary>The offer quotas with their offers' display names (their use is counted by OfferQuotas).</summary>
    private QuotaValueInfo[] WithOfferTitles(IEnumerable<QuotaValueInfo> quotas) =>
        quotas.Select(q =>
        {
            var offer = FindOffer(q.QuotaName[QuotaValueInfo.MosQuotaNamePrefix.Length..]);
            if (offer != null)
            {
                q.QuotaTitle = offer.DisplayName;
                q.DisplayNameExtraSuffix = offer.DisplayNameExtraSuffix;
            }
            return q;
        }).ToArray();

    /// <summary>The quota names of the software offers (unit type "Software", not licences given to users).</summary>
    private List<string> SoftwareQuotaNames() =>
        Db.O365Offers.Where(o => o.UnitType == "Software").Select(o => QuotaValueInfo.MosQuotaNamePrefix + o.OfferId).ToList();

    public QuotaValueInfo[] GetPackageSoftwareQuotas(int packageId)
    {
        var software = SoftwareQuotaNames();
        return WithOfferTitles(OfferQuotas(Db, _packages, packageId).Where(q => software.Contains(q.QuotaName)));
    }

    public QuotaValueInfo[] GetPackageAddonSoftwareQuotas(int packageAddonId)
    {
        var addon = Db.PackageAddons.AsNoTracking().FirstOrDefault(a => a.PackageAddonID == packageAddonId);
        if (addon == null)
            return [];
        var context = _packages.GetHostingPlanContext(addon.PlanID);
        if (context == null || _packages.GetPackageContext(addon.PackageID, true) == null)
            return [];
        var software = SoftwareQuotaNames();
        return context.QuotasArray.Where(q => software.Contains(q.QuotaName) && q.QuotaAllocatedValue != 0)
            .Select(q =>
            {
                if (q.QuotaAllocatedValue > 0)
                    q.QuotaAllocatedValue *= Math.Max(1, addon.Quantity);
                return q;
            }).ToArray();
    }

    #endregion
}
