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
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// SCHEDULE_TASK_GUEST_USERS_REPORT: the guest users of the organization (ORGANIZATION_ID, else every organization of the
/// space joined to a tenant) with their creation, expiry and last sign-in, by letter to EMAIL (else to the schedule's
/// notification groups).
/// </summary>
public class GuestUsersReportTask : MicrosoftOnlineScheduledTask
{
    private readonly IGuestUsersController _guests;

    public GuestUsersReportTask(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs, ITaskManager tasks, ISystemController system, IUserController users,
        IGuestUsersController guests)
        : base(db, security, orgs, tasks, system, users) => _guests = guests;

    protected override async Task Run(CancellationToken cancellation)
    {
        var rows = new List<string?[]>();
        await ForEachOrganization(Number(ScheduleTaskParamters.GuestUsersReportTask.OrganizationIdParameter), cancellation, org =>
        {
            rows.AddRange(_guests.GetGuestUsers(org.Id).OrderBy(g => g.DisplayName).Select(g => new[]
            {
                org.Name, g.DisplayName, g.EmailAddress ?? g.UserPrincipalName, Date(g.WhenCreated), Date(g.ExpirationTime),
                g.LastSignInDateTime?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) ?? "never", g.AccountEnabled == false ? "disabled" : "enabled",
            }));
            return Task.CompletedTask;
        });
        Tasks.Write($"Guest users: {rows.Count}.");
        Send(Value(ScheduleTaskParamters.GuestUsersReportTask.EmailParameter), "GuestUsersReportSuccessNotificationLetter", "Guest users report",
            Table("Guest users", ["Organization", "Name", "E-mail", "Created", "Expires", "Last sign-in", "State"], rows),
            new Dictionary<string, string> { ["Count"] = rows.Count.ToString(CultureInfo.InvariantCulture) });
    }

    private static string Date(DateTime? date) => date?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) ?? "";
}
