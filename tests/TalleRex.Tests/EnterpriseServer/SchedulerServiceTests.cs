using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Account;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Scheduling;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The scheduled tasks of a space on a new SQLite database: added, listed and run from the scheduled tasks page, the
/// run shown on the task pages; the next-run rule and the access rule.
/// </summary>
public class SchedulerServiceTests
{
    private static readonly UserInfo Admin = new() { UserId = 1, Username = "serveradmin", Role = UserRole.Administrator };

    private static (IProxyProvider Proxies, ScheduledTasksController Page) Portal(IServiceScope scope, UserInfo user, PeerPermContext type)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(user, type)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        var authorized = new AuthorizedUserProvider(accessor, proxies);
        var peerRoles = new PeerRoleService(proxies, new MemoryCache(new MemoryCacheOptions()), null!, null!, authorized);
        return (proxies, new ScheduledTasksController(proxies, authorized, peerRoles));
    }

    /// <summary>A customer of serveradmin with a space of its own; the ids.</summary>
    private static (int UserId, int PackageId) CustomerWithSpace(EsDatabase db, string name)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var user = new UsersEntity { OwnerID = 1, Username = name, RoleID = (int)UserRole.User, StatusID = 1 };
        context.Users.Add(user);
        context.SaveChanges();
        var package = new PackagesEntity { UserID = user.UserID };
        context.Packages.Add(package);
        context.SaveChanges();
        return (user.UserID, package.PackageID);
    }

    [Fact]
    public async Task A_schedule_added_on_the_page_lists_and_run_now_shows_its_task_on_the_task_pages()
    {
        using var db = new EsDatabase();
        var (customer, space) = CustomerWithSpace(db, "alpha");
        using var scope = db.Scope(1);
        var (proxies, page) = Portal(scope, Admin, PeerPermContext.Admin);

        await page.AddSchedule(new ScheduleInfoUi
        {
            TaskId = "SCHEDULE_TASK_BACKUP", PackageId = space, ScheduleName = "Nightly backup", ScheduleType = ScheduleTypeUi.Daily,
            StartTime = new DateTimeOffset(2000, 1, 1, 3, 0, 0, TimeSpan.Zero), WeekDays = ScheduleWeekDaysUi.All, // the page's default, mapped by value
            Parameters = [new ScheduleTaskParameterInfoUi { ParameterId = "BACKUP_FILE_NAME", ParameterValue = "nightly.zip" },
                new ScheduleTaskParameterInfoUi { ParameterId = "DELETE_TEMP_BACKUP", ParameterValue = "true" }]
        });

        var listed = await page.GetScheduledTasks(new ScheduledTaskTablePagedFilter { PackageId = space, PageSize = 10 },
            ScheduledTaskEnabledState.All, ScheduledTaskResultState.All);
        var row = Assert.Single(listed.Data);
        Assert.Equal((1, "Nightly backup", "alpha", true), (listed.Total, row.ScheduleName, row.Username, row.Enabled));
        Assert.Equal(3, row.NextRun!.Value.ToOffset(TimeSpan.Zero).Hour);
        Assert.Equal("nightly.zip", (await page.GetScheduleParameters("SCHEDULE_TASK_BACKUP", row.ScheduleId)).Single(p => p.ParameterId == "BACKUP_FILE_NAME").ParameterValue);
        // A new schedule's parameters have no defaults: the Backup editor read an empty one as a value (Convert.ToBoolean threw).
        Assert.All(await page.GetScheduleParameters("SCHEDULE_TASK_BACKUP", 0), p => Assert.Null(p.DefaultValue));

        Assert.Equal(ScheduleActionResultUi.Success, await page.StartSchedule(row.ScheduleId));
        // The run goes on in a scope of its own: its result reaches the list once it has finished.
        ScheduledTaskRow? after = null;
        for (var i = 0; i < 100 && after?.Status != ScheduleStatusUi.Idle; i++)
        {
            await Task.Delay(100);
            after = (await page.GetScheduledTasks(new ScheduledTaskTablePagedFilter { PackageId = space, PageSize = 10 },
                ScheduledTaskEnabledState.All, ScheduledTaskResultState.Error)).Data.SingleOrDefault();
        }
        Assert.NotNull(after?.LastRun);

        var task = Assert.Single((await proxies.Tasks.GetUserCompletedTasksAsync(customer)).Where(t => t.TaskName == "SCHEDULE_TASK_BACKUP"));
        Assert.Equal(("Nightly backup", row.ScheduleId), (task.ItemName, task.ScheduleId));
        // The backup's work ran, and failed: the space has no files service to store the archive in.
        Assert.Contains((await proxies.Tasks.GetTaskWithLogRecordsAsync(task.TaskId, DateTime.MinValue)).Log, r => r.Text.Contains("The backup of space"));
        // The list's result opens the run's audit record with its log (the record's log read as empty).
        var audit = await new TalleRex.Core.WebPortal.Server.Controllers.AuditLogController(proxies, new AuthorizedUserProvider(new HttpContextAccessor(), proxies))
            .GetAuditLogRecord(after!.LastResultId!.Value);
        Assert.Contains(audit.ExecutionLog.ExecutionLogRecords, r => r.Information.Contains("The backup of space") && r.Severity == TalleRex.Core.WebPortal.Dto.AuditLog.AuditLogSeverityUi.Error);
    }

    [Fact]
    public async Task The_list_shows_a_one_time_and_an_interval_schedules_type()
    {
        using var db = new EsDatabase();
        var (_, space) = CustomerWithSpace(db, "beta");
        using var scope = db.Scope(1);
        var (_, page) = Portal(scope, Admin, PeerPermContext.Admin);
        var start = DateTimeOffset.Now.AddDays(1);
        await page.AddSchedule(new ScheduleInfoUi { TaskId = "SCHEDULE_TASK_BACKUP", PackageId = space, ScheduleName = "Once", ScheduleType = ScheduleTypeUi.RunOnce, StartTime = start, Parameters = [] });
        await page.AddSchedule(new ScheduleInfoUi { TaskId = "SCHEDULE_TASK_BACKUP", PackageId = space, ScheduleName = "Often", ScheduleType = ScheduleTypeUi.Interval, Interval = 3600, StartTime = start, Parameters = [] });

        var listed = await page.GetScheduledTasks(new ScheduledTaskTablePagedFilter { PackageId = space, PageSize = 10 },
            ScheduledTaskEnabledState.All, ScheduledTaskResultState.All);

        // The list read no type (Unkown) for any schedule.
        Assert.Equal([ScheduleTypeUi.Once, ScheduleTypeUi.Interval], listed.Data.OrderBy(r => r.ScheduleId).Select(r => r.ScheduleTypeId));
    }

    [Fact]
    public async Task The_list_shows_a_manual_schedules_type_and_no_next_run()
    {
        using var db = new EsDatabase();
        var (_, space) = CustomerWithSpace(db, "gamma");
        using var scope = db.Scope(1);
        var (_, page) = Portal(scope, Admin, PeerPermContext.Admin);
        await page.AddSchedule(new ScheduleInfoUi { TaskId = "SCHEDULE_TASK_BACKUP", PackageId = space, ScheduleName = "By hand", ScheduleType = ScheduleTypeUi.ManualExecution, StartTime = DateTimeOffset.Now, Parameters = [] });

        var row = Assert.Single((await page.GetScheduledTasks(new ScheduledTaskTablePagedFilter { PackageId = space, PageSize = 10 },
            ScheduledTaskEnabledState.All, ScheduledTaskResultState.All)).Data);

        // The server named the type Manual, which the list read as no type (Unkown).
        Assert.Equal((ScheduleTypeUi.ManualExecution, null), (row.ScheduleTypeId, row.NextRun));
    }

    [Fact]
    public void The_next_run_of_a_daily_an_interval_and_a_one_time_schedule()
    {
        var noon = new DateTimeOffset(2000, 1, 1, 12, 0, 0, TimeSpan.FromHours(2));
        var daily = new ScheduleInfo { ScheduleTypeId = "Daily", StartTime = noon };
        Assert.Equal(new DateTimeOffset(2026, 3, 10, 12, 0, 0, TimeSpan.FromHours(2)), Scheduler.GetNextRun(daily, new DateTimeOffset(2026, 3, 10, 9, 0, 0, TimeSpan.Zero)));
        Assert.Equal(new DateTimeOffset(2026, 3, 11, 12, 0, 0, TimeSpan.FromHours(2)), Scheduler.GetNextRun(daily, new DateTimeOffset(2026, 3, 10, 10, 0, 0, TimeSpan.Zero)));

        var interval = new ScheduleInfo { ScheduleTypeId = "Interval", Interval = 1800, StartTime = noon,
            FromTime = new DateTimeOffset(2000, 1, 1, 8, 0, 0, TimeSpan.Zero), ToTime = new DateTimeOffset(2000, 1, 1, 18, 0, 0, TimeSpan.Zero) };
        Assert.Equal(new DateTime(2026, 3, 10, 12, 30, 0), Scheduler.GetNextRun(interval, new DateTimeOffset(2026, 3, 10, 12, 0, 0, TimeSpan.FromHours(2)))!.Value.DateTime);
        Assert.Equal(new DateTime(2026, 3, 11, 8, 0, 0), Scheduler.GetNextRun(interval, new DateTimeOffset(2026, 3, 10, 17, 50, 0, TimeSpan.FromHours(2)))!.Value.DateTime);

        // The add page saves a one-time run under the name RunOnce.
        var once = new ScheduleInfo { ScheduleTypeId = "RunOnce", StartTime = new DateTimeOffset(2026, 5, 1, 8, 0, 0, TimeSpan.Zero) };
        Assert.Equal(once.StartTime, Scheduler.GetNextRun(once, DateTimeOffset.Now));
        once.LastRun = DateTimeOffset.Now;
        Assert.Null(Scheduler.GetNextRun(once, DateTimeOffset.Now));
    }

    [Fact]
    public async Task A_customer_is_refused_another_customers_space_and_its_schedules()
    {
        using var db = new EsDatabase();
        var (_, alphaSpace) = CustomerWithSpace(db, "alpha");
        var (bravo, _) = CustomerWithSpace(db, "bravo");
        int scheduleId;
        using (var admin = db.Scope(1))
            scheduleId = admin.ServiceProvider.GetRequiredService<ISchedulerController>()
                .AddSchedule(new ScheduleInfo { TaskId = "SCHEDULE_TASK_BACKUP", PackageId = alphaSpace, ScheduleTypeId = "Manual", Enabled = true });
        Assert.True(scheduleId > 0);

        using var scope = db.Scope(bravo, UserRole.User);
        var scheduler = scope.ServiceProvider.GetRequiredService<ISchedulerController>();
        Assert.Equal(-55, scheduler.AddSchedule(new ScheduleInfo { TaskId = "SCHEDULE_TASK_BACKUP", PackageId = alphaSpace, ScheduleTypeId = "Daily" }));
        Assert.Equal(-55, scheduler.StartSchedule(scheduleId));
        Assert.Equal(-55, scheduler.DeleteSchedule(scheduleId));
        Assert.Throws<UnauthorizedAccessException>(() => scheduler.GetSchedule(scheduleId));
        Assert.Throws<UnauthorizedAccessException>(() => scheduler.GetSchedulesPaged(alphaSpace, false, null!, null!, null!, 0, 10, -1));
    }
}
