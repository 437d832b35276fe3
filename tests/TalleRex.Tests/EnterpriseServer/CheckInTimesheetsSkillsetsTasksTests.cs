using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.CheckIn;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The scheduled kinds of "Check-in, timesheets and skillsets", each run through the Scheduler on a schedule saved as
/// the add-schedule page saves it, on check-ins of Ann and Bob (CheckInServiceTests.Seed).
/// </summary>
public class CheckInTimesheetsSkillsetsTasksTests
{
    /// <summary>Ann and Bob with addresses, both on the check-in report; the administrator (boss@, whose space runs the kinds) the check-in authorizer.</summary>
    private static ((int Ann, int AnnAccount, int Bob, int BobAccount, int Alpha) S, int Package) Seed(EsDatabase db)
    {
        var s = CheckInServiceTests.Seed(db);
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        foreach (var a in context.ExchangeAccounts.ToList())
            a.PrimaryEmailAddress = a.UserPrincipalName;
        context.Users.Single(u => u.UserID == 1).Email = "boss@tallerex.test";
        context.UserSettings.Add(new UserSettingsEntity { UserID = 1, SettingsName = UserSettings.CHECK_IN_POLICY, PropertyName = UserSettings.CHECK_IN_POLICY_AUTHORIZERS, PropertyValue = "1" });
        foreach (var peer in new[] { s.Ann, s.Bob })
            context.UserSettings.Add(new UserSettingsEntity { UserID = peer, SettingsName = UserSettings.SHOW_ON_EMPLOYEE_CHECK_IN_REPORT, PropertyName = UserSettings.SHOW_ON_EMPLOYEE_CHECK_IN_REPORT, PropertyValue = "true" });
        var own = new PackagesEntity { UserID = 1, PackageName = "Own", StatusID = 1 };
        context.Packages.Add(own);
        context.SaveChanges();
        return (s, own.PackageID);
    }

    private static async Task AnnChecksIn(EsDatabase db, int ann, int alpha, TimeEntry? entry = null, double hoursAgo = 9)
    {
        using var scope = db.Scope(ann, UserRole.User, alpha, isPeer: true);
        var client = CheckInServiceTests.CheckIn(scope);
        if (entry != null)
            await client.AddTimeEntryAsync(entry);
        else
            await client.CheckInAsync(null, new AddCheckIn { Site = 0, StartDate = DateTimeOffset.Now.AddHours(-hoursAgo) });
    }

    [Fact]
    public async Task Daily_check_in_approval_requests_list_the_backdated_change_to_the_authorizer()
    {
        using var db = new EsDatabase();
        var (s, package) = Seed(db);
        var yesterday = new DateTimeOffset(DateTime.Today.AddDays(-1).AddHours(9));
        await AnnChecksIn(db, s.Ann, s.Alpha, new TimeEntry { StartDate = yesterday, TimeEntryPoints = [new TimeEntryPoint { Type = TimeEntryPointType.CheckIn, Date = yesterday }] });
        using var run = new ScheduledTaskRun(db);
        await run.Run(package, "SCHEDULE_TASK_SEND_DAILY_CHECK_IN_APPROVAL_REQUESTS", new Dictionary<string, string>());
        var letter = Assert.Single(run.Letters);
        Assert.Equal("boss@tallerex.test", letter.To);
        Assert.Contains("Ann", letter.Body);
    }

    [Fact]
    public async Task Weekly_overtime_approval_requests_list_the_employee_s_overtime_week()
    {
        using var db = new EsDatabase();
        var (s, package) = Seed(db);
        var today = new DateTimeOffset(DateTime.Today.AddHours(18));
        await AnnChecksIn(db, s.Ann, s.Alpha, new TimeEntry { StartDate = today, TimeEntryPoints = [new TimeEntryPoint { Type = TimeEntryPointType.CheckIn, Date = today, Comment = "overtime" }] });
        using var run = new ScheduledTaskRun(db);
        await run.Run(package, "SCHEDULE_TASK_SEND_WEEKLY_OVERTIME_APPROVAL_REQUESTS", new Dictionary<string, string>());
        var letter = Assert.Single(run.Letters);
        Assert.Contains("Ann: overtime of the week", letter.Body);
    }

    [Fact]
    public async Task Users_checked_in_over_8_hours_are_reminded_and_summed_up()
    {
        using var db = new EsDatabase();
        var (s, package) = Seed(db);
        await AnnChecksIn(db, s.Ann, s.Alpha);
        using var run = new ScheduledTaskRun(db);
        await run.Run(package, "SCHEDULE_TASK_USERS_CHECKED_IN_OVER_8_HOURS", new Dictionary<string, string> { ["SUMMARY_EMAIL_LIST"] = "lead@tallerex.test", ["HOURS_THRESHOLD"] = "8", ["WORK_MODE"] = "All" });
        Assert.Equal(["ann@contoso.test", "lead@tallerex.test"], run.Letters.Select(l => l.To).Order());
        Assert.DoesNotContain(run.Letters, l => l.Body.Contains("Bob"));
    }

    [Fact]
    public async Task Users_not_checked_in_by_the_check_time_are_reported()
    {
        using var db = new EsDatabase();
        var (s, package) = Seed(db);
        await AnnChecksIn(db, s.Ann, s.Alpha, hoursAgo: 0.1);
        using var run = new ScheduledTaskRun(db);
        await run.Run(package, "SCHEDULE_TASK_USERS_NOT_CHECKED_IN", new Dictionary<string, string> { ["EMAIL_FOR_SEND"] = "lead@tallerex.test", ["CHECK_TIME"] = DateTime.Now.AddMinutes(1).ToString("s") });
        var letter = Assert.Single(run.Letters);
        Assert.Contains("Bob (bob@contoso.test)", letter.Body);
        Assert.DoesNotContain("Ann", letter.Body);
    }

    [Fact]
    public async Task Weekly_timesheet_lock_reminder_goes_to_those_whose_last_week_is_open()
    {
        using var db = new EsDatabase();
        var (s, package) = Seed(db);
        using (var admin = db.Scope(1))
            await CheckInServiceTests.CheckIn(admin).LockWeekForEmployeesAsync([s.AnnAccount], DateTime.Today.AddDays(-7));
        using var run = new ScheduledTaskRun(db);
        await run.Run(package, "SCHEDULE_TASK_WEEKLY_TIMESHEET_LOCK_REMINDER", new Dictionary<string, string> { ["EMAIL_ADDRESSES"] = "lead@tallerex.test" });
        Assert.Equal(["bob@contoso.test", "lead@tallerex.test"], run.Letters.Select(l => l.To).Order());
        Assert.DoesNotContain(run.Letters, l => l.Body.Contains("Ann"));
    }

    [Fact]
    public async Task Skillset_self_assessment_reminder_goes_to_the_included_peer_that_never_assessed()
    {
        using var db = new EsDatabase();
        var (ann, _) = SkillsetDefinitionsServiceTests.Seed(db);
        int package;
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var cid = new UsersEntity { OwnerID = 1, Username = "cid", FirstName = "Cid", Email = "cid@tallerex.test", RoleID = (int)UserRole.Administrator, StatusID = 1, IsPeer = true };
            var space = new PackagesEntity { UserID = 1, PackageName = "Own", StatusID = 1 };
            context.AddRange(cid, space);
            context.UserSettings.Add(new UserSettingsEntity { UserID = 1, SettingsName = UserSettings.SKILLSET_UPDATE_POLICY, PropertyName = UserSettings.SKILLSET_UPDATE_REASSESSMENT_WINDOW_DAYS, PropertyValue = "30" });
            context.UserSettings.Add(new UserSettingsEntity { UserID = ann, SettingsName = UserSettings.INCLUDE_IN_SKILLSET_SELF_ASSESSMENT, PropertyName = UserSettings.INCLUDE_IN_SKILLSET_SELF_ASSESSMENT, PropertyValue = "true" });
            context.SaveChanges();
            package = space.PackageID;
        }
        using var run = new ScheduledTaskRun(db);
        await run.Run(package, "SCHEDULE_TASK_SKILLSET_SELF_ASSESSMENT_REMINDER", new Dictionary<string, string> { ["EMAIL_FOR_SEND"] = "lead@tallerex.test" });
        Assert.Equal(["ann@tallerex.test", "lead@tallerex.test"], run.Letters.Select(l => l.To).Order());
        Assert.Contains(run.Letters, l => l.To == "lead@tallerex.test" && l.Body.Contains("Ann Lee (ann@tallerex.test): never assessed"));
    }
}
