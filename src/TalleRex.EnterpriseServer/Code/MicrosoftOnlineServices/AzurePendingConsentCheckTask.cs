using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// SCHEDULE_TASK_AZURE_PENDING_CONSENT_CHECK: the consents of the organization's tenant (ORGANIZATION_ITEM_ID, 0 for every
/// organization of the space joined to a tenant) read from its applications' grants: an application that only users
/// consented to (no admin consent, no application permissions) and that the panel has no request for becomes a pending
/// consent request (the pending consent approvals page decides it). The organization's pending requests go by letter to
/// its customer, each reminder counted on the request.
/// </summary>
public class AzurePendingConsentCheckTask : MicrosoftOnlineScheduledTask
{
    public const string TaskId = "SCHEDULE_TASK_AZURE_PENDING_CONSENT_CHECK";
    public static readonly string[] Parameters = ["ORGANIZATION_ITEM_ID:Integer=0"];

    private readonly IMicrosoftOnlineServicesController _online;

    public AzurePendingConsentCheckTask(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs, ITaskManager tasks, ISystemController system, IUserController users,
        IMicrosoftOnlineServicesController online)
        : base(db, security, orgs, tasks, system, users) => _online = online;

    protected override Task Run(CancellationToken cancellation) => ForEachOrganization(Number("ORGANIZATION_ITEM_ID"), cancellation, org =>
    {
        var now = DateTime.UtcNow;
        foreach (var app in _online.GetTenantConsentedAppsAudit(org.Id))
        {
            var grants = app.DelegatedGrants ?? [];
            if (grants.Length == 0 || grants.Any(g => string.Equals(g.ConsentType, "AllPrincipals", StringComparison.OrdinalIgnoreCase)) || (app.ApplicationPermissions ?? []).Length > 0
                || Db.AzureAppConsentApprovalRequest.Any(r => r.ItemId == org.Id && r.AppId == app.AppId))
                continue;
            var principals = grants.Select(g => g.PrincipalId).Where(p => p != null).ToList();
            Db.AzureAppConsentApprovalRequest.Add(new AzureAppConsentApprovalRequestEntity
            {
                ItemId = org.Id, AppId = app.AppId, DisplayName = app.DisplayName,
                ApplicationId = Db.AzureApplicationCatalog.Where(c => c.AppId == app.AppId).Select(c => (int?)c.Id).FirstOrDefault(),
                RequestingUser = string.Join(", ", Db.ExchangeAccounts.Where(a => a.ItemID == org.Id && principals.Contains(a.AzureObjectId)).Select(a => a.UserPrincipalName).ToList()
                    .DefaultIfEmpty(string.Join(", ", principals))),
                RequestedPermissions = string.Join(" ", grants.SelectMany(g => (g.Scope ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries)).Distinct()),
                Status = AzureAppConsentApprovalController.StatusPending, CreatedDateUtc = now, UpdatedDateUtc = now,
            });
            Tasks.Write($"{org.Name}: {app.DisplayName} ({app.AppId}) was consented to by users only; its consent request is pending.");
        }
        Db.SaveChanges();
        var pending = Db.AzureAppConsentApprovalRequest.Where(r => r.ItemId == org.Id && r.Status == AzureAppConsentApprovalController.StatusPending).OrderBy(r => r.CreatedDateUtc).ToList();
        if (pending.Count == 0)
            return Task.CompletedTask;
        var customer = Db.Packages.Where(p => p.PackageID == org.PackageId).Select(p => p.User.Email).FirstOrDefault() ?? "";
        Send(customer, "AzureAppConsentApprovalRequestLetter", $"{org.Name}: application consents waiting for approval", Table("Application consents waiting for approval", ["Application", "Application id", "Requested by", "Permissions", "Since"],
            pending.Select(r => new[] { r.DisplayName, r.AppId, r.RequestingUser, r.RequestedPermissions, r.CreatedDateUtc.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) })),
            new Dictionary<string, string> { ["Organization"] = org.Name, ["Count"] = pending.Count.ToString(CultureInfo.InvariantCulture) });
        foreach (var request in pending)
            (request.LastReminderSentUtc, request.ReminderCount) = (now, request.ReminderCount + 1);
        Db.SaveChanges();
        return Task.CompletedTask;
    });
}
