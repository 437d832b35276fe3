using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.SharePointOnline;

/// <summary>
/// SCHEDULE_TASK_SHARE_POINT_ONLINE_PERM_REPORT (also scheduled from an organization's SharePoint Online page): who holds
/// which permission levels on each document library of the organization's tenant (ORGANIZATION_ID, else every
/// organization of the space joined to a tenant), group members included, by letter to EMAIL (else to the schedule's
/// notification groups).
/// </summary>
public class SharePointOnlinePermReportTask : MicrosoftOnlineScheduledTask
{
    private readonly ISharePointOnlineController _spo;

    public SharePointOnlinePermReportTask(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs, ITaskManager tasks, ISystemController system, IUserController users,
        ISharePointOnlineController spo)
        : base(db, security, orgs, tasks, system, users) => _spo = spo;

    protected override async Task Run(CancellationToken cancellation)
    {
        var rows = new List<string?[]>();
        await ForEachOrganization(Number(ScheduleTaskParamters.SharePointOnlinePermReportTask.OrganizationIdParameter), cancellation, org =>
        {
            foreach (var library in _spo.GetAllDocumentsLibraries(org.Id))
                foreach (var permission in _spo.GetListUserPermissionsRecursive(org.Id, library.SiteUrl, library.Id))
                    foreach (var holder in new[] { permission }.Concat(permission.Members ?? []))
                        rows.Add([org.Name, library.SiteTitle ?? library.SiteUrl, library.Name, holder.UserPrincipalName ?? holder.SharePointLoginName,
                            holder == permission ? holder.MemberType.ToString() : $"member of {permission.UserPrincipalName ?? permission.SharePointLoginName}",
                            holder.PermissionLevelsStr ?? string.Join(", ", (holder.PermissionLevels ?? permission.PermissionLevels ?? []).Select(l => l.ToString()))]);
            return Task.CompletedTask;
        });
        Tasks.Write($"Library permissions: {rows.Count}.");
        Send(Value(ScheduleTaskParamters.SharePointOnlinePermReportTask.EmailParameter), "SharePointOnlinePermReportLetter", "SharePoint Online permissions report",
            Table("SharePoint Online document libraries' permissions", ["Organization", "Site", "Library", "Who", "As", "Permission levels"], rows));
    }
}

/// <summary>
/// SCHEDULE_TASK_SHAREPOINT_ONLINE_STORAGE_MONITOR: the SharePoint storage that the sites of the organization's tenant use
/// (ITEM_ID, 0 for every organization of the space joined to a tenant) against the tenant's storage; those at or above
/// NOTIFICATION_PERCENTAGE go by letter to EMAIL (else to the schedule's notification groups).
/// </summary>
public class SharePointOnlineStorageMonitorTask : MicrosoftOnlineScheduledTask
{
    public const string TaskId = "SCHEDULE_TASK_SHAREPOINT_ONLINE_STORAGE_MONITOR";
    public static readonly string[] Parameters =
    [
        "ITEM_ID:Integer=0", "NOTIFICATION_PERCENTAGE:Integer=90", "EMAIL", "ENABLE_CREATING_CONNECTWISE_OPPORTUNITIES:Boolean=false",
        "ENABLE_CREATING_CONNECTWISE_TICKETS:Boolean=false", "NOT_ESCALATE_AFTER_HOURS:Boolean=false", "AUTO_CLOSE_THRESHOLD:Integer=0",
    ];

    private readonly ISharePointOnlineController _spo;

    public SharePointOnlineStorageMonitorTask(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs, ITaskManager tasks, ISystemController system, IUserController users,
        ISharePointOnlineController spo)
        : base(db, security, orgs, tasks, system, users) => _spo = spo;

    protected override async Task Run(CancellationToken cancellation)
    {
        if (Flag("ENABLE_CREATING_CONNECTWISE_OPPORTUNITIES") || Flag("ENABLE_CREATING_CONNECTWISE_TICKETS"))
            Tasks.Write("ConnectWise opportunities and tickets: this Enterprise Server makes none; the alert goes by letter only.");
        var threshold = Number("NOTIFICATION_PERCENTAGE");
        var rows = new List<string?[]>();
        await ForEachOrganization(Number("ITEM_ID"), cancellation, org =>
        {
            var quota = _spo.GetTenantStorageQuota(org.Id);
            var sites = _spo.GetSharePointOnlineSitesDiskSpace(org.Id);
            if (!sites.IsSuccess)
                throw new InvalidOperationException($"the sites' storage was not read: {sites.AdditionalInfo}");
            var used = sites.Value.Sum(s => s.DiskSpace);
            var percent = quota > 0 ? used * 100 / quota : 0;
            Tasks.Write($"{org.Name}: {used.ToString("0.##", CultureInfo.InvariantCulture)} of {quota.ToString("0.##", CultureInfo.InvariantCulture)} GB used ({percent:0.#}%).");
            if (quota > 0 && percent >= threshold)
                rows.Add([org.Name, used.ToString("0.##", CultureInfo.InvariantCulture), quota.ToString("0.##", CultureInfo.InvariantCulture), percent.ToString("0.#", CultureInfo.InvariantCulture) + "%"]);
            return Task.CompletedTask;
        });
        if (rows.Count > 0)
            Send(Value("EMAIL"), "SharePointOnlineStorageReportLetter", $"SharePoint Online storage at or above {threshold}%", Table("SharePoint Online storage", ["Organization", "Used (GB)", "Tenant storage (GB)", "Used"], rows));
    }
}

/// <summary>
/// REPAIR_SHAREPOINT_ONLINE_ONE_DRIVE_SHORTCUTS: the OneDrive shortcuts that the panel gives to an organization's
/// libraries (ORGANIZATION_ID, 0 for every organization of the space joined to a tenant) made again in the drives of the
/// library's users that lack them or whose last sync failed; with FIND_ERRORS_ONLY only listed. The errors go by letter
/// to EMAIL.
/// </summary>
public class RepairOneDriveShortcutsTask : MicrosoftOnlineScheduledTask
{
    public const string TaskId = "REPAIR_SHAREPOINT_ONLINE_ONE_DRIVE_SHORTCUTS";
    public static readonly string[] Parameters = ["EMAIL", "FIND_ERRORS_ONLY:Boolean=false", "ORGANIZATION_ID:Integer=0"];

    private readonly ISharePointOnlineController _spo;

    public RepairOneDriveShortcutsTask(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs, ITaskManager tasks, ISystemController system, IUserController users,
        ISharePointOnlineController spo)
        : base(db, security, orgs, tasks, system, users) => _spo = spo;

    protected override async Task Run(CancellationToken cancellation)
    {
        var rows = new List<string?[]>();
        await ForEachOrganization(Number("ORGANIZATION_ID"), cancellation, org =>
        {
            rows.AddRange(_spo.RepairOneDriveShortcuts(org.Id, Flag("FIND_ERRORS_ONLY")).Select(r => new[] { org.Name, r.Shortcut, r.UserPrincipalName, r.Outcome }));
            return Task.CompletedTask;
        });
        Tasks.Write($"OneDrive shortcut errors: {rows.Count}.");
        Send(Value("EMAIL"), "RepairOneDriveShortcutsLetter", "OneDrive shortcuts " + (Flag("FIND_ERRORS_ONLY") ? "errors found" : "repaired"),
            Table("OneDrive shortcuts of the libraries", ["Organization", "Shortcut", "User", "Error"], rows));
    }
}
