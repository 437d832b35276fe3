using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.CheckIn;
using TalleRex.EnterpriseServer.Base.CheckIn;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Check-in of an employee (peer "ann" linked to org user Ann of customer alpha's organization), through the portal
/// server's es* client, on a new SQLite database.
/// </summary>
public class CheckInServiceTests
{
    internal static esCheckIn CheckIn(IServiceScope scope)
        => new ProxyProvider(new HttpContextAccessor { HttpContext = Request() }, scope.ServiceProvider).CheckIn;

    /// <summary>Customer alpha with organization Contoso, its peer ann linked to org users Ann and, for bob, Bob.</summary>
    internal static (int Ann, int AnnAccount, int Bob, int BobAccount, int Alpha) Seed(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", CompanyName = "Alpha Ltd", RoleID = (int)UserRole.User, StatusID = 1 };
        context.Users.Add(alpha);
        context.SaveChanges();
        var ann = new UsersEntity { OwnerID = alpha.UserID, Username = "ann", RoleID = (int)UserRole.User, StatusID = 1, IsPeer = true };
        var bob = new UsersEntity { OwnerID = alpha.UserID, Username = "bob", RoleID = (int)UserRole.User, StatusID = 1, IsPeer = true };
        var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1 };
        context.AddRange(ann, bob, space);
        context.SaveChanges();
        var org = new ServiceItemsEntity { PackageID = space.PackageID, ItemName = "Contoso", CreatedDate = DateTime.UtcNow };
        context.ServiceItems.Add(org);
        context.SaveChanges();
        context.ExchangeOrganizations.Add(new ExchangeOrganizationsEntity { ItemID = org.ItemID, OrganizationID = "contoso" });
        var annAccount = new ExchangeAccountsEntity { ItemID = org.ItemID, AccountName = "ann", DisplayName = "Ann", UserPrincipalName = "ann@contoso.test", CreatedDate = DateTime.UtcNow, PeerId = ann.UserID };
        var bobAccount = new ExchangeAccountsEntity { ItemID = org.ItemID, AccountName = "bob", DisplayName = "Bob", UserPrincipalName = "bob@contoso.test", CreatedDate = DateTime.UtcNow, PeerId = bob.UserID };
        context.ExchangeAccounts.AddRange(annAccount, bobAccount);
        context.SaveChanges();
        return (ann.UserID, annAccount.AccountID, bob.UserID, bobAccount.AccountID, alpha.UserID);
    }

    [Fact]
    public async Task An_employee_checks_in_on_a_customer_goes_to_lunch_and_checks_out()
    {
        using var db = new EsDatabase();
        var s = Seed(db);
        using var scope = db.Scope(s.Ann, UserRole.User, s.Alpha, isPeer: true);
        var client = CheckIn(scope);
        Assert.True(await client.CanCheckInAsync());

        var start = DateTimeOffset.Now.AddHours(-3);
        var entry = await client.CheckInAsync(null, new AddCheckIn
        {
            Customers = [s.Alpha], Tickets = [4711], Site = (int)Site.Remote, StartDate = start,
            LunchStartDate = start.AddHours(1), LunchEndDate = start.AddHours(1.5)
        });
        Assert.Equal(s.AnnAccount, entry.AccountId);
        Assert.Equal([TimeEntryPointType.CheckIn, TimeEntryPointType.Lunch, TimeEntryPointType.CheckIn], entry.TimeEntryPoints.Select(p => p.Type));
        Assert.Equal("Alpha Ltd", entry.TimeEntryPoints[0].Customers.Single().CompanyName);
        Assert.Equal("4711", entry.TimeEntryPoints[2].Tickets.Single().Id);

        var done = await client.CheckOutAsync(null);
        Assert.NotNull(done.EndDate);
        var day = await client.GetTimeEntriesAsync(null, start.AddHours(-1), DateTimeOffset.Now.AddMinutes(1));
        var hours = TalleRex.EnterpriseServer.Base.Common.Extensions.TimeEntryExtensions.GetHoursWithoutLunch(day.TimeEntries.Single());
        Assert.InRange(hours.TotalHours, 2.4, 2.6);
        Assert.Empty(await client.GetMissedCheckoutDatesAsync());
    }

    /// <summary>The portal server's check-in controller on the es* client of the scope (no lunch reserve or day lunch).</summary>
    private static CheckInController Page(IServiceScope scope)
        => new(new ProxyProvider(new HttpContextAccessor { HttpContext = Request() }, scope.ServiceProvider), null!, null!, null!,
            Make<ILunchController>((name, _) => name == nameof(ILunchController.GetLunchByDate) ? Task.FromResult<TimeEntryPointUi?>(null) : Task.FromResult<LunchReserveUi?>(null)), null!);

    [Fact]
    public async Task After_a_check_in_and_out_the_week_shows_the_day_s_hours_by_its_points()
    {
        using var db = new EsDatabase();
        var s = Seed(db);
        using var scope = db.Scope(s.Ann, UserRole.User, s.Alpha, isPeer: true);
        var wednesday = DateTime.Today.AddDays(-7 - ((int)DateTime.Today.DayOfWeek + 6) % 7 + 2);
        await CheckIn(scope).CheckInAsync(null, new AddCheckIn { Customers = [s.Alpha], Site = (int)Site.Remote, StartDate = wednesday.AddHours(9) });
        await CheckIn(scope).CheckOutAsync(null, wednesday.AddHours(13));

        var week = await Page(scope).GetWeekModel(wednesday);
        Assert.Equal(TimeSpan.FromHours(4), week.Wednesday.Total);
        Assert.Equal([TimeEntryPointTypeUi.CheckIn, TimeEntryPointTypeUi.CheckOut], week.Wednesday.Items.Select(i => i.Type));
    }

    [Fact]
    public async Task After_the_check_out_no_check_in_is_current()
    {
        using var db = new EsDatabase();
        var s = Seed(db);
        using var scope = db.Scope(s.Ann, UserRole.User, s.Alpha, isPeer: true);
        await CheckIn(scope).CheckInAsync(null, new AddCheckIn { Customers = [s.Alpha], Site = (int)Site.Remote, StartDate = DateTimeOffset.Now.AddMinutes(-1) });
        Assert.NotNull(await Page(scope).GetTimeEntryHoursModel(null, null));

        await CheckIn(scope).CheckOutAsync(null);
        Assert.Null(await Page(scope).GetTimeEntryHoursModel(null, null));
    }

    [Fact]
    public async Task A_locked_week_refuses_the_employee_s_changes_and_another_employee_s_time_is_refused()
    {
        using var db = new EsDatabase();
        var s = Seed(db);
        var lastWeek = DateTime.Today.AddDays(-7);
        using (var admin = db.Scope(1))
        {
            var client = CheckIn(admin);
            await client.LockWeekForEmployeesAsync([s.AnnAccount], lastWeek);
            var locked = await client.GetLockedWeekStatusForEmployeesAsync([s.AnnAccount, s.BobAccount], lastWeek, DayOfWeek.Monday);
            Assert.Equal([false, true], locked);
        }

        using var scope = db.Scope(s.Ann, UserRole.User, s.Alpha, isPeer: true);
        var ann = CheckIn(scope);
        Assert.False(await ann.CheckIfWeekIsUnlockedAsync(lastWeek));
        await Assert.ThrowsAnyAsync<Exception>(() => ann.CheckInAsync(null, new AddCheckIn { Site = 0, StartDate = new DateTimeOffset(lastWeek.AddHours(9)) }));
        await Assert.ThrowsAnyAsync<Exception>(() => ann.GetTimeEntriesAsync(s.BobAccount, DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now));
    }

    [Fact]
    public async Task A_backdated_point_waits_for_approval_and_a_declined_one_is_marked()
    {
        using var db = new EsDatabase();
        var s = Seed(db);
        int pointId;
        using (var scope = db.Scope(s.Ann, UserRole.User, s.Alpha, isPeer: true))
        {
            var ann = CheckIn(scope);
            var yesterday = new DateTimeOffset(DateTime.Today.AddDays(-1).AddHours(9));
            var id = await ann.AddTimeEntryAsync(new TimeEntry { StartDate = yesterday, TimeEntryPoints = [new TimeEntryPoint { Type = TimeEntryPointType.CheckIn, Date = yesterday }] });
            var point = (await ann.GetTimeEntryByIdAsync(id)).TimeEntryPoints.Single();
            Assert.True(point.HasPendingApprovalRequest);
            pointId = point.ApprovalRequestId!.Value;
        }
        using (var admin = db.Scope(1))
        {
            var client = CheckIn(admin);
            Assert.Single((await client.GetApprovalHistoryItemsAsync(new ApprovalRequestFilters { Status = "Pending" })).Data);
            await client.DeclineTimeEntryPointAsync([pointId]);
            var detail = await client.GetApprovalRequestDetailAsync(pointId);
            Assert.Equal("Declined", detail.Status);
        }
    }
}
