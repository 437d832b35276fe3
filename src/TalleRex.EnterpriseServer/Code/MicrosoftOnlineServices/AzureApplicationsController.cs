using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The catalogue of Azure applications found in customers' tenants (AzureApplicationCatalog), their links to the
/// organizations that have them (AzureApplicationTenantLink: status 0 approved, 1 to review, 2 blocked), the groups
/// the partner sorts them into, and the dashboard and reports over them. The catalogue and groups are the partner's
/// (administrators change them); a link is seen and set by whoever reaches its organization.
/// </summary>
public class AzureApplicationsController : MicrosoftOnlineSatelliteBase, IAzureApplicationsController
{
    public const byte LinkApproved = 0;
    public const byte LinkReview = 1;
    public const byte LinkBlocked = 2;
    internal const int LongLivedSecretDays = 730;
    internal static readonly TimeSpan NewlyDiscovered = TimeSpan.FromDays(7);
    internal static readonly TimeSpan Dormant = TimeSpan.FromDays(90);

    public AzureApplicationsController(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs)
        : base(db, security, orgs)
    {
    }

    private void DemandAdministrator()
    {
        if (!Security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator changes the application catalogue.");
    }

    /// <summary>The organizations whose links the caller sees: all for an administrator, else those of its customers.</summary>
    private HashSet<int> VisibleItems()
    {
        var items = (from l in Db.AzureApplicationTenantLink
                     join i in Db.ServiceItems on l.ItemId equals i.ItemID
                     join p in Db.Packages on i.PackageID equals p.PackageID
                     select new { l.ItemId, p.UserID }).Distinct().ToList();
        return items.Where(x => Security.IsAdministrator || Security.CanAccessUser(Db, x.UserID)).Select(x => x.ItemId).ToHashSet();
    }

    private string OrgName(int itemId) => Db.ServiceItems.Where(i => i.ItemID == itemId).Select(i => i.ItemName).FirstOrDefault() ?? "";

    private static PagedData<T> Paged<T>(IEnumerable<T> rows, int pageSize, int pageIndex)
    {
        var list = rows.ToList();
        return new PagedData<T> { Total = list.Count, Data = Page(list, Math.Max(0, pageIndex) * Math.Max(0, pageSize), pageSize).ToList() };
    }

    private static IEnumerable<T> Order<T>(IEnumerable<T> rows, string orderBy, Dictionary<string, Func<T, object?>> keys, Func<T, object?> byDefault)
    {
        var parts = (orderBy ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var key = parts.Length > 0 && keys.TryGetValue(parts[0], out var k) ? k : byDefault;
        return parts.Length > 1 && parts[1].Equals("DESC", StringComparison.OrdinalIgnoreCase) ? rows.OrderByDescending(key) : rows.OrderBy(key);
    }

    #region Groups

    private AzureApplicationGroupInfo ToGroup(AzureApplicationGroupEntity g, bool withMembers)
    {
        var memberIds = Db.AzureApplicationGroupMember.Where(m => m.GroupId == g.Id).Select(m => m.ApplicationId).ToList();
        var info = new AzureApplicationGroupInfo { Id = g.Id, Name = g.Name, Description = g.Description!, AppCount = memberIds.Count, UpdatedDateUtc = g.UpdatedDateUtc };
        if (withMembers)
            info.Members = Catalog(null).Where(a => memberIds.Contains(a.Id)).ToList();
        return info;
    }

    public Task<PagedData<AzureApplicationGroupInfo>> GetApplicationGroupsPaged(int pageSize, int pageIndex, string searchColumn, string searchInput, string orderBy)
    {
        var rows = Db.AzureApplicationGroup.AsNoTracking().ToList().Select(g => ToGroup(g, false))
            .Where(g => string.IsNullOrEmpty(searchInput) || searchColumn switch
            {
                nameof(AzureApplicationGroupInfo.Name) => Contains(g.Name, searchInput),
                nameof(AzureApplicationGroupInfo.Description) => Contains(g.Description, searchInput),
                _ => Contains(g.Name, searchInput) || Contains(g.Description, searchInput),
            });
        rows = Order(rows, orderBy, new() { ["AppCount"] = g => g.AppCount, ["UpdatedDateUtc"] = g => g.UpdatedDateUtc }, g => g.Name);
        return Task.FromResult(Paged(rows, pageSize, pageIndex));
    }

    public Task<AzureApplicationGroupInfo> GetApplicationGroup(int id)
    {
        var g = Db.AzureApplicationGroup.AsNoTracking().FirstOrDefault(x => x.Id == id);
        return Task.FromResult(g == null ? null! : ToGroup(g, true));
    }

    public Task<int> CreateApplicationGroup(AzureApplicationGroupInfo info, int[] applicationIds)
    {
        DemandAdministrator();
        var name = ValidName(info, 0);
        var now = DateTime.UtcNow;
        var row = new AzureApplicationGroupEntity { Name = name, Description = info.Description, CreatedDateUtc = now, UpdatedDateUtc = now };
        Db.AzureApplicationGroup.Add(row);
        Db.SaveChanges();
        SetMembers(row.Id, applicationIds);
        return Task.FromResult(row.Id);
    }

    public Task UpdateApplicationGroup(AzureApplicationGroupInfo info, int[] applicationIds)
    {
        DemandAdministrator();
        var row = Db.AzureApplicationGroup.FirstOrDefault(g => g.Id == (info == null ? 0 : info.Id))
            ?? throw new InvalidOperationException("The application group is not found.");
        row.Name = ValidName(info!, row.Id);
        row.Description = info!.Description;
        row.UpdatedDateUtc = DateTime.UtcNow;
        Db.SaveChanges();
        SetMembers(row.Id, applicationIds);
        return Task.CompletedTask;
    }

    private string ValidName(AzureApplicationGroupInfo info, int id)
    {
        var name = info?.Name?.Trim();
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException("A group name is required.");
        if (Db.AzureApplicationGroup.Any(g => g.Id != id && g.Name == name))
            throw new InvalidOperationException($"A group named {name} exists.");
        return name;
    }

    private void SetMembers(int groupId, int[]? applicationIds)
    {
        Db.AzureApplicationGroupMember.RemoveRange(Db.AzureApplicationGroupMember.Where(m => m.GroupId == groupId));
        var known = Db.AzureApplicationCatalog.Select(a => a.Id).ToHashSet();
        foreach (var id in (applicationIds ?? []).Distinct().Where(known.Contains))
            Db.AzureApplicationGroupMember.Add(new AzureApplicationGroupMemberEntity { GroupId = groupId, ApplicationId = id });
        Db.SaveChanges();
    }

    public Task DeleteApplicationGroup(int id)
    {
        DemandAdministrator();
        Db.AzureApplicationGroupMember.RemoveRange(Db.AzureApplicationGroupMember.Where(m => m.GroupId == id));
        Db.AzureApplicationGroup.RemoveRange(Db.AzureApplicationGroup.Where(g => g.Id == id));
        Db.SaveChanges();
        return Task.CompletedTask;
    }

    public Task<AzureApplicationGroupInfo[]> GetAllApplicationGroups() =>
        Task.FromResult(Db.AzureApplicationGroup.AsNoTracking().OrderBy(g => g.Name).ToList().Select(g => ToGroup(g, false)).ToArray());

    public Task SetApplicationGroups(int applicationId, int[] groupIds)
    {
        DemandAdministrator();
        Db.AzureApplicationGroupMember.RemoveRange(Db.AzureApplicationGroupMember.Where(m => m.ApplicationId == applicationId));
        var known = Db.AzureApplicationGroup.Select(g => g.Id).ToHashSet();
        foreach (var id in (groupIds ?? []).Distinct().Where(known.Contains))
            Db.AzureApplicationGroupMember.Add(new AzureApplicationGroupMemberEntity { GroupId = id, ApplicationId = applicationId });
        Db.SaveChanges();
        return Task.CompletedTask;
    }

    #endregion

    #region Catalogue

    /// <summary>The catalogue as the caller sees it (an administrator all, else the applications of its organizations).</summary>
    private List<AzureApplicationCatalogInfo> Catalog(HashSet<int>? items)
    {
        items ??= VisibleItems();
        var links = Db.AzureApplicationTenantLink.AsNoTracking().ToList().Where(l => items.Contains(l.ItemId)).ToList();
        var groupNames = (from m in Db.AzureApplicationGroupMember join g in Db.AzureApplicationGroup on m.GroupId equals g.Id select new { m.ApplicationId, g.Name })
            .ToList().ToLookup(x => x.ApplicationId, x => x.Name);
        return Db.AzureApplicationCatalog.AsNoTracking().ToList()
            .Where(a => Security.IsAdministrator || links.Any(l => l.ApplicationId == a.Id))
            .Select(a => new AzureApplicationCatalogInfo
            {
                Id = a.Id,
                AppId = a.AppId,
                DisplayName = a.DisplayName!,
                Publisher = a.Publisher!,
                HomePageUrl = a.HomePageUrl!,
                IsMultiTenant = a.IsMultiTenant,
                CustomerCount = links.Where(l => l.ApplicationId == a.Id).Select(l => l.ItemId).Distinct().Count(),
                RiskLevel = a.RiskLevel ?? 0,
                OwnerCount = a.OwnerCount,
                IsOrphaned = a.OwnerCount == 0,
                HasInsecureRedirectUri = a.HasInsecureRedirectUri,
                IsLongLivedSecret = a.MaxCredentialLifetimeDays > LongLivedSecretDays,
                ImplicitGrant = a.ImplicitAccessTokenIssuanceEnabled || a.ImplicitIdTokenIssuanceEnabled,
                IsFallbackPublicClient = a.IsFallbackPublicClient,
                IsPublisherVerified = a.IsPublisherVerified,
                GroupNames = groupNames[a.Id].OrderBy(n => n).ToList(),
            }).ToList();
    }

    /// <summary>The catalogue filters that the page names (the AzureAppCatalogFilterUi member names).</summary>
    private bool Matches(AzureApplicationCatalogInfo a, string filter, List<AzureApplicationTenantLinkEntity> links,
        List<AzureAppConsentApprovalRequestEntity> requests, Dictionary<int, DateTime> created)
    {
        var own = links.Where(l => l.ApplicationId == a.Id).ToList();
        var consents = requests.Where(r => r.ApplicationId == a.Id).ToList();
        var lastSignIn = own.Select(l => l.LastSignInOverallDateUtc ?? l.LastSignInDateUtc).Max();
        return filter switch
        {
            "Approved" => own.Any(l => l.Status == LinkApproved),
            "Review" => own.Any(l => l.Status == LinkReview),
            "Blocked" => own.Any(l => l.Status == LinkBlocked),
            "NewlyDiscovered" => created.TryGetValue(a.Id, out var c) && c > DateTime.UtcNow - NewlyDiscovered,
            "ConsentPending" => consents.Any(r => r.Status == AzureAppConsentApprovalController.StatusPending),
            "ConsentApproved" => consents.Any(r => r.Status == AzureAppConsentApprovalController.StatusApproved),
            "ConsentDeclined" => consents.Any(r => r.Status == AzureAppConsentApprovalController.StatusDenied),
            "ConsentExpired" => consents.Any(r => r.Status > AzureAppConsentApprovalController.StatusDenied),
            "RiskNone" => a.RiskLevel == 0,
            "RiskLow" => a.RiskLevel == 1,
            "RiskMedium" => a.RiskLevel == 2,
            "RiskHigh" => a.RiskLevel == 3,
            "RiskCritical" => a.RiskLevel == 4,
            "Orphaned" => a.IsOrphaned,
            "InsecureRedirect" => a.HasInsecureRedirectUri,
            "LongLivedSecret" => a.IsLongLivedSecret,
            "ImplicitGrant" => a.ImplicitGrant,
            "PublicClient" => a.IsFallbackPublicClient,
            "ConsentRiskHigh" => own.Any(l => l.ConsentRiskLevel >= 3),
            "ConsentRiskMedium" => own.Any(l => l.ConsentRiskLevel == 2),
            "ConsentRiskLow" => own.Any(l => l.ConsentRiskLevel == 1),
            "OrgWideConsent" => own.Any(l => l.HasAllPrincipalsGrant),
            "ThirdPartyConsented" => own.Any(l => l.IsThirdParty && l.AdminConsented),
            "DormantHighRisk" => a.RiskLevel >= 3 && (lastSignIn == null || lastSignIn < DateTime.UtcNow - Dormant),
            "Stale" => own.Count > 0 && own.All(l => l.LastSeenUtc < DateTime.UtcNow - Dormant),
            "NeverSignedIn" => own.Count > 0 && own.All(l => l.SignInActivityKnown) && lastSignIn == null,
            "VerifiedPublisher" => a.IsPublisherVerified,
            "UnverifiedPublisher" => !a.IsPublisherVerified,
            _ => true,
        };
    }

    public Task<PagedData<AzureApplicationCatalogInfo>> GetApplicationCatalogPaged(int? excludeGroupId, int pageSize, int pageIndex, string searchColumn,
        string searchInput, string orderBy, string filter, int[] excludeApplicationIds)
    {
        var items = VisibleItems();
        var links = Db.AzureApplicationTenantLink.AsNoTracking().ToList().Where(l => items.Contains(l.ItemId)).ToList();
        var requests = Db.AzureAppConsentApprovalRequest.AsNoTracking().ToList().Where(r => items.Contains(r.ItemId)).ToList();
        var created = Db.AzureApplicationCatalog.AsNoTracking().Select(a => new { a.Id, a.CreatedDateUtc }).ToDictionary(a => a.Id, a => a.CreatedDateUtc);
        var excludedByGroup = excludeGroupId == null ? new HashSet<int>()
            : Db.AzureApplicationGroupMember.Where(m => m.GroupId == excludeGroupId).Select(m => m.ApplicationId).ToHashSet();
        var excluded = (excludeApplicationIds ?? []).ToHashSet();
        IEnumerable<AzureApplicationCatalogInfo> rows = Catalog(items)
            .Where(a => !excludedByGroup.Contains(a.Id) && !excluded.Contains(a.Id) && Matches(a, filter ?? "", links, requests, created));
        if (!string.IsNullOrEmpty(searchInput))
            rows = rows.Where(a => (searchColumn ?? "") switch
            {
                nameof(AzureApplicationCatalogInfo.AppId) => Contains(a.AppId, searchInput),
                nameof(AzureApplicationCatalogInfo.Publisher) => Contains(a.Publisher, searchInput),
                _ => Contains(a.DisplayName, searchInput) || Contains(a.AppId, searchInput) || Contains(a.Publisher, searchInput),
            });
        rows = Order(rows, orderBy, new()
        {
            ["Publisher"] = a => a.Publisher, ["CustomerCount"] = a => a.CustomerCount, ["RiskLevel"] = a => a.RiskLevel, ["AppId"] = a => a.AppId,
        }, a => a.DisplayName);
        return Task.FromResult(Paged(rows, pageSize, pageIndex));
    }

    public Task SetApplicationRiskLevel(int applicationId, int riskLevel)
    {
        DemandAdministrator();
        if (riskLevel is < 0 or > 4)
            throw new ArgumentOutOfRangeException(nameof(riskLevel), "A risk level is 0 (none) to 4 (critical).");
        var row = Db.AzureApplicationCatalog.FirstOrDefault(a => a.Id == applicationId)
            ?? throw new InvalidOperationException("The application is not found.");
        row.RiskLevel = (byte)riskLevel;
        row.UpdatedDateUtc = DateTime.UtcNow;
        Db.SaveChanges();
        return Task.CompletedTask;
    }

    public Task<AzureApplicationCustomerInfo[]> GetApplicationCustomers(int applicationId)
    {
        var items = VisibleItems();
        return Task.FromResult(Db.AzureApplicationTenantLink.AsNoTracking().Where(l => l.ApplicationId == applicationId).ToList()
            .Where(l => items.Contains(l.ItemId))
            .Select(l => new AzureApplicationCustomerInfo { ItemId = l.ItemId, CustomerName = OrgName(l.ItemId), Status = l.Status, AdminConsented = l.AdminConsented })
            .OrderBy(c => c.CustomerName).ToArray());
    }

    #endregion

    #region Organization links

    private AzureApplicationTenantLinkInfo ToLinkInfo(AzureApplicationTenantLinkEntity l, AzureApplicationCatalogEntity? app, ILookup<int, string> groups) => new()
    {
        Id = l.Id,
        ApplicationId = l.ApplicationId,
        AppId = app?.AppId!,
        DisplayName = app?.DisplayName!,
        HomePageUrl = app?.HomePageUrl!,
        ConfiguredPermissions = l.ConfiguredPermissions!,
        GrantedPermissions = l.GrantedPermissions!,
        AdminConsented = l.AdminConsented,
        CredentialExpirationUtc = l.EarliestCredentialExpirationUtc,
        RiskLevel = app?.RiskLevel,
        GroupNames = groups[l.ApplicationId].OrderBy(n => n).ToList(),
        Status = l.Status,
        Justification = l.Justification!,
        DecidedByUserId = l.LastConsentDecidedByUserId,
        DecidedByName = l.LastConsentDecidedByUserId == null ? null! : Db.Users.Where(u => u.UserID == l.LastConsentDecidedByUserId).Select(u => u.Username).FirstOrDefault()!,
        DecidedDateUtc = l.LastConsentDecidedDateUtc,
        LastConsentDecision = l.LastConsentDecision,
    };

    public Task<PagedData<AzureApplicationTenantLinkInfo>> GetOrganizationApplicationsPaged(int orgItemId, int pageSize, int pageIndex, string searchColumn, string searchInput, string orderBy)
    {
        OrgItem(orgItemId);
        var apps = Db.AzureApplicationCatalog.AsNoTracking().ToDictionary(a => a.Id);
        var groups = (from m in Db.AzureApplicationGroupMember join g in Db.AzureApplicationGroup on m.GroupId equals g.Id select new { m.ApplicationId, g.Name })
            .ToList().ToLookup(x => x.ApplicationId, x => x.Name);
        IEnumerable<AzureApplicationTenantLinkInfo> rows = Db.AzureApplicationTenantLink.AsNoTracking().Where(l => l.ItemId == orgItemId).ToList()
            .Select(l => ToLinkInfo(l, apps.GetValueOrDefault(l.ApplicationId), groups));
        if (!string.IsNullOrEmpty(searchInput))
            rows = rows.Where(l => searchColumn switch
            {
                nameof(AzureApplicationTenantLinkInfo.DisplayName) => Contains(l.DisplayName, searchInput),
                nameof(AzureApplicationTenantLinkInfo.AppId) => Contains(l.AppId, searchInput),
                nameof(AzureApplicationTenantLinkInfo.GrantedPermissions) => Contains(l.GrantedPermissions, searchInput),
                _ => Contains(l.DisplayName, searchInput) || Contains(l.AppId, searchInput) || Contains(l.GrantedPermissions, searchInput),
            });
        rows = Order(rows, orderBy, new() { ["Status"] = l => l.Status, ["RiskLevel"] = l => l.RiskLevel, ["AppId"] = l => l.AppId }, l => l.DisplayName);
        return Task.FromResult(Paged(rows, pageSize, pageIndex));
    }

    private AzureApplicationTenantLinkEntity Link(int linkId)
    {
        var link = Db.AzureApplicationTenantLink.FirstOrDefault(l => l.Id == linkId) ?? throw new InvalidOperationException("The application link is not found.");
        OrgItem(link.ItemId);
        return link;
    }

    public Task SetApplicationLinkStatus(int linkId, int status)
    {
        if (status is < LinkApproved or > LinkBlocked)
            throw new ArgumentOutOfRangeException(nameof(status), "A link is approved (0), to review (1) or blocked (2).");
        var link = Link(linkId);
        link.Status = (byte)status;
        Db.SaveChanges();
        return Task.CompletedTask;
    }

    public Task SetApplicationLinkJustification(int linkId, string justification)
    {
        var link = Link(linkId);
        link.Justification = string.IsNullOrWhiteSpace(justification) ? null : justification.Trim();
        Db.SaveChanges();
        return Task.CompletedTask;
    }

    #endregion

    #region Dashboard and reports

    public Task<AzureAppDashboardInfo> GetAppDashboard()
    {
        var items = VisibleItems();
        var links = Db.AzureApplicationTenantLink.AsNoTracking().ToList().Where(l => items.Contains(l.ItemId)).ToList();
        var requests = Db.AzureAppConsentApprovalRequest.AsNoTracking().ToList().Where(r => items.Contains(r.ItemId)).ToList();
        var created = Db.AzureApplicationCatalog.AsNoTracking().Select(a => new { a.Id, a.CreatedDateUtc }).ToDictionary(a => a.Id, a => a.CreatedDateUtc);
        var catalog = Catalog(items);
        int Count(string filter) => catalog.Count(a => Matches(a, filter, links, requests, created));
        var info = new AzureAppDashboardInfo
        {
            TotalApps = catalog.Count,
            TotalCustomers = links.Select(l => l.ItemId).Distinct().Count(),
            NewlyDiscoveredApps = Count("NewlyDiscovered"),
            PendingConsents = requests.Count(r => r.Status == AzureAppConsentApprovalController.StatusPending),
            ApprovedConsents = requests.Count(r => r.Status == AzureAppConsentApprovalController.StatusApproved),
            DeclinedConsents = requests.Count(r => r.Status == AzureAppConsentApprovalController.StatusDenied),
            ExpiredConsents = requests.Count(r => r.Status > AzureAppConsentApprovalController.StatusDenied),
            ApprovedApps = Count("Approved"),
            ReviewApps = Count("Review"),
            BlockedApps = Count("Blocked"),
            RiskNone = Count("RiskNone"),
            RiskLow = Count("RiskLow"),
            RiskMedium = Count("RiskMedium"),
            RiskHigh = Count("RiskHigh"),
            RiskCritical = Count("RiskCritical"),
            OrphanedApps = Count("Orphaned"),
            InsecureRedirectApps = Count("InsecureRedirect"),
            ImplicitGrantApps = Count("ImplicitGrant"),
            PublicClientFallbackApps = Count("PublicClient"),
            LongLivedSecretApps = Count("LongLivedSecret"),
            ConsentRiskHigh = Count("ConsentRiskHigh"),
            ConsentRiskMedium = Count("ConsentRiskMedium"),
            ConsentRiskLow = Count("ConsentRiskLow"),
            OrgWideConsentApps = Count("OrgWideConsent"),
            ThirdPartyConsentedApps = Count("ThirdPartyConsented"),
            DormantHighRiskApps = Count("DormantHighRisk"),
            StaleApps = Count("Stale"),
            NeverSignedInApps = Count("NeverSignedIn"),
            VerifiedPublisherApps = Count("VerifiedPublisher"),
            UnverifiedPublisherApps = Count("UnverifiedPublisher"),
        };
        info.CustomerRollups = links.GroupBy(l => l.ItemId).Select(g => new AzureAppCustomerRollupInfo
        {
            ItemId = g.Key,
            CustomerName = OrgName(g.Key),
            AppCount = g.Count(),
            BlockedCount = g.Count(l => l.Status == LinkBlocked),
            PendingConsentCount = requests.Count(r => r.ItemId == g.Key && r.Status == AzureAppConsentApprovalController.StatusPending),
        }).OrderBy(r => r.CustomerName).ToList();
        return Task.FromResult(info);
    }

    public byte[] GetAzureAppsReportFile()
    {
        var items = VisibleItems();
        return Report(Db.AzureApplicationTenantLink.AsNoTracking().ToList().Where(l => items.Contains(l.ItemId)));
    }

    public byte[] GetOrganizationAzureAppsReportFile(int orgItemId)
    {
        OrgItem(orgItemId);
        return Report(Db.AzureApplicationTenantLink.AsNoTracking().Where(l => l.ItemId == orgItemId).ToList());
    }

    /// <summary>A CSV row per application and organization.</summary>
    private byte[] Report(IEnumerable<AzureApplicationTenantLinkEntity> links)
    {
        var apps = Db.AzureApplicationCatalog.AsNoTracking().ToDictionary(a => a.Id);
        static string Cell(object? v) => "\"" + (v?.ToString() ?? "").Replace("\"", "\"\"") + "\"";
        var csv = new StringBuilder("Organization,Application,AppId,Publisher,Status,RiskLevel,AdminConsented,GrantedPermissions,CredentialExpiration,LastSeenUtc\r\n");
        foreach (var l in links.OrderBy(l => l.ItemId))
        {
            var a = apps.GetValueOrDefault(l.ApplicationId);
            var status = l.Status switch { LinkApproved => "Approved", LinkReview => "Review", LinkBlocked => "Blocked", _ => l.Status.ToString() };
            csv.AppendJoin(',', Cell(OrgName(l.ItemId)), Cell(a?.DisplayName), Cell(a?.AppId), Cell(a?.Publisher), Cell(status), Cell(a?.RiskLevel),
                Cell(l.AdminConsented), Cell(l.GrantedPermissions), Cell(l.EarliestCredentialExpirationUtc?.ToString("yyyy-MM-dd")), Cell(l.LastSeenUtc.ToString("yyyy-MM-dd"))).Append("\r\n");
        }
        return Encoding.UTF8.GetBytes(csv.ToString());
    }

    #endregion
}
