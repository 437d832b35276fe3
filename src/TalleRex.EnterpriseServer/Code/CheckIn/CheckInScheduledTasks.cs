using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.CheckIn;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.CheckIn;

/// <summary>
/// What the check-in and skillset kinds share: the addresses a letter goes to (those given, else the members of the
/// schedule's notification groups) and the letter itself (<see cref="ReportLetter"/>: the space owner's mail template of
/// that name, [Items] taking the list, or where the template is unset, the given subject and a plain list).
/// </summary>
public abstract class CheckInLetterTask : Scheduler.IScheduleTaskWork
{
    protected readonly EnterpriseServerContext Db;
    protected readonly SecurityContext Security;
    protected readonly ITaskManager Tasks;
    private readonly ISystemController _system;
    private readonly IUserController _users;

    protected CheckInLetterTask(EnterpriseServerContext db, SecurityContext security, ITaskManager tasks, ISystemController system, IUserController users)
        => (Db, Security, Tasks, _system, _users) = (db, security, tasks, system, users);

    public abstract Task DoWork(ScheduleInfo schedule, CancellationToken cancellation);

    protected string Recipients(ScheduleInfo schedule, string given) => ScheduleTaskLetters.Recipients(Db, schedule, given);

    /// <summary>The letter of the items (<see cref="ReportLetter"/>) to these addresses; none (an employee without one) is a warning.</summary>
    protected void Send(ScheduleInfo schedule, string to, string template, string subject, IReadOnlyCollection<string> items)
    {
        Tasks.Write($"{subject}: {string.Join("; ", items)}");
        if (string.IsNullOrWhiteSpace(to))
            ScheduleTaskLetters.Deliver(_system, Tasks, schedule, to, subject, "");
        else
            ReportLetter.Send(Db, _system, _users, Security, Tasks, schedule, to, template, subject, ReportLetter.List(items));
    }

    /// <summary>The e-mail addresses of the users that a check-in policy list names.</summary>
    protected string PolicyUsers(string listName) => CheckInData.ListEmails(Db, Security, listName);

    protected string Name(int? accountId)
        => Db.ExchangeAccounts.Where(a => a.AccountID == accountId).Select(a => a.DisplayName ?? a.UserPrincipalName).FirstOrDefault() ?? $"account {accountId}";
}

/// <summary>
/// SCHEDULE_TASK_SEND_DAILY_CHECK_IN_APPROVAL_REQUESTS and SCHEDULE_TASK_SEND_WEEKLY_OVERTIME_APPROVAL_REQUESTS: the pending
/// change requests of check-ins (or the pending overtime weeks), one line each, in one letter to the check-in policy's
/// authorizers (else the schedule's notification groups), who decide them on the check-in approvals page.
/// </summary>
public class CheckInApprovalRequestsTask : CheckInLetterTask
{
    public const string DailyTaskId = "SCHEDULE_TASK_SEND_DAILY_CHECK_IN_APPROVAL_REQUESTS";
    public const string WeeklyTaskId = "SCHEDULE_TASK_SEND_WEEKLY_OVERTIME_APPROVAL_REQUESTS";

    public CheckInApprovalRequestsTask(EnterpriseServerContext db, SecurityContext security, ITaskManager tasks, ISystemController system, IUserController users)
        : base(db, security, tasks, system, users) { }

    public override Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var weekly = schedule.TaskId == WeeklyTaskId;
        var type = (int)(weekly ? CheckInApprovalRequestType.Overtime : CheckInApprovalRequestType.ChangeRequest);
        var pending = Db.CheckInApprovalRequests.AsNoTracking().Include(r => r.TimeEntryPoint)
            .Where(r => r.Status == CheckInData.Pending && r.RequestType == type && (weekly ? r.TimeEntryPointId == null : r.TimeEntryPointId != null))
            .OrderBy(r => r.CreatedAt).ToList();
        var items = pending.Select(r => weekly
            ? $"{Name(r.AccountId)}: overtime of the week of {r.WeekRangeStart:d} ({Db.CheckInApprovalRequests.Count(c => c.WeeklyGroupId == r.Id)} entries)"
            : $"{Name(r.AccountId)}: {r.TimeEntryPoint?.Date:g} {r.TimeEntryPoint?.Comment}").ToList();
        Tasks.Write($"{items.Count} pending {(weekly ? "overtime" : "check-in change")} requests.");
        if (items.Count == 0)
            return Task.CompletedTask;
        var to = Recipients(schedule, PolicyUsers(UserSettings.CHECK_IN_POLICY_AUTHORIZERS));
        Send(schedule, to,
            weekly ? "BulkWeeklyOvertimeApprovalEmailForAuthorizer" : "BulkChangeRequestApprovalEmailForAuthorizer",
            weekly ? "Weekly overtime waiting for approval" : "Check-in changes waiting for approval", items);
        return Task.CompletedTask;
    }
}

/// <summary>
/// SCHEDULE_TASK_USERS_CHECKED_IN_OVER_8_HOURS: each employee still checked in HOURS_THRESHOLD hours (default 8) after
/// checking in gets a check-out reminder, and SUMMARY_EMAIL_LIST (else the notification groups) the list of them.
/// </summary>
public class UsersCheckedInOverHoursTask : CheckInLetterTask
{
    public const string TaskId = "SCHEDULE_TASK_USERS_CHECKED_IN_OVER_8_HOURS";

    public UsersCheckedInOverHoursTask(EnterpriseServerContext db, SecurityContext security, ITaskManager tasks, ISystemController system, IUserController users)
        : base(db, security, tasks, system, users) { }

    public override Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var hours = int.TryParse(schedule.Value("HOURS_THRESHOLD"), out var h) && h > 0 ? h : 8;
        var since = DateTimeOffset.Now.AddHours(-hours);
        var open = Db.TimeEntries.AsNoTracking().Where(e => e.Type == CheckInData.WorkEntry && e.EndDate == null).ToList()
            .Where(e => e.StartDate <= since).OrderBy(e => e.StartDate).ToList();
        var items = new List<string>();
        foreach (var entry in open)
        {
            cancellation.ThrowIfCancellationRequested();
            var account = Db.ExchangeAccounts.AsNoTracking().FirstOrDefault(a => a.AccountID == entry.AccountId);
            var name = account?.DisplayName ?? $"account {entry.AccountId}";
            var line = $"{name}: checked in {entry.StartDate:g}, {(DateTimeOffset.Now - entry.StartDate).TotalHours:0.#} hours ago";
            items.Add(line);
            Send(schedule, account?.PrimaryEmailAddress ?? string.Empty,
                "CheckOutReminderOver8Hours", $"You are still checked in after {hours} hours", [line]);
        }
        Tasks.Write($"{items.Count} employees checked in over {hours} hours.");
        if (items.Count > 0)
            Send(schedule, Recipients(schedule, schedule.Value("SUMMARY_EMAIL_LIST")),
                "NoCheckoutSummaryOverNHours", $"Employees checked in over {hours} hours", items);
        return Task.CompletedTask;
    }
}

/// <summary>
/// SCHEDULE_TASK_USERS_NOT_CHECKED_IN: the employees of the check-in report who have not checked in today by CHECK_TIME
/// (default 8:45), in one letter to EMAIL_FOR_SEND (else the notification groups).
/// </summary>
public class UsersNotCheckedInTask : CheckInLetterTask
{
    public const string TaskId = "SCHEDULE_TASK_USERS_NOT_CHECKED_IN";

    private readonly ICheckInService _checkIn;

    public UsersNotCheckedInTask(EnterpriseServerContext db, SecurityContext security, ITaskManager tasks, ISystemController system, IUserController users, ICheckInService checkIn)
        : base(db, security, tasks, system, users) => _checkIn = checkIn;

    public override async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var time = DateTime.TryParse(schedule.Value("CHECK_TIME"), out var t) ? t.TimeOfDay : new TimeSpan(8, 45, 0);
        var users = (await _checkIn.GetUsersNotCheckedIn(new DateTimeOffset(DateTime.Today + time))).ToList();
        var items = users.Select(u => $"{u.DisplayName} ({u.Email})").ToList();
        Tasks.Write($"{items.Count} employees not checked in by {time:hh\\:mm}.");
        if (items.Count > 0)
            Send(schedule, Recipients(schedule, schedule.Value("EMAIL_FOR_SEND")),
                "UsersNotCheckedInReport", $"Employees not checked in by {time:hh\\:mm}", items);
    }
}

/// <summary>
/// SCHEDULE_TASK_WEEKLY_TIMESHEET_LOCK_REMINDER: each employee whose last week is not locked gets a reminder to lock it,
/// and EMAIL_ADDRESSES (else the notification groups) the list of them.
/// </summary>
public class WeeklyTimesheetLockReminderTask : CheckInLetterTask
{
    public const string TaskId = "SCHEDULE_TASK_WEEKLY_TIMESHEET_LOCK_REMINDER";

    private readonly ICheckInService _checkIn;

    public WeeklyTimesheetLockReminderTask(EnterpriseServerContext db, SecurityContext security, ITaskManager tasks, ISystemController system, IUserController users, ICheckInService checkIn)
        : base(db, security, tasks, system, users) => _checkIn = checkIn;

    public override async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var day = CheckInData.WeekStartDay(Db, Security);
        var week = CheckInData.WeekStart(DateTime.Today, day).AddDays(-7);
        var employees = (await _checkIn.GetEmployees()).Where(e => !e.IsDeleted).ToList();
        var unlocked = await _checkIn.GetLockedWeekStatusForEmployees(employees.Select(e => e.AccountId ?? 0).ToArray(), week, day);
        var items = new List<string>();
        for (var i = 0; i < employees.Count; i++)
        {
            if (!unlocked[i])
                continue;
            var line = $"{employees[i].DisplayName}: the week of {week:d} is not locked";
            items.Add(line);
            Send(schedule, employees[i].Email ?? string.Empty,
                "TimesheetLockReminderEmployee", $"Lock your timesheet of the week of {week:d}", [line]);
        }
        Tasks.Write($"{items.Count} employees have not locked the week of {week:d}.");
        if (items.Count > 0)
            Send(schedule, Recipients(schedule, schedule.Value("EMAIL_ADDRESSES")),
                "TimesheetLockSummaryWeekly", $"Timesheets not locked for the week of {week:d}", items);
    }
}
