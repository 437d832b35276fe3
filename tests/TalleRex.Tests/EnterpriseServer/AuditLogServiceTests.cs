using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;
using PortalAuditLog = TalleRex.Core.WebPortal.Server.Controllers.AuditLogController;
using PortalFilter = TalleRex.Core.WebPortal.Dto.AuditLog.AuditLogTablePagedFilter;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The audit log and the tasks on a new SQLite database: records written through ITaskManager, read as the audit
/// log page and the running tasks page read them.
/// </summary>
public class AuditLogServiceTests
{
    private static PortalAuditLog AuditLogPage(IServiceScope scope)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request() };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        return new PortalAuditLog(proxies, new AuthorizedUserProvider(accessor, proxies));
    }

    private static esTasks Tasks(IServiceScope scope) => new(
        scope.ServiceProvider.GetRequiredService<ITaskManager>(), scope.ServiceProvider.GetRequiredService<ITaskController>(),
        scope.ServiceProvider.GetService<ISchedulerController>()!, scope.ServiceProvider.GetRequiredService<SecurityContext>());

    /// <summary>Two customers of serveradmin; their ids.</summary>
    private static (int A, int B) Customers(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var a = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var b = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        context.Users.AddRange(a, b);
        context.SaveChanges();
        return (a.UserID, b.UserID);
    }

    private static void WriteAsCustomer(EsDatabase db, int userId)
    {
        using var scope = db.Scope(userId, UserRole.User);
        var manager = scope.ServiceProvider.GetRequiredService<ITaskManager>();
        manager.WriteInfo("Users", "UpdateUser", "alpha.contact", "Email=a@example.test; Name=Al");
        using (manager.StartTask("Users", "DeleteUser", "alpha.old"))
            manager.WriteError(new InvalidOperationException("in use"), "Could not delete");
    }

    [Fact]
    public async Task A_record_written_through_the_task_manager_lists_on_the_audit_log_page_by_its_filter()
    {
        using var db = new EsDatabase();
        var (a, _) = Customers(db);
        WriteAsCustomer(db, a);

        using var scope = db.Scope(1);
        var page = AuditLogPage(scope);
        var infos = await page.GetAuditLogRecordsPaged(new PortalFilter { UserId = 1, SourceName = "Users", IsInformation = true, PageSize = 10 });
        var row = Assert.Single(infos.Data);
        Assert.Equal(("UpdateUser", "alpha.contact", "alpha", a), (row.TaskName, row.ItemName, row.UserName, row.UserId));

        var errors = await page.GetAuditLogRecordsPaged(new PortalFilter { UserId = 1, TaskName = "DeleteUser", IsError = true, PageSize = 10 });
        Assert.Equal("alpha.old", Assert.Single(errors.Data).ItemName);
        var detail = await page.GetAuditLogRecord(errors.Data[0].Id);
        Assert.Equal("DeleteUser", detail.TaskName);
        Assert.Contains("UpdateUser", (await page.GetAuditLogTasksWithSource("Users")).Select(t => t.TaskName));
        Assert.Empty((await page.GetAuditLogRecordsPaged(new PortalFilter { UserId = 1, ItemName = "nothing-like-it", PageSize = 10 })).Data);
    }

    [Fact]
    public async Task A_customer_reads_its_own_records_and_not_another_customers()
    {
        using var db = new EsDatabase();
        var (a, b) = Customers(db);
        WriteAsCustomer(db, a);

        using (var scope = db.Scope(a, UserRole.User))
            Assert.Equal(2, (await AuditLogPage(scope).GetAuditLogRecordsPaged(new PortalFilter { UserId = a, PageSize = 10 })).Total);

        using (var scope = db.Scope(b, UserRole.User))
        {
            var page = AuditLogPage(scope);
            Assert.Equal(0, (await page.GetAuditLogRecordsPaged(new PortalFilter { UserId = b, PageSize = 10 })).Total);
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => page.GetAuditLogRecordsPaged(new PortalFilter { UserId = a, PageSize = 10 }));
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => page.GetAuditLogRecordsPaged(new PortalFilter { UserId = 1, PageSize = 10 }));
        }
    }

    [Fact]
    public async Task A_task_is_listed_running_while_open_and_completed_with_its_log_after()
    {
        using var db = new EsDatabase();
        var (a, b) = Customers(db);

        using var runner = db.Scope(a, UserRole.User);
        var manager = runner.ServiceProvider.GetRequiredService<ITaskManager>();
        var task = manager.StartTask("Users", "ImportUsers", "users.csv");
        manager.Write("Imported 3 users");

        string taskId;
        using (var scope = db.Scope(a, UserRole.User))
        {
            var running = Assert.Single(await Tasks(scope).GetUserTasksAsync(a));
            (taskId, var completed) = (running.TaskId, running.Completed);
            Assert.False(completed);
            var view = await Tasks(scope).GetTaskWithLogRecordsNextBySeverityListAsync(taskId, 0, [0], 10);
            Assert.Equal("Imported 3 users", Assert.Single(view.Log).Text);
        }
        using (var scope = db.Scope(b, UserRole.User))
            Assert.Empty(await Tasks(scope).GetUserTasksAsync(b));

        task.Dispose();

        using (var scope = db.Scope(a, UserRole.User))
        {
            Assert.Empty(await Tasks(scope).GetUserTasksAsync(a));
            var done = Assert.Single(await Tasks(scope).GetUserCompletedTasksAsync(a));
            Assert.Equal((taskId, true, "ImportUsers"), (done.TaskId, done.Completed, done.TaskName));
            Assert.Equal("Imported 3 users", Assert.Single((await Tasks(scope).GetTaskWithLogRecordsAsync(taskId, DateTime.MinValue)).Log).Text);
        }
        using (var scope = db.Scope(b, UserRole.User))
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => Tasks(scope).GetUserCompletedTasksAsync(a));
    }
}
