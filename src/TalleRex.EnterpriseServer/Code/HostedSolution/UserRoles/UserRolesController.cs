using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;

namespace TalleRex.EnterpriseServer.Code.HostedSolution.UserRoles;

/// <summary>
/// User roles of an organization (UserRoles rows with OrgItemId) and role templates of a reseller (rows without
/// OrgItemId, owned by OwnerUserId). A role matches a user on its job title, department and location; a role with
/// none of them is assigned by hand only. Group membership is checked and changed through the organization service;
/// what lives at Microsoft 365 only (lists, licences, SharePoint, Intune, delegates) is reported as unverified.
/// </summary>
public class UserRolesController : IUserRolesController
{
    private const string SourceManual = "Manual";
    private const string SourceCreate = "CreateWizard";
    private const string SourceBulk = "BulkAssign";
    private const string SourceRecordOnly = "RecordOnly";

    /// <summary>Template pushes by id; a push lives as long as the process.</summary>
    private static readonly ConcurrentDictionary<string, UserRoleTemplatePushStatus> Pushes = new();

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IServiceProvider _services;

    public UserRolesController(EnterpriseServerContext db, SecurityContext security, IServiceProvider services)
    {
        _db = db;
        _security = security;
        _services = services;
    }

    /// <summary>Taken when group work needs it, so that the role records work without the organization service.</summary>
    private IOrganizationController Orgs => _services.GetRequiredService<IOrganizationController>();

    // ---- access ----

    private ServiceItemsEntity DemandOrg(int itemId)
    {
        var item = _db.ServiceItems.FirstOrDefault(i => i.ItemID == itemId && _db.ExchangeOrganizations.Any(o => o.ItemID == i.ItemID))
            ?? throw new InvalidOperationException($"Organization {itemId} is not found.");
        var owner = _db.Packages.Where(p => p.PackageID == item.PackageID).Select(p => (int?)p.UserID).FirstOrDefault();
        if (owner == null ? !_security.IsAdministrator : !_security.CanAccessUser(_db, owner.Value))
            throw new UnauthorizedAccessException($"The signed-in user may not access organization {itemId}.");
        return item;
    }

    private ExchangeAccountsEntity DemandAccount(int itemId, int accountId) =>
        _db.ExchangeAccounts.FirstOrDefault(a => a.AccountID == accountId && a.ItemID == itemId)
        ?? throw new InvalidOperationException($"Account {accountId} is not in organization {itemId}.");

    private IQueryable<UserRolesEntity> RolesQuery() => _db.UserRoles
        .Include(r => r.UserRoleGroups).Include(r => r.UserRoleDLists).Include(r => r.UserRoleMicrosoft365Groups)
        .Include(r => r.UserRoleRdsCollections).Include(r => r.UserRoleShareFolders).Include(r => r.UserRoleSharePointPermissions)
        .Include(r => r.UserRoleLicenses).Include(r => r.UserRoleIntuneAppsOrgs).Include(r => r.UserRoleFullAccessUsers)
        .Include(r => r.UserRoleSendAsUsers).Include(r => r.UserRoleSendOnBehalfUsers).AsSplitQuery();

    private UserRolesEntity DemandRole(int itemId, int userRoleId)
    {
        DemandOrg(itemId);
        return RolesQuery().FirstOrDefault(r => r.Id == userRoleId && r.OrgItemId == itemId)
            ?? throw new InvalidOperationException($"User role {userRoleId} is not in organization {itemId}.");
    }

    private void DemandUser(int userId) => _security.CheckUserAccess(_db, userId);

    private string ByName() =>
        _security.UserName ?? _db.Users.Where(u => u.UserID == _security.UserId).Select(u => u.Username).FirstOrDefault() ?? "";

    // ---- mapping ----

    private static bool IsManualOnly(UserRolesEntity r) =>
        string.IsNullOrWhiteSpace(r.JobTitle) && string.IsNullOrWhiteSpace(r.Department) && r.LocationId == null;

    private static string[] Split(string? value) =>
        (value ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

    private static UserRoleDefinition ToDefinition(UserRolesEntity r)
    {
        var folders = r.UserRoleShareFolders.ToList();
        return new UserRoleDefinition
        {
            Id = r.Id, Name = r.Name, JobTitle = r.JobTitle, Department = r.Department, LocationId = r.LocationId,
            ServiceLevelId = r.ServiceLevelId ?? 0, IsVip = r.IsVip, SendPasswordRequestToEmail = r.SendPasswordRequestToEmail,
            SendPasswordRequestToMobile = r.SendPasswordRequestToMobile, PasswordNeverExpired = r.PasswordNeverExpired,
            UserMustChangePassword = r.UserMustChangePassword, SavePassword = r.SavePassword, AutoRenewPassword = r.AutoRenewPassword,
            ExcludeFromInactivityReport = r.ExcludeFromInactivityReport, ExcludeFromMailchimpSyncing = r.ExcludeFromMailchimpSyncing,
            NewAzureAdUser = r.NewAzureAdUser, ExcludeFromMfaCompliance = r.ExcludeFromMfaCompliance,
            ExcludeFromMailboxLogonBlocking = r.ExcludeFromMailboxLogonBlocking, MailboxType = r.MailboxType ?? 0,
            DeclaimerId = r.DeclaimerId, EmailSignatureId = r.EmailSignatureId, ReplySignatureId = r.ReplySignatureId,
            BlockLocalSignatures = r.BlockLocalSignatures, DeviceProfileOverride = r.DeviceProfileOverride,
            SecurityGroups = r.UserRoleGroups.Select(g => g.Name).ToArray(),
            Microsoft365Groups = r.UserRoleMicrosoft365Groups.Select(g => g.MailNickname).ToArray(),
            DistributionLists = r.UserRoleDLists.Select(g => g.Name).ToArray(),
            RdsCollectionIds = r.UserRoleRdsCollections.Select(c => c.RdsCollectionId).ToArray(),
            SharedFolders = folders.Select(f => f.ShareFolder).ToArray(),
            SharedFoldersPermission = folders.Select(f => f.AccessType).FirstOrDefault(),
            SiteListPermissions = r.UserRoleSharePointPermissions.Select(p => new SiteListPermission
            {
                SiteList = new SiteListOfSite { Id = Guid.TryParse(p.SiteListId, out var g) ? g : Guid.Empty, Name = p.Name, SiteUrl = p.SiteUrl },
                Permission = (RoleDefinition)p.Permission,
            }).ToList(),
            LicensesOffers = r.UserRoleLicenses.Select(l => l.OfferId).ToArray(),
            IntuneOrgApps = r.UserRoleIntuneAppsOrgs.Select(a => a.IntuneAppOrgId).ToArray(),
            FullAccessUsers = r.UserRoleFullAccessUsers.Select(u => u.AccountName).ToArray(),
            SendAsUsers = r.UserRoleSendAsUsers.Select(u => u.AccountName).ToArray(),
            SendOnBehalfUsers = r.UserRoleSendOnBehalfUsers.Select(u => u.AccountName).ToArray(),
            TemplateId = r.TemplateId, TemplateAppliedDate = r.TemplateAppliedDate, AllowOrgSelfService = r.AllowOrgSelfService,
        };
    }

    /// <summary>Copies a definition onto a row, its lists replaced whole.</summary>
    private static void Fill(UserRolesEntity r, UserRoleDefinition d)
    {
        r.Name = d.Name?.Trim() ?? ""; r.JobTitle = d.JobTitle?.Trim() ?? ""; r.Department = d.Department?.Trim() ?? ""; r.LocationId = d.LocationId;
        r.ServiceLevelId = d.ServiceLevelId > 0 ? d.ServiceLevelId : null; r.IsVip = d.IsVip;
        r.SendPasswordRequestToEmail = d.SendPasswordRequestToEmail; r.SendPasswordRequestToMobile = d.SendPasswordRequestToMobile;
        r.PasswordNeverExpired = d.PasswordNeverExpired; r.UserMustChangePassword = d.UserMustChangePassword; r.SavePassword = d.SavePassword;
        r.AutoRenewPassword = d.AutoRenewPassword; r.ExcludeFromInactivityReport = d.ExcludeFromInactivityReport;
        r.ExcludeFromMailchimpSyncing = d.ExcludeFromMailchimpSyncing; r.NewAzureAdUser = d.NewAzureAdUser;
        r.ExcludeFromMfaCompliance = d.ExcludeFromMfaCompliance; r.ExcludeFromMailboxLogonBlocking = d.ExcludeFromMailboxLogonBlocking;
        r.MailboxType = d.MailboxType; r.DeclaimerId = d.DeclaimerId; r.EmailSignatureId = d.EmailSignatureId;
        r.ReplySignatureId = d.ReplySignatureId; r.BlockLocalSignatures = d.BlockLocalSignatures; r.DeviceProfileOverride = d.DeviceProfileOverride;
        r.AllowOrgSelfService = d.AllowOrgSelfService;
        static IEnumerable<T> Distinct<T>(IEnumerable<T>? v) => (v ?? []).Where(x => x is not string s || !string.IsNullOrWhiteSpace(s)).Distinct();
        r.UserRoleGroups = Distinct(d.SecurityGroups).Select(n => new UserRoleGroupsEntity { Name = n }).ToList();
        r.UserRoleDLists = Distinct(d.DistributionLists).Select(n => new UserRoleDListsEntity { Name = n }).ToList();
        r.UserRoleMicrosoft365Groups = Distinct(d.Microsoft365Groups).Select(n => new UserRoleMicrosoft365GroupsEntity { MailNickname = n }).ToList();
        r.UserRoleRdsCollections = Distinct(d.RdsCollectionIds).Select(n => new UserRoleRdsCollectionsEntity { RdsCollectionId = n }).ToList();
        r.UserRoleShareFolders = Distinct(d.SharedFolders).Select(n => new UserRoleShareFoldersEntity { ShareFolder = n, AccessType = d.SharedFoldersPermission ?? "Read" }).ToList();
        r.UserRoleSharePointPermissions = (d.SiteListPermissions ?? []).Where(p => p?.SiteList != null).Select(p => new UserRoleSharePointPermissionsEntity
        { SiteListId = p.SiteList.Id.ToString(), SiteUrl = p.SiteList.SiteUrl, Name = p.SiteList.Name, Permission = (int)p.Permission }).ToList();
        r.UserRoleLicenses = Distinct(d.LicensesOffers).Select(n => new UserRoleLicensesEntity { OfferId = n }).ToList();
        r.UserRoleIntuneAppsOrgs = Distinct(d.IntuneOrgApps).Select(n => new UserRoleIntuneAppsOrgsEntity { IntuneAppOrgId = n }).ToList();
        r.UserRoleFullAccessUsers = Distinct(d.FullAccessUsers).Select(n => new UserRoleFullAccessUsersEntity { AccountName = n }).ToList();
        r.UserRoleSendAsUsers = Distinct(d.SendAsUsers).Select(n => new UserRoleSendAsUsersEntity { AccountName = n }).ToList();
        r.UserRoleSendOnBehalfUsers = Distinct(d.SendOnBehalfUsers).Select(n => new UserRoleSendOnBehalfUsersEntity { AccountName = n }).ToList();
    }

    /// <summary>The role's settings as rows "kind|target" -> value, the ground of comparisons and of change lists.</summary>
    private static Dictionary<string, (UserRoleSettingKind Kind, string Target, string Value)> Settings(UserRoleDefinition d)
    {
        var rows = new Dictionary<string, (UserRoleSettingKind, string, string)>(StringComparer.OrdinalIgnoreCase);
        void Add(UserRoleSettingKind kind, IEnumerable<string>? targets, string value = "Member")
        {
            foreach (var t in targets ?? [])
                rows[$"{kind}|{t}"] = (kind, t, value);
        }
        Add(UserRoleSettingKind.SecurityGroup, d.SecurityGroups);
        Add(UserRoleSettingKind.DistributionList, d.DistributionLists);
        Add(UserRoleSettingKind.Microsoft365Group, d.Microsoft365Groups);
        Add(UserRoleSettingKind.RdsCollection, d.RdsCollectionIds?.Select(i => i.ToString()));
        Add(UserRoleSettingKind.SharedFolder, d.SharedFolders, d.SharedFoldersPermission ?? "Read");
        foreach (var p in d.SiteListPermissions ?? [])
            if (p?.SiteList != null) rows[$"{UserRoleSettingKind.SharePointPermission}|{p.SiteList.SiteUrl}/{p.SiteList.Name}"] =
                (UserRoleSettingKind.SharePointPermission, $"{p.SiteList.SiteUrl}/{p.SiteList.Name}", p.Permission.ToString());
        Add(UserRoleSettingKind.License, d.LicensesOffers);
        Add(UserRoleSettingKind.IntuneApp, d.IntuneOrgApps?.Select(i => i.ToString()));
        Add(UserRoleSettingKind.FullAccessDelegate, d.FullAccessUsers);
        Add(UserRoleSettingKind.SendAsDelegate, d.SendAsUsers);
        Add(UserRoleSettingKind.SendOnBehalfDelegate, d.SendOnBehalfUsers);
        return rows;
    }

    private static readonly (string Field, Func<UserRoleDefinition, object?> Get)[] Scalars =
    [
        ("JobTitle", d => d.JobTitle), ("Department", d => d.Department), ("LocationId", d => d.LocationId),
        ("ServiceLevelId", d => d.ServiceLevelId), ("IsVip", d => d.IsVip), ("PasswordNeverExpired", d => d.PasswordNeverExpired),
        ("UserMustChangePassword", d => d.UserMustChangePassword), ("SavePassword", d => d.SavePassword),
        ("AutoRenewPassword", d => d.AutoRenewPassword), ("ExcludeFromInactivityReport", d => d.ExcludeFromInactivityReport),
        ("ExcludeFromMailchimpSyncing", d => d.ExcludeFromMailchimpSyncing), ("ExcludeFromMfaCompliance", d => d.ExcludeFromMfaCompliance),
        ("MailboxType", d => d.MailboxType), ("EmailSignatureId", d => d.EmailSignatureId), ("ReplySignatureId", d => d.ReplySignatureId),
        ("BlockLocalSignatures", d => d.BlockLocalSignatures), ("DeviceProfileOverride", d => d.DeviceProfileOverride),
    ];

    private static string Hash(UserRoleDefinition d) =>
        Convert.ToHexString(global::System.Security.Cryptography.SHA256.HashData(global::System.Text.Encoding.UTF8.GetBytes(string.Join("\n",
            Scalars.Select(s => $"{s.Field}={s.Get(d)}").Concat(Settings(d).OrderBy(k => k.Key).Select(k => $"{k.Key}={k.Value.Value}"))))));

    // ---- roles ----

    public UserRoleDefinition[] GetUserRoles(int itemId)
    {
        DemandOrg(itemId);
        var roles = RolesQuery().Where(r => r.OrgItemId == itemId).OrderBy(r => r.Name).ToList();
        var counts = _db.UserRoleAssignments.Where(a => a.UserRole.OrgItemId == itemId)
            .GroupBy(a => a.UserRoleId).Select(g => new { g.Key, Count = g.Count() }).ToDictionary(g => g.Key, g => g.Count);
        var templateIds = roles.Where(r => r.TemplateId != null).Select(r => r.TemplateId!.Value).ToList();
        var templates = RolesQuery().Where(t => templateIds.Contains(t.Id)).ToDictionary(t => t.Id);
        return roles.Select(r =>
        {
            var d = ToDefinition(r);
            d.AssignedUsersCount = counts.GetValueOrDefault(r.Id);
            if (r.TemplateId != null && templates.TryGetValue(r.TemplateId.Value, out var t))
            {
                d.TemplateName = t.Name;
                d.MatchesTemplate = Hash(WithoutConditions(ToDefinition(t))) == Hash(WithoutConditions(d));
            }
            return d;
        }).ToArray();
    }

    private static UserRoleDefinition WithoutConditions(UserRoleDefinition d)
    {
        d.Id = 0; d.Name = null!; d.LocationId = null;
        return d;
    }

    public UserRoleDefinition GetUserRole(int itemId, int userRoleId)
    {
        var d = ToDefinition(DemandRole(itemId, userRoleId));
        d.AssignedUsersCount = _db.UserRoleAssignments.Count(a => a.UserRoleId == userRoleId);
        return d;
    }

    public UserRoleReference[] GetUserRoleReferences(int itemId)
    {
        DemandOrg(itemId);
        return _db.UserRoles.Where(r => r.OrgItemId == itemId).OrderBy(r => r.Name).AsEnumerable()
            .Select(r => new UserRoleReference { Id = r.Id, Name = r.Name, IsManualOnly = IsManualOnly(r) }).ToArray();
    }

    public int AddOrUpdateUserRole(int itemId, UserRoleDefinition userRole, int? sourceTemplateId = null)
    {
        DemandOrg(itemId);
        if (string.IsNullOrWhiteSpace(userRole?.Name))
            throw new ArgumentException("A user role needs a name.");
        if (_db.UserRoles.Any(r => r.OrgItemId == itemId && r.Id != userRole.Id && r.Name == userRole.Name.Trim()))
            throw new InvalidOperationException($"The organization has a user role named {userRole.Name} already.");
        UserRolesEntity row;
        if (userRole.Id > 0)
        {
            row = DemandRole(itemId, userRole.Id);
            _db.RemoveRange(new IEnumerable<object>[] { row.UserRoleGroups, row.UserRoleDLists, row.UserRoleMicrosoft365Groups,
                row.UserRoleRdsCollections, row.UserRoleShareFolders, row.UserRoleSharePointPermissions, row.UserRoleLicenses,
                row.UserRoleIntuneAppsOrgs, row.UserRoleFullAccessUsers, row.UserRoleSendAsUsers, row.UserRoleSendOnBehalfUsers }
                .SelectMany(list => list));
        }
        else
        {
            row = new UserRolesEntity { OrgItemId = itemId, TemplateAppliedHash = "" };
            _db.UserRoles.Add(row);
        }
        Fill(row, userRole);
        if (sourceTemplateId != null)
        {
            var template = _db.UserRoles.FirstOrDefault(t => t.Id == sourceTemplateId && t.OrgItemId == null);
            if (template != null)
            {
                row.TemplateId = template.Id;
                row.TemplateAppliedDate = DateTime.UtcNow;
                row.TemplateAppliedHash = template.TemplateAppliedHash;
            }
        }
        _db.SaveChanges();
        return row.Id;
    }

    public void RemoveUserRole(int itemId, int userRoleId)
    {
        var row = DemandRole(itemId, userRoleId);
        var assignments = _db.UserRoleAssignments.Include(a => a.Account).Where(a => a.UserRoleId == userRoleId).ToList();
        foreach (var a in assignments)
            History(itemId, a.Account, row, "Removed", SourceManual, "Role deleted");
        _db.UserRoleAssignments.RemoveRange(assignments);
        _db.UserRoles.Remove(row);
        _db.SaveChanges();
    }

    public string[] GetDepartmentsFromUserRoles(int itemId)
    {
        DemandOrg(itemId);
        return _db.UserRoles.Where(r => r.OrgItemId == itemId).Select(r => r.Department).AsEnumerable()
            .SelectMany(Split).Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(x => x).ToArray();
    }

    public string[] GetJobTitlesFromUserRoles(int itemId)
    {
        DemandOrg(itemId);
        return _db.UserRoles.Where(r => r.OrgItemId == itemId).Select(r => r.JobTitle).AsEnumerable()
            .SelectMany(Split).Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(x => x).ToArray();
    }

    /// <summary>The roles that fill the create-user page: those matched on a condition.</summary>
    public UserRoleDefinition[] GetUserCreationRules(int itemId) =>
        GetUserRoles(itemId).Where(r => !string.IsNullOrWhiteSpace(r.JobTitle) || !string.IsNullOrWhiteSpace(r.Department) || r.LocationId != null).ToArray();

    public bool HasUserRoles(int itemId)
    {
        DemandOrg(itemId);
        return _db.UserRoles.Any(r => r.OrgItemId == itemId);
    }

    public int[] GetMatchingUserRoleIds(int itemId, string jobTitle, string department, int locationId) =>
        ExplainUserRoleMatch(itemId, jobTitle, department, locationId).Select(m => m.UserRoleId).ToArray();

    /// <summary>
    /// Each condition that a role sets must hold (values split on ";" are alternatives, compared without case); a role
    /// without conditions never matches.
    /// </summary>
    public UserRoleMatchExplanation[] ExplainUserRoleMatch(int itemId, string jobTitle, string department, int locationId)
    {
        DemandOrg(itemId);
        var result = new List<UserRoleMatchExplanation>();
        foreach (var r in _db.UserRoles.Where(r => r.OrgItemId == itemId).OrderBy(r => r.Name).ToList())
        {
            if (IsManualOnly(r))
                continue;
            var matched = new List<UserRoleMatchCondition>();
            bool Check(string? wanted, string? actual, UserRoleConditionType type)
            {
                var options = Split(wanted);
                if (options.Length == 0)
                    return true;
                var hit = options.FirstOrDefault(o => string.Equals(o, actual?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (hit != null)
                    matched.Add(new UserRoleMatchCondition { ConditionType = type, Value = hit, DisplayValue = hit });
                return hit != null;
            }
            if (!Check(r.JobTitle, jobTitle, UserRoleConditionType.JobTitle) || !Check(r.Department, department, UserRoleConditionType.Department))
                continue;
            if (r.LocationId != null)
            {
                if (r.LocationId != locationId)
                    continue;
                var name = _db.OrganizationLocations.Where(l => l.ID == locationId).Select(l => l.LocationName).FirstOrDefault();
                matched.Add(new UserRoleMatchCondition { ConditionType = UserRoleConditionType.Location, Value = locationId.ToString(), DisplayValue = name ?? locationId.ToString() });
            }
            result.Add(new UserRoleMatchExplanation { UserRoleId = r.Id, UserRoleName = r.Name, MatchedOn = matched });
        }
        return result.ToArray();
    }

    /// <summary>
    /// The union of the roles' lists; a flag is on when any role sets it; a value that roles set differently is a
    /// conflict, and the first role's value is kept.
    /// </summary>
    public UserRoleMergeResult MergeUserRoles(int itemId, int[] userRoleIds)
    {
        DemandOrg(itemId);
        var ids = (userRoleIds ?? []).Distinct().ToList();
        var roles = RolesQuery().Where(r => r.OrgItemId == itemId && ids.Contains(r.Id)).AsEnumerable()
            .OrderBy(r => ids.IndexOf(r.Id)).Select(ToDefinition).ToList();
        var result = new UserRoleMergeResult { RoleIds = roles.Select(r => r.Id).ToArray(), Conflicts = [], SharedFolderPermissions = [] };
        if (roles.Count == 0)
            return result;
        var m = new UserRoleDefinition { Name = string.Join(" + ", roles.Select(r => r.Name)), MailboxType = roles[0].MailboxType };
        T? Pick<T>(string field, Func<UserRoleDefinition, T?> get)
        {
            var set = roles.Where(r => get(r) is { } v && !(v is int i && i == 0) && !(v is string s && s.Length == 0)).ToList();
            if (set.Select(r => get(r)!.ToString()).Distinct().Count() > 1)
                result.Conflicts.Add(new UserRoleConflict
                {
                    Field = field, Key = field, DisplayName = field,
                    Values = set.Select(r => new UserRoleConflictValue { RoleId = r.Id, RoleName = r.Name, Value = get(r)!.ToString() }).ToList(),
                });
            return set.Count > 0 ? get(set[0]) : default;
        }
        m.JobTitle = Pick("JobTitle", r => r.JobTitle);
        m.Department = Pick("Department", r => r.Department);
        m.LocationId = Pick("LocationId", r => r.LocationId);
        m.ServiceLevelId = Pick("ServiceLevelId", r => (int?)r.ServiceLevelId) ?? 0;
        m.MailboxType = Pick("MailboxType", r => (int?)r.MailboxType) ?? 0;
        m.DeclaimerId = Pick("DeclaimerId", r => r.DeclaimerId);
        m.EmailSignatureId = Pick("EmailSignatureId", r => r.EmailSignatureId);
        m.ReplySignatureId = Pick("ReplySignatureId", r => r.ReplySignatureId);
        m.DeviceProfileOverride = Pick("DeviceProfileOverride", r => r.DeviceProfileOverride);
        m.IsVip = roles.Any(r => r.IsVip); m.SendPasswordRequestToEmail = roles.Any(r => r.SendPasswordRequestToEmail);
        m.SendPasswordRequestToMobile = roles.Any(r => r.SendPasswordRequestToMobile); m.PasswordNeverExpired = roles.Any(r => r.PasswordNeverExpired);
        m.UserMustChangePassword = roles.Any(r => r.UserMustChangePassword); m.SavePassword = roles.Any(r => r.SavePassword);
        m.AutoRenewPassword = roles.Any(r => r.AutoRenewPassword); m.ExcludeFromInactivityReport = roles.Any(r => r.ExcludeFromInactivityReport);
        m.ExcludeFromMailchimpSyncing = roles.Any(r => r.ExcludeFromMailchimpSyncing); m.NewAzureAdUser = roles.Any(r => r.NewAzureAdUser);
        m.ExcludeFromMfaCompliance = roles.Any(r => r.ExcludeFromMfaCompliance);
        m.ExcludeFromMailboxLogonBlocking = roles.Any(r => r.ExcludeFromMailboxLogonBlocking); m.BlockLocalSignatures = roles.Any(r => r.BlockLocalSignatures);
        static T[] U<T>(IEnumerable<T[]?> lists) => lists.SelectMany(l => l ?? []).Distinct().ToArray();
        m.SecurityGroups = U(roles.Select(r => r.SecurityGroups)); m.DistributionLists = U(roles.Select(r => r.DistributionLists));
        m.Microsoft365Groups = U(roles.Select(r => r.Microsoft365Groups)); m.RdsCollectionIds = U(roles.Select(r => r.RdsCollectionIds));
        m.LicensesOffers = U(roles.Select(r => r.LicensesOffers)); m.IntuneOrgApps = U(roles.Select(r => r.IntuneOrgApps));
        m.FullAccessUsers = U(roles.Select(r => r.FullAccessUsers)); m.SendAsUsers = U(roles.Select(r => r.SendAsUsers));
        m.SendOnBehalfUsers = U(roles.Select(r => r.SendOnBehalfUsers)); m.SharedFolders = U(roles.Select(r => r.SharedFolders));
        m.SiteListPermissions = roles.SelectMany(r => r.SiteListPermissions ?? []).ToList();
        // A folder given by several roles takes the widest access.
        foreach (var f in roles.SelectMany(r => (r.SharedFolders ?? []).Select(f => (Folder: f, Perm: r.SharedFoldersPermission ?? "Read")))
                     .GroupBy(x => x.Folder, StringComparer.OrdinalIgnoreCase))
            result.SharedFolderPermissions.Add(new UserRoleFolderPermission
            { Folder = f.Key, Permission = f.Any(x => !string.Equals(x.Perm, "Read", StringComparison.OrdinalIgnoreCase)) ? f.First(x => !string.Equals(x.Perm, "Read", StringComparison.OrdinalIgnoreCase)).Perm : "Read" });
        m.SharedFoldersPermission = result.SharedFolderPermissions.Select(p => p.Permission).FirstOrDefault(p => p != "Read") ?? "Read";
        result.Merged = m;
        return result;
    }

    // ---- assignments ----

    public UserRoleReference[] GetUserRoleAssignments(int itemId, int accountId)
    {
        DemandOrg(itemId);
        return _db.UserRoleAssignments.Where(a => a.AccountId == accountId && a.UserRole.OrgItemId == itemId)
            .Select(a => a.UserRole).OrderBy(r => r.Name).AsEnumerable()
            .Select(r => new UserRoleReference { Id = r.Id, Name = r.Name, IsManualOnly = IsManualOnly(r) }).ToArray();
    }

    public UserRoleAssignmentInfo[] GetUserRoleAssignmentDetails(int itemId, int accountId)
    {
        DemandOrg(itemId);
        return _db.UserRoleAssignments.Where(a => a.AccountId == accountId && a.UserRole.OrgItemId == itemId)
            .OrderBy(a => a.UserRole.Name).Select(a => new UserRoleAssignmentInfo
            {
                UserRoleId = a.UserRoleId, UserRoleName = a.UserRole.Name, AssignedDate = a.AssignedDate, AssignedBy = a.AssignedByName,
                AssignedByUserId = a.AssignedByUserId, Source = a.Source, SourceDetail = a.SourceDetail,
            }).ToArray();
    }

    public UserRoleAssignedUser[] GetUserRoleAssignedUsers(int itemId, int userRoleId)
    {
        DemandRole(itemId, userRoleId);
        return _db.UserRoleAssignments.Where(a => a.UserRoleId == userRoleId).Select(a => new { a, a.Account, a.Account.UserRoleComplianceStatus })
            .AsEnumerable().Select(x => new UserRoleAssignedUser
            {
                AccountId = x.a.AccountId, DisplayName = x.Account.DisplayName, UserPrincipalName = x.Account.UserPrincipalName,
                IsDeleted = x.Account.AccountType == (int)ExchangeAccountType.DeletedUser, AssignedDate = x.a.AssignedDate,
                AssignedBy = x.a.AssignedByName, AssignedByUserId = x.a.AssignedByUserId, Source = x.a.Source, SourceDetail = x.a.SourceDetail,
                IssueCount = x.UserRoleComplianceStatus?.IssueCount ?? 0, WarningCount = x.UserRoleComplianceStatus?.WarningCount ?? 0,
                CheckedDate = x.UserRoleComplianceStatus?.CheckedDate, Status = StatusOf(x.UserRoleComplianceStatus),
            }).OrderBy(u => u.DisplayName).ToArray();
    }

    private static string StatusOf(UserRoleComplianceStatusEntity? s) =>
        s == null ? "NotChecked" : s.IssueCount > 0 ? "Issues" : s.WarningCount > 0 ? "CouldNotVerify" : "UpToDate";

    public int[] GetUsersWithUserRoleIds(int itemId)
    {
        DemandOrg(itemId);
        return _db.UserRoleAssignments.Where(a => a.UserRole.OrgItemId == itemId).Select(a => a.AccountId).Distinct().ToArray();
    }

    public UserRoleAssignmentHistoryEntry[] GetUserRoleAssignmentHistory(int itemId, int? accountId = null, int? userRoleId = null, int top = 100)
    {
        DemandOrg(itemId);
        var q = _db.UserRoleAssignmentHistory.Where(h => h.OrgItemId == itemId);
        if (accountId != null) q = q.Where(h => h.AccountId == accountId);
        if (userRoleId != null) q = q.Where(h => h.UserRoleId == userRoleId);
        return q.OrderByDescending(h => h.Date).ThenByDescending(h => h.Id).Take(top > 0 ? top : 100).Select(h => new UserRoleAssignmentHistoryEntry
        {
            Id = h.Id, AccountId = h.AccountId, AccountDisplayName = h.AccountDisplayName, UserRoleId = h.UserRoleId, UserRoleName = h.UserRoleName,
            Action = h.Action, Source = h.Source, SourceDetail = h.SourceDetail, ByUserId = h.ByUserId, ByName = h.ByName, Date = h.Date,
        }).ToArray();
    }

    private void History(int itemId, ExchangeAccountsEntity account, UserRolesEntity role, string action, string source, string? detail) =>
        _db.UserRoleAssignmentHistory.Add(new UserRoleAssignmentHistoryEntity
        {
            OrgItemId = itemId, AccountId = account.AccountID, AccountDisplayName = account.DisplayName ?? account.AccountName ?? "",
            UserRoleId = role.Id, UserRoleName = role.Name, Action = action, Source = source, SourceDetail = detail ?? "",
            ByUserId = _security.IsAuthenticated ? _security.UserId : null, ByName = ByName(), Date = DateTime.UtcNow,
        });

    /// <summary>Records the roles (no provider work); true when the account had not held the role.</summary>
    private bool Record(int itemId, ExchangeAccountsEntity account, UserRolesEntity role, string source, string? detail)
    {
        if (_db.UserRoleAssignments.Any(a => a.AccountId == account.AccountID && a.UserRoleId == role.Id))
            return false;
        _db.UserRoleAssignments.Add(new UserRoleAssignmentsEntity
        {
            UserRoleId = role.Id, AccountId = account.AccountID, AssignedDate = DateTime.UtcNow,
            AssignedByUserId = _security.IsAuthenticated ? _security.UserId : null, AssignedByName = ByName(), Source = source, SourceDetail = detail ?? "",
        });
        History(itemId, account, role, "Assigned", source, detail);
        return true;
    }

    private bool Forget(int itemId, ExchangeAccountsEntity account, UserRolesEntity role, string source)
    {
        var rows = _db.UserRoleAssignments.Where(a => a.AccountId == account.AccountID && a.UserRoleId == role.Id).ToList();
        if (rows.Count == 0)
            return false;
        _db.UserRoleAssignments.RemoveRange(rows);
        History(itemId, account, role, "Removed", source, null);
        return true;
    }

    public Task AssignUserRolesOnCreate(int itemId, int accountId, int[] userRoleIds, string sourceDetail = null)
    {
        DemandOrg(itemId);
        var account = DemandAccount(itemId, accountId);
        var ids = (userRoleIds ?? []).ToList();
        foreach (var role in _db.UserRoles.Where(r => r.OrgItemId == itemId && ids.Contains(r.Id)).ToList())
            Record(itemId, account, role, SourceCreate, sourceDetail);
        _db.SaveChanges();
        return Task.CompletedTask;
    }

    // ---- compliance ----

    /// <summary>What the account holds of each kind that can be read here: security groups from the organization service.</summary>
    private HashSet<string> HeldGroups(int itemId, int accountId) =>
        Orgs.GetSecurityGroupsByMember(itemId, accountId)?.Select(g => g.AccountName ?? g.DisplayName)
            .Where(n => n != null).ToHashSet(StringComparer.OrdinalIgnoreCase)! ?? new HashSet<string>(StringComparer.OrdinalIgnoreCase);

    private List<UserRoleDefinition> AssignedDefinitions(int itemId, int accountId, int? plus = null, int? minus = null)
    {
        var ids = _db.UserRoleAssignments.Where(a => a.AccountId == accountId && a.UserRole.OrgItemId == itemId).Select(a => a.UserRoleId).ToList();
        if (plus != null) ids.Add(plus.Value);
        if (minus != null) ids.Remove(minus.Value);
        return RolesQuery().Where(r => ids.Contains(r.Id)).AsEnumerable().Select(ToDefinition).ToList();
    }

    private UserRoleComplianceResult Compliance(int itemId, ExchangeAccountsEntity account)
    {
        var roles = AssignedDefinitions(itemId, account.AccountID);
        var result = new UserRoleComplianceResult
        {
            AccountId = account.AccountID, DisplayName = account.DisplayName,
            AssignedRoles = roles.Select(r => new UserRoleReference { Id = r.Id, Name = r.Name }).ToList(),
            Issues = [], Warnings = [], RoleWarnings = [], CheckedDate = DateTime.UtcNow,
        };
        var wanted = roles.SelectMany(r => Settings(r).Select(s => (Role: r, s.Key, s.Value))).GroupBy(x => x.Key, StringComparer.OrdinalIgnoreCase).ToList();
        HashSet<string>? groups = null;
        if (wanted.Any(w => w.First().Value.Kind == UserRoleSettingKind.SecurityGroup))
        {
            try { groups = HeldGroups(account.ItemID, account.AccountID); }
            catch (Exception ex) { result.Warnings.Add($"The security groups could not be read: {ex.Message}"); }
        }
        foreach (var w in wanted)
        {
            var (kind, target, value) = w.First().Value;
            if (kind == UserRoleSettingKind.SecurityGroup && groups != null)
            {
                if (!groups.Contains(target))
                    result.Issues.Add(new UserRoleIssue
                    {
                        Key = w.Key, Kind = kind, Target = target, DisplayName = target, RoleNames = w.Select(x => x.Role.Name).Distinct().ToArray(),
                        ExpectedValue = value, ActualValue = "NotMember", CanFix = true, Description = $"Not a member of the security group {target}",
                    });
            }
            else if (kind != UserRoleSettingKind.SecurityGroup)
                result.RoleWarnings.Add(new UserRoleDefinitionWarning
                {
                    RoleId = w.First().Role.Id, RoleName = w.First().Role.Name, Kind = kind, Target = target, DisplayName = target,
                    Message = $"{kind} {target} is kept at Microsoft 365 and is not verified here.",
                });
        }
        result.IssueCount = result.Issues.Count;
        SaveStatus(account.AccountID, result);
        return result;
    }

    private void SaveStatus(int accountId, UserRoleComplianceResult r)
    {
        var row = _db.UserRoleComplianceStatus.FirstOrDefault(s => s.AccountId == accountId);
        if (row == null)
            _db.UserRoleComplianceStatus.Add(row = new UserRoleComplianceStatusEntity { AccountId = accountId });
        row.IssueCount = r.IssueCount;
        row.WarningCount = r.Warnings.Count + r.RoleWarnings.Count;
        row.CheckedDate = r.CheckedDate;
        row.Issues = string.Join("\n", r.Issues.Select(i => i.Description));
        row.Warnings = string.Join("\n", r.Warnings.Concat(r.RoleWarnings.Select(w => w.Message)));
        _db.SaveChanges();
    }

    public Task<UserRoleComplianceResult> CheckUserRolesCompliance(int itemId, int accountId)
    {
        DemandOrg(itemId);
        return Task.FromResult(Compliance(itemId, DemandAccount(itemId, accountId)));
    }

    /// <summary>The changes that giving (or taking) the role makes: what the role sets that no other held role keeps.</summary>
    private UserRoleChangePreview Preview(int itemId, int accountId, int userRoleId, bool assign)
    {
        var role = ToDefinition(DemandRole(itemId, userRoleId));
        var account = DemandAccount(itemId, accountId);
        var others = AssignedDefinitions(itemId, accountId, minus: userRoleId).SelectMany(r => Settings(r).Keys).ToHashSet(StringComparer.OrdinalIgnoreCase);
        HashSet<string>? groups = null;
        try { groups = HeldGroups(itemId, account.AccountID); } catch { /* unknown membership: every group change is offered */ }
        var preview = new UserRoleChangePreview { AccountId = accountId, RoleId = role.Id, RoleName = role.Name, IsAssign = assign, Changes = [], Kept = [], Conflicts = [] };
        foreach (var (key, (kind, target, value)) in Settings(role))
        {
            var change = new UserRoleChange
            {
                Key = key, Kind = kind, Target = target, DisplayName = target, Value = value, Action = assign ? UserRoleChangeAction.Add : UserRoleChangeAction.Remove,
                CanApply = kind == UserRoleSettingKind.SecurityGroup, SelectedByDefault = kind == UserRoleSettingKind.SecurityGroup,
                Description = $"{(assign ? "Add to" : "Remove from")} {kind} {target}",
                Warning = kind == UserRoleSettingKind.SecurityGroup ? null! : $"{kind} is changed at Microsoft 365, not here.",
            };
            var held = kind == UserRoleSettingKind.SecurityGroup && groups != null ? groups.Contains(target) : (bool?)null;
            if ((!assign && others.Contains(key)) || (assign && held == true) || (!assign && held == false))
                preview.Kept.Add(change);
            else
                preview.Changes.Add(change);
        }
        preview.ForgetOnly = !assign && preview.Changes.Count == 0;
        return preview;
    }

    public Task<UserRoleChangePreview> PreviewAssignUserRole(int itemId, int accountId, int userRoleId) =>
        Task.FromResult(Preview(itemId, accountId, userRoleId, true));

    public Task<UserRoleChangePreview> PreviewRemoveUserRole(int itemId, int accountId, int userRoleId) =>
        Task.FromResult(Preview(itemId, accountId, userRoleId, false));

    /// <summary>Runs the chosen changes: group ones through the organization service, the rest reported as skipped.</summary>
    private UserRoleApplyResult Apply(int itemId, int accountId, IEnumerable<UserRoleChange> changes, string[]? keys)
    {
        var result = new UserRoleApplyResult { Applied = [], Failed = [], Skipped = [] };
        var chosen = keys == null ? null : new HashSet<string>(keys, StringComparer.OrdinalIgnoreCase);
        foreach (var c in changes)
        {
            if (chosen != null && !chosen.Contains(c.Key) || !c.CanApply)
            {
                result.Skipped.Add(c.Key);
                continue;
            }
            try
            {
                var code = c.Action == UserRoleChangeAction.Remove
                    ? Orgs.DeleteObjectFromSecurityGroup(itemId, accountId, c.Target)
                    : Orgs.AddObjectToSecurityGroup(itemId, accountId, c.Target);
                (code < 0 ? result.Failed : result.Applied).Add(c.Key);
            }
            catch
            {
                result.Failed.Add(c.Key);
            }
        }
        return result;
    }

    public Task<UserRoleApplyResult> AssignUserRole(int itemId, int accountId, int userRoleId, string[] changeKeys) =>
        Assign(itemId, accountId, userRoleId, changeKeys, SourceManual);

    private Task<UserRoleApplyResult> Assign(int itemId, int accountId, int userRoleId, string[] changeKeys, string source)
    {
        var preview = Preview(itemId, accountId, userRoleId, true);
        var result = Apply(itemId, accountId, preview.Changes, changeKeys);
        Record(itemId, DemandAccount(itemId, accountId), DemandRole(itemId, userRoleId), source, null);
        _db.SaveChanges();
        result.Compliance = Compliance(itemId, DemandAccount(itemId, accountId));
        return Task.FromResult(result);
    }

    public Task<UserRoleApplyResult> UnassignUserRole(int itemId, int accountId, int userRoleId, string[] changeKeys) =>
        Unassign(itemId, accountId, userRoleId, changeKeys, SourceManual);

    private Task<UserRoleApplyResult> Unassign(int itemId, int accountId, int userRoleId, string[] changeKeys, string source)
    {
        var preview = Preview(itemId, accountId, userRoleId, false);
        var result = Apply(itemId, accountId, preview.Changes, changeKeys);
        Forget(itemId, DemandAccount(itemId, accountId), DemandRole(itemId, userRoleId), source);
        _db.SaveChanges();
        result.Compliance = Compliance(itemId, DemandAccount(itemId, accountId));
        return Task.FromResult(result);
    }

    public Task<UserRoleApplyResult> FixUserRoleIssues(int itemId, int accountId, string[] issueKeys)
    {
        DemandOrg(itemId);
        var account = DemandAccount(itemId, accountId);
        var issues = Compliance(itemId, account).Issues;
        var result = Apply(itemId, accountId, issues.Select(i => new UserRoleChange
        { Key = i.Key, Kind = i.Kind, Target = i.Target, Action = UserRoleChangeAction.Add, CanApply = i.CanFix }), issueKeys);
        result.Compliance = Compliance(itemId, account);
        return Task.FromResult(result);
    }

    private async Task<IList<UserRoleBulkResult>> Bulk(List<int> accountIds, Func<int, Task<UserRoleApplyResult>> work)
    {
        var results = new List<UserRoleBulkResult>();
        foreach (var id in (accountIds ?? []).Distinct())
        {
            try
            {
                var r = await work(id);
                results.Add(new UserRoleBulkResult { AccountId = id, Success = r.Failed.Count == 0, Applied = r.Applied, Failed = r.Failed, Skipped = r.Skipped });
            }
            catch (Exception ex) when (ex is not UnauthorizedAccessException)
            {
                results.Add(new UserRoleBulkResult { AccountId = id, Success = false, Message = ex.Message, Applied = [], Failed = [], Skipped = [] });
            }
        }
        return results;
    }

    /// <summary>Without licences, the licence changes are left out of the bulk assignment.</summary>
    public Task<IList<UserRoleBulkResult>> AssignUserRoleBulk(int itemId, List<int> accountIds, int userRoleId, bool includeLicenses = false) =>
        Bulk(accountIds, id => Assign(itemId, id, userRoleId,
            Preview(itemId, id, userRoleId, true).Changes.Where(c => includeLicenses || c.Kind != UserRoleSettingKind.License).Select(c => c.Key).ToArray(), SourceBulk));

    public Task<IList<UserRoleBulkResult>> UnassignUserRoleBulk(int itemId, List<int> accountIds, int userRoleId) =>
        Bulk(accountIds, id => Unassign(itemId, id, userRoleId, null!, SourceBulk));

    public Task<IList<UserRoleBulkResult>> AssignUserRoleRecordOnly(int itemId, List<int> accountIds, int userRoleId)
    {
        var role = DemandRole(itemId, userRoleId);
        return Bulk(accountIds, id =>
        {
            var recorded = Record(itemId, DemandAccount(itemId, id), role, SourceRecordOnly, null);
            _db.SaveChanges();
            return Task.FromResult(new UserRoleApplyResult { Applied = recorded ? [role.Name] : [], Failed = [], Skipped = recorded ? [] : [role.Name] });
        });
    }

    public Task<UserRoleBulkCheckSummary> CheckUserRolesComplianceBulk(int itemId, List<int> accountIds)
    {
        DemandOrg(itemId);
        var summary = new UserRoleBulkCheckSummary { Users = [] };
        foreach (var id in (accountIds ?? []).Distinct())
        {
            var user = new UserRoleBulkCheckUser { AccountId = id };
            try
            {
                var account = DemandAccount(itemId, id);
                user.DisplayName = account.DisplayName; user.UserPrincipalName = account.UserPrincipalName;
                var r = Compliance(itemId, account);
                user.IssueCount = r.IssueCount;
                user.WarningCount = r.Warnings.Count + r.RoleWarnings.Count;
                summary.Checked++;
                if (user.IssueCount > 0) summary.Drifted++;
                else if (user.WarningCount > 0) summary.Unverified++;
            }
            catch (Exception ex)
            {
                user.Error = ex.Message;
                summary.Failed++;
            }
            summary.Users.Add(user);
        }
        return Task.FromResult(summary);
    }

    public Task<UserRoleBulkFixPreview> PreviewFixUserRoleIssuesBulk(int itemId, List<int> accountIds)
    {
        DemandOrg(itemId);
        var preview = new UserRoleBulkFixPreview { Groups = [], Skipped = [] };
        var found = new List<(int AccountId, UserRoleIssue Issue)>();
        foreach (var id in (accountIds ?? []).Distinct())
        {
            try
            {
                var r = Compliance(itemId, DemandAccount(itemId, id));
                preview.UsersChecked++;
                if (r.Issues.Count == 0) preview.Skipped.Add(new UserRoleBulkSkipped { AccountId = id, Reason = "No issues" });
                found.AddRange(r.Issues.Select(i => (id, i)));
            }
            catch (Exception ex)
            {
                preview.Skipped.Add(new UserRoleBulkSkipped { AccountId = id, Reason = ex.Message });
            }
        }
        foreach (var g in found.GroupBy(f => f.Issue.Key, StringComparer.OrdinalIgnoreCase))
        {
            var i = g.First().Issue;
            preview.Groups.Add(new UserRoleBulkFixGroup
            {
                Kind = i.Kind, Target = i.Target, DisplayName = i.DisplayName, Description = i.Description, UserCount = g.Count(),
                AccountIds = g.Select(x => x.AccountId).ToList(), CanApply = i.CanFix, Warning = i.CannotFixReason,
            });
        }
        return Task.FromResult(preview);
    }

    public Task<IList<UserRoleBulkResult>> FixUserRoleIssuesBulk(int itemId, List<int> accountIds, string[] excludedKinds, bool includeLicenses = false)
    {
        var excluded = new HashSet<string>(excludedKinds ?? [], StringComparer.OrdinalIgnoreCase);
        if (!includeLicenses) excluded.Add(nameof(UserRoleSettingKind.License));
        return Bulk(accountIds, id => FixUserRoleIssues(itemId, id,
            Compliance(itemId, DemandAccount(itemId, id)).Issues.Where(i => !excluded.Contains(i.Kind.ToString())).Select(i => i.Key).ToArray()));
    }

    public UserRoleDriftReportRow[] GetUserRolesDriftReport(int itemId)
    {
        DemandOrg(itemId);
        var rows = new List<UserRoleDriftReportRow>();
        foreach (var id in GetUsersWithUserRoleIds(itemId))
        {
            var account = DemandAccount(itemId, id);
            var r = Compliance(itemId, account);
            var names = string.Join(", ", r.AssignedRoles.Select(a => a.Name));
            var row = new UserRoleDriftReportRow
            { AccountId = id, DisplayName = account.DisplayName, UserPrincipalName = account.UserPrincipalName, UserRoles = names, CheckedDate = r.CheckedDate };
            if (r.Issues.Count == 0)
                rows.Add(Copy(row, r.RoleWarnings.Count + r.Warnings.Count > 0 ? "CouldNotVerify" : "UpToDate"));
            foreach (var i in r.Issues)
            {
                var x = Copy(row, "Issues");
                x.IssueKind = i.Kind; x.IssueDescription = i.Description; x.CanFix = i.CanFix; x.CannotFixReason = i.CannotFixReason;
                x.IsConflict = i.IsConflict; x.IsPending = i.IsPending;
                rows.Add(x);
            }
        }
        return rows.ToArray();

        static UserRoleDriftReportRow Copy(UserRoleDriftReportRow r, string status) => new()
        { AccountId = r.AccountId, DisplayName = r.DisplayName, UserPrincipalName = r.UserPrincipalName, UserRoles = r.UserRoles, CheckedDate = r.CheckedDate, Status = status };
    }

    // ---- templates ----

    private IQueryable<UserRolesEntity> TemplatesOf(int userId) => _db.UserRoles.Where(t => t.OrgItemId == null && t.OwnerUserId == userId);

    private UserRolesEntity DemandTemplate(int userId, int templateId)
    {
        DemandUser(userId);
        return RolesQuery().FirstOrDefault(t => t.Id == templateId && t.OrgItemId == null && t.OwnerUserId == userId)
            ?? throw new InvalidOperationException($"Role template {templateId} of user {userId} is not found.");
    }

    private UserRoleTemplate ToTemplate(UserRolesEntity t)
    {
        var d = ToDefinition(t);
        d.AssignedUsersCount = 0;
        return new UserRoleTemplate
        {
            Role = d, OwnerUserId = t.OwnerUserId ?? 0,
            OwnerUsername = _db.Users.Where(u => u.UserID == t.OwnerUserId).Select(u => u.Username).FirstOrDefault(),
            IsEditable = t.OwnerUserId == _security.EffectiveUserId || t.OwnerUserId == _security.UserId || _security.IsAdministrator,
            OrganizationsCount = _db.UserRoles.Count(r => r.TemplateId == t.Id && r.OrgItemId != null),
        };
    }

    public UserRoleTemplate[] GetUserRoleTemplates(int userId)
    {
        DemandUser(userId);
        return RolesQuery().Where(t => t.OrgItemId == null && t.OwnerUserId == userId).OrderBy(t => t.Name).AsEnumerable().Select(ToTemplate).ToArray();
    }

    public UserRoleTemplate GetUserRoleTemplate(int userId, int templateId) => ToTemplate(DemandTemplate(userId, templateId));

    public int AddOrUpdateUserRoleTemplate(int userId, UserRoleDefinition template)
    {
        DemandUser(userId);
        if (string.IsNullOrWhiteSpace(template?.Name))
            throw new ArgumentException("A role template needs a name.");
        if (TemplatesOf(userId).Any(t => t.Id != template.Id && t.Name == template.Name.Trim()))
            throw new InvalidOperationException($"There is a role template named {template.Name} already.");
        UserRolesEntity row;
        if (template.Id > 0)
        {
            row = DemandTemplate(userId, template.Id);
            _db.RemoveRange(new IEnumerable<object>[] { row.UserRoleGroups, row.UserRoleDLists, row.UserRoleMicrosoft365Groups,
                row.UserRoleRdsCollections, row.UserRoleShareFolders, row.UserRoleSharePointPermissions, row.UserRoleLicenses,
                row.UserRoleIntuneAppsOrgs, row.UserRoleFullAccessUsers, row.UserRoleSendAsUsers, row.UserRoleSendOnBehalfUsers }
                .SelectMany(list => list));
        }
        else
            _db.UserRoles.Add(row = new UserRolesEntity { OwnerUserId = userId, TemplateAppliedHash = "" });
        Fill(row, template);
        row.TemplateAppliedHash = Hash(WithoutConditions(ToDefinition(row)));
        _db.SaveChanges();
        return row.Id;
    }

    public void RemoveUserRoleTemplate(int userId, int templateId)
    {
        var t = DemandTemplate(userId, templateId);
        foreach (var copy in _db.UserRoles.Where(r => r.TemplateId == templateId))
            copy.TemplateId = null;
        _db.UserRoles.Remove(t);
        _db.SaveChanges();
    }

    /// <summary>The organizations in the spaces of the user and of the customers under them.</summary>
    private List<(int ItemId, string Name, int PackageId)> TargetOrgs(int userId)
    {
        var users = Log.AuditLogController.UserTree(_db, userId);
        return (from i in _db.ServiceItems
                join o in _db.ExchangeOrganizations on i.ItemID equals o.ItemID
                join p in _db.Packages on i.PackageID equals p.PackageID
                where users.Contains(p.UserID)
                orderby i.ItemName
                select new { i.ItemID, i.ItemName, p.PackageID }).AsEnumerable()
            .Select(x => (x.ItemID, x.ItemName ?? "", x.PackageID)).ToList();
    }

    private List<(int ItemId, string Name, int PackageId)> Targets(int userId, int templateId, int[] serviceLevelIds, int[] orgItemIds, bool all)
    {
        var orgs = TargetOrgs(userId);
        if (all)
            return orgs;
        var ids = new HashSet<int>(orgItemIds ?? []);
        var levels = (serviceLevelIds ?? []).ToList();
        if (levels.Count > 0)
            foreach (var id in _db.ExchangeAccounts.Where(a => a.LevelID != null && levels.Contains(a.LevelID.Value)).Select(a => a.ItemID).Distinct())
                ids.Add(id);
        return orgs.Where(o => ids.Contains(o.ItemId)).ToList();
    }

    private UserRoleTemplateApplyResult Push(int userId, int templateId, int[] serviceLevelIds, int[] orgItemIds, bool all, bool overwrite, bool preview,
        Action<int, int>? progress = null)
    {
        var template = DemandTemplate(userId, templateId);
        var def = ToDefinition(template);
        var hash = Hash(WithoutConditions(ToDefinition(template)));
        var result = new UserRoleTemplateApplyResult { TemplateId = templateId, TemplateName = template.Name, IsPreview = preview, Organizations = [] };
        var targets = Targets(userId, templateId, serviceLevelIds, orgItemIds, all);
        foreach (var org in targets)
        {
            var r = new UserRoleTemplateOrgResult { OrgItemId = org.ItemId, OrganizationName = org.Name, Messages = [], Changes = [] };
            try
            {
                var copy = _db.UserRoles.FirstOrDefault(x => x.OrgItemId == org.ItemId && (x.TemplateId == templateId || x.Name == template.Name));
                var copyDef = copy == null ? null : ToDefinition(RolesQuery().First(x => x.Id == copy.Id));
                var copyHash = copyDef == null ? null : Hash(WithoutConditions(copyDef));
                r.UserRoleId = copy?.Id;
                r.HasLocalChanges = copy != null && !string.IsNullOrEmpty(copy.TemplateAppliedHash) && copyHash != copy.TemplateAppliedHash;
                if (copy != null && copyHash == hash)
                    r.Outcome = preview ? UserRoleTemplateApplyOutcome.WouldSkip : UserRoleTemplateApplyOutcome.Unchanged;
                // A preview shows a locally changed copy as an update with its local changes: the page keeps or overwrites them.
                else if (copy != null && r.HasLocalChanges && !overwrite && !preview)
                {
                    r.Outcome = preview ? UserRoleTemplateApplyOutcome.WouldSkip : UserRoleTemplateApplyOutcome.SkippedLocalChanges;
                    r.Messages.Add("The organization's copy was changed locally.");
                }
                else
                {
                    r.Changes = copyDef == null ? ["Create role"] : Compare(def, copyDef).Where(x => x.Status != UserRoleComparisonStatus.Same).Select(x => x.Label).ToList();
                    r.Outcome = copy == null
                        ? preview ? UserRoleTemplateApplyOutcome.WouldCreate : UserRoleTemplateApplyOutcome.Created
                        : preview ? UserRoleTemplateApplyOutcome.WouldUpdate : UserRoleTemplateApplyOutcome.Updated;
                    if (!preview)
                    {
                        var d = ToDefinition(template);
                        d.Id = copy?.Id ?? 0;
                        d.AllowOrgSelfService = false;
                        if (copy != null) { d.JobTitle = copyDef!.JobTitle; d.Department = copyDef.Department; d.LocationId = copyDef.LocationId; }
                        var id = AddOrUpdateUserRole(org.ItemId, d);
                        var row = _db.UserRoles.First(x => x.Id == id);
                        row.TemplateId = templateId; row.TemplateAppliedDate = DateTime.UtcNow; row.TemplateAppliedHash = hash;
                        _db.SaveChanges();
                        r.UserRoleId = id;
                    }
                }
            }
            catch (Exception ex)
            {
                r.Outcome = UserRoleTemplateApplyOutcome.Failed;
                r.Messages.Add(ex.Message);
            }
            result.Organizations.Add(r);
            progress?.Invoke(result.Organizations.Count, targets.Count);
        }
        return result;
    }

    public UserRoleTemplateApplyResult ApplyUserRoleTemplate(int userId, int templateId, int[] serviceLevelIds, int[] orgItemIds, bool allOrganizations = false, bool overwriteLocalChanges = false) =>
        Push(userId, templateId, serviceLevelIds, orgItemIds, allOrganizations, overwriteLocalChanges, false);

    public UserRoleTemplateApplyResult PreviewUserRoleTemplatePush(int userId, int templateId, int[] serviceLevelIds, int[] orgItemIds, bool allOrganizations = false) =>
        Push(userId, templateId, serviceLevelIds, orgItemIds, allOrganizations, false, true);

    /// <summary>Runs the push in this request and keeps its status for the page that polls it.</summary>
    public UserRoleTemplatePushStatus StartUserRoleTemplatePush(int userId, int templateId, int[] serviceLevelIds, int[] orgItemIds, bool allOrganizations = false, bool overwriteLocalChanges = false, bool preview = false)
    {
        var status = new UserRoleTemplatePushStatus { PushId = $"{userId}-{Guid.NewGuid():N}", State = UserRoleTemplatePushState.Running, Started = DateTime.UtcNow };
        Pushes[status.PushId] = status;
        try
        {
            status.Result = Push(userId, templateId, serviceLevelIds, orgItemIds, allOrganizations, overwriteLocalChanges, preview,
                (done, total) => { status.Done = done; status.Total = total; });
            status.State = UserRoleTemplatePushState.Completed;
        }
        catch (Exception ex)
        {
            status.State = UserRoleTemplatePushState.Failed;
            status.Error = ex.Message;
        }
        return status;
    }

    public UserRoleTemplatePushStatus GetUserRoleTemplatePushStatus(int userId, string pushId)
    {
        DemandUser(userId);
        return pushId != null && pushId.StartsWith($"{userId}-") && Pushes.TryGetValue(pushId, out var s) ? s : null!;
    }

    /// <summary>The templates that the organization's own users may take: those of the resellers above its space that allow it.</summary>
    private IQueryable<UserRolesEntity> SelfServiceTemplates(int itemId)
    {
        var item = DemandOrg(itemId);
        var owners = new List<int>();
        var userId = _db.Packages.Where(p => p.PackageID == item.PackageID).Select(p => (int?)p.UserID).FirstOrDefault();
        while (userId != null && !owners.Contains(userId.Value))
        {
            owners.Add(userId.Value);
            userId = _db.Users.Where(u => u.UserID == userId).Select(u => u.OwnerID).FirstOrDefault();
        }
        return RolesQuery().Where(t => t.OrgItemId == null && t.AllowOrgSelfService && t.OwnerUserId != null && owners.Contains(t.OwnerUserId.Value));
    }

    public UserRoleDefinition[] GetSelfServiceTemplatesForOrg(int itemId) =>
        SelfServiceTemplates(itemId).OrderBy(t => t.Name).AsEnumerable().Select(ToDefinition).ToArray();

    /// <summary>The template as a role of the organization: groups and collections the organization lacks are left out.</summary>
    public UserRoleTemplateResolveResult ResolveSelfServiceTemplateForOrg(int itemId, int templateId)
    {
        var t = SelfServiceTemplates(itemId).FirstOrDefault(x => x.Id == templateId)
            ?? throw new InvalidOperationException($"Role template {templateId} is not offered to organization {itemId}.");
        var d = ToDefinition(t);
        d.Id = 0; d.TemplateId = t.Id; d.AllowOrgSelfService = false;
        var leftOut = new List<string>();
        var groups = _db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.AccountType == (int)ExchangeAccountType.SecurityGroup)
            .Select(a => a.AccountName).ToList().ToHashSet(StringComparer.OrdinalIgnoreCase);
        leftOut.AddRange(d.SecurityGroups.Where(g => !groups.Contains(g)).Select(g => $"Security group {g}"));
        d.SecurityGroups = d.SecurityGroups.Where(groups.Contains).ToArray();
        if (d.LocationId != null && !_db.OrganizationLocations.Any(l => l.ID == d.LocationId && l.ItemID == itemId))
        {
            leftOut.Add($"Location {d.LocationId}");
            d.LocationId = null;
        }
        return new UserRoleTemplateResolveResult { Role = d, LeftOut = leftOut };
    }

    private static List<UserRoleComparisonRow> Compare(UserRoleDefinition template, UserRoleDefinition org)
    {
        var rows = new List<UserRoleComparisonRow>();
        foreach (var (field, get) in Scalars.Where(s => s.Field is not ("JobTitle" or "Department" or "LocationId")))
        {
            var a = get(template)?.ToString(); var b = get(org)?.ToString();
            rows.Add(new UserRoleComparisonRow { Field = field, Label = field, TemplateValue = a, OrganizationValue = b,
                Status = a == b ? UserRoleComparisonStatus.Same : UserRoleComparisonStatus.Different });
        }
        var ts = Settings(template); var os = Settings(org);
        foreach (var key in ts.Keys.Union(os.Keys, StringComparer.OrdinalIgnoreCase))
        {
            var inT = ts.TryGetValue(key, out var t); var inO = os.TryGetValue(key, out var o);
            var s = inT ? t : o;
            rows.Add(new UserRoleComparisonRow
            {
                Field = s.Kind.ToString(), Kind = s.Kind, Label = $"{s.Kind}: {s.Target}", TemplateValue = inT ? t.Value : null, OrganizationValue = inO ? o.Value : null,
                Status = !inO ? UserRoleComparisonStatus.OnlyInTemplate : !inT ? UserRoleComparisonStatus.OnlyInOrganization
                    : t.Value == o.Value ? UserRoleComparisonStatus.Same : UserRoleComparisonStatus.Different,
            });
        }
        return rows;
    }

    public UserRoleTemplateComparison GetUserRoleTemplateComparison(int itemId, int userRoleId)
    {
        var role = DemandRole(itemId, userRoleId);
        var template = role.TemplateId == null ? null : RolesQuery().FirstOrDefault(t => t.Id == role.TemplateId && t.OrgItemId == null)
            ?? throw new InvalidOperationException($"User role {userRoleId} comes from no template.");
        if (template == null)
            throw new InvalidOperationException($"User role {userRoleId} comes from no template.");
        var roleDef = ToDefinition(role);
        var rows = Compare(ToDefinition(template), roleDef);
        var diff = rows.Count(r => r.Status != UserRoleComparisonStatus.Same);
        return new UserRoleTemplateComparison
        {
            UserRoleId = role.Id, UserRoleName = role.Name, TemplateId = template.Id, TemplateName = template.Name, TemplateAppliedDate = role.TemplateAppliedDate,
            MatchesTemplate = diff == 0, DifferencesCount = diff, Rows = rows,
            HasLocalChanges = !string.IsNullOrEmpty(role.TemplateAppliedHash) && role.TemplateAppliedHash != Hash(WithoutConditions(roleDef)),
        };
    }

    public void DetachUserRoleFromTemplate(int itemId, int userRoleId)
    {
        var role = DemandRole(itemId, userRoleId);
        role.TemplateId = null; role.TemplateAppliedDate = null; role.TemplateAppliedHash = "";
        _db.SaveChanges();
    }

    public void AdoptUserRoleTemplate(int itemId, int userRoleId, int templateId)
    {
        var role = DemandRole(itemId, userRoleId);
        var template = _db.UserRoles.FirstOrDefault(t => t.Id == templateId && t.OrgItemId == null)
            ?? throw new InvalidOperationException($"Role template {templateId} is not found.");
        if (template.OwnerUserId == null || !_security.CanAccessUser(_db, template.OwnerUserId.Value))
            if (!SelfServiceTemplates(itemId).Any(t => t.Id == templateId))
                throw new UnauthorizedAccessException($"Role template {templateId} is not offered to organization {itemId}.");
        role.TemplateId = templateId;
        role.TemplateAppliedDate = DateTime.UtcNow;
        role.TemplateAppliedHash = Hash(WithoutConditions(ToDefinition(role)));
        _db.SaveChanges();
    }

    public UserRoleTemplateOrganization[] GetUserRoleTemplateOrganizations(int userId, int templateId)
    {
        var template = DemandTemplate(userId, templateId);
        var hash = Hash(WithoutConditions(ToDefinition(template)));
        var copies = RolesQuery().Where(r => r.TemplateId == templateId && r.OrgItemId != null).ToList();
        var result = new List<UserRoleTemplateOrganization>();
        foreach (var c in copies)
        {
            var h = Hash(WithoutConditions(ToDefinition(c)));
            var accounts = _db.UserRoleAssignments.Where(a => a.UserRoleId == c.Id).Select(a => a.AccountId).ToList();
            result.Add(new UserRoleTemplateOrganization
            {
                OrgItemId = c.OrgItemId!.Value, OrganizationName = _db.ServiceItems.Where(i => i.ItemID == c.OrgItemId).Select(i => i.ItemName).FirstOrDefault(),
                OrganizationId = c.OrgItemId.Value, UserRoleId = c.Id, UserRoleName = c.Name, TemplateAppliedDate = c.TemplateAppliedDate,
                State = h == hash ? UserRoleTemplateCopyState.Matches : string.IsNullOrEmpty(c.TemplateAppliedHash) ? UserRoleTemplateCopyState.Unknown : UserRoleTemplateCopyState.Changed,
                HasLocalChanges = !string.IsNullOrEmpty(c.TemplateAppliedHash) && c.TemplateAppliedHash != h, AssignedUsersCount = accounts.Count,
                UsersWithIssuesCount = _db.UserRoleComplianceStatus.Count(s => accounts.Contains(s.AccountId) && s.IssueCount > 0),
            });
        }
        return result.OrderBy(o => o.OrganizationName).ToArray();
    }

    public UserRoleTemplateTargetOrganization[] GetUserRoleTemplateTargetOrganizations(int userId)
    {
        DemandUser(userId);
        return TargetOrgs(userId).Select(o => new UserRoleTemplateTargetOrganization { OrgItemId = o.ItemId, Name = o.Name }).ToArray();
    }
}
