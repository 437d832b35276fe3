using System.IO.Compression;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Backup;
using TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Backup;
using GroupsPage = TalleRex.Core.WebPortal.Server.Controllers.Settings.SchedulingGroupsController;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.SchedulingGroups;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Provisioning;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.SchedulingGroups;
using TalleRex.EnterpriseServer.Code.Tasks;
using static TalleRex.Tests.WebPortalServer.ServerFakes;
using DtoGroupType = TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups.SchedulingGroupSettingsType;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Full backup and restore of a space's records, the scheduled backup run by the scheduler, the import tool's and the
/// backup's access rules, and the scheduling groups of a user's dispatching, on a new SQLite database.
/// </summary>
public class ProvisioningServiceTests : IDisposable
{
    private static readonly UserInfo Admin = new() { UserId = 1, Username = "serveradmin", Role = UserRole.Administrator };
    private readonly string _folder = Path.Combine(Path.GetTempPath(), $"tallerex-backups-{Guid.NewGuid():N}");

    public void Dispose()
    {
        if (Directory.Exists(_folder))
            Directory.Delete(_folder, true);
    }

    private static HttpContextAccessor Accessor(UserInfo user, PeerPermContext type) => new() { HttpContext = Request(Claims(user, type)) };

    /// <summary>A space of <paramref name="ownerId"/> holding a DNS zone item with a property; the space's and the item's ids.</summary>
    private static (int Space, int Item) SpaceWithZone(EsDatabase db, int ownerId, string zone)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var type = context.ServiceItemTypes.FirstOrDefault(t => t.DisplayName == "DNSZone")
            ?? new ServiceItemTypesEntity { DisplayName = "DNSZone", TypeName = "TalleRex.Providers.Base.DNS.DnsZone, TalleRex.Providers.Base", TypeOrder = 1, Backupable = true, Importable = true };
        var space = new PackagesEntity { UserID = ownerId, PackageName = zone, StatusID = 1 };
        if (type.ItemTypeID == 0)
            context.ServiceItemTypes.Add(type);
        context.Packages.Add(space);
        context.SaveChanges();
        var item = new ServiceItemsEntity { PackageID = space.PackageID, ItemTypeID = type.ItemTypeID, ItemName = zone, CreatedDate = DateTime.UtcNow };
        item.ServiceItemProperties.Add(new ServiceItemPropertiesEntity { PropertyName = "Ttl", PropertyValue = "3600", Item = item });
        context.ServiceItems.Add(item);
        context.SaveChanges();
        return (space.PackageID, item.ItemID);
    }

    private static int Customer(EsDatabase db, string name)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var user = new UsersEntity { OwnerID = 1, Username = name, RoleID = (int)UserRole.User, StatusID = 1 };
        context.Users.Add(user);
        context.SaveChanges();
        return user.UserID;
    }

    private static async Task<T> Eventually<T>(Func<T> read, Func<T, bool> done)
    {
        var value = read();
        for (var i = 0; i < 300 && !done(value); i++)
        {
            await Task.Delay(100);
            value = read();
        }
        return value;
    }

    [Fact]
    public async Task A_space_backed_up_from_its_page_to_a_server_folder_restores_a_deleted_item_with_its_properties()
    {
        using var db = new EsDatabase();
        var (space, item) = SpaceWithZone(db, 1, "example.com");
        using var scope = db.Scope(1);
        var accessor = Accessor(Admin, PeerPermContext.Admin);
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        var page = new BackupController(proxies, new AuthorizedUserProvider(accessor, proxies));

        var summary = await page.GetBackupContentSummary(0, space, 0, 0);
        Assert.Equal(("DNSZone", "example.com"), (Assert.Single(summary.Items).Name, Assert.Single(summary.Items[0].Values)));

        await page.Backup(0, space, 0, 0, new BackupEntryUi
        {
            BackupFileName = "alpha", DeleteBackup = true, BackupLocationsModel = new BackupLocationsEntryUi { ServerBackupPath = _folder },
        });
        var archive = Path.Combine(_folder, "alpha.zip");
        Assert.True((await Eventually(() => File.Exists(archive), done => done)));
        var tasks = scope.ServiceProvider.GetRequiredService<ITaskManager>();
        await Eventually(() => tasks.GetUserCompletedTasks(1).Any(t => t.Source == "BACKUP"), done => done);

        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        context.ServiceItems.Remove(context.ServiceItems.Include(i => i.ServiceItemProperties).Single(i => i.ItemID == item));
        context.SaveChanges();

        await page.Restore(0, space, 0, 0, new BackupLocationsEntryUi { ServerBackupPath = archive });
        var restored = await Eventually(() => context.ServiceItems.AsNoTracking().Include(i => i.ServiceItemProperties).SingleOrDefault(i => i.PackageID == space),
            found => found != null);
        Assert.Equal(("example.com", "3600"), (restored!.ItemName, restored.ServiceItemProperties.Single(p => p.PropertyName == "Ttl").PropertyValue));
    }

    [Fact]
    public async Task A_scheduled_backup_runs_when_due_and_shows_in_the_task_list()
    {
        using var db = new EsDatabase();
        var (space, _) = SpaceWithZone(db, 1, "example.org");
        int scheduleId;
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            scheduleId = admin.ServiceProvider.GetRequiredService<ISchedulerController>().AddSchedule(new ScheduleInfo
            {
                TaskId = BackupTask.TaskId, PackageId = space, ScheduleName = "Nightly", ScheduleTypeId = "Daily", Enabled = true,
                StartTime = DateTimeOffset.Now.AddMinutes(-1),
                Parameters =
                [
                    new ScheduleTaskParameterInfo { ParameterId = BackupTask.BackupFileName, ParameterValue = "nightly.zip" },
                    new ScheduleTaskParameterInfo { ParameterId = BackupTask.StoreServerFolder, ParameterValue = _folder },
                    new ScheduleTaskParameterInfo { ParameterId = BackupTask.DeleteTempBackup, ParameterValue = "true" },
                ],
            });
            Assert.True(scheduleId > 0);
            // Its time has come.
            context.Schedule.Single(s => s.ScheduleID == scheduleId).NextRun = DateTimeOffset.Now.AddSeconds(-5);
            context.SaveChanges();
        }

        using var scope = db.Scope(1);
        Assert.Equal(1, scope.ServiceProvider.GetRequiredService<Scheduler>().RunDueSchedules(DateTimeOffset.Now, TimeSpan.FromSeconds(30)));

        var tasks = scope.ServiceProvider.GetRequiredService<ITaskManager>();
        var task = (await Eventually(() => tasks.GetUserCompletedTasks(1).Where(t => t.ScheduleId == scheduleId).ToList(), done => done.Count > 0)).Single();
        Assert.DoesNotContain(tasks.GetTaskWithLogRecords(task.TaskId, DateTime.MinValue).Log, r => r.Severity >= 2);
        var file = Assert.Single(Directory.GetFiles(_folder, "nightly_*.zip"));
        using (var zip = ZipFile.OpenRead(file))
            Assert.NotNull(zip.GetEntry("backup.json"));
        // The run is recorded on the schedule once its task has closed.
        var scheduler = scope.ServiceProvider.GetRequiredService<ISchedulerController>();
        var schedule = await Eventually(() => scheduler.GetSchedule(scheduleId), s => s.LastRun != null);
        Assert.NotNull(schedule.LastRun);
        Assert.True(schedule.NextRun > DateTimeOffset.Now);
    }

    [Fact]
    public void A_customer_backs_up_only_its_own_spaces_into_them_and_may_not_import()
    {
        using var db = new EsDatabase();
        var alpha = Customer(db, "alpha");
        var bravo = Customer(db, "bravo");
        var (alphaSpace, _) = SpaceWithZone(db, alpha, "alpha.com");
        var (bravoSpace, _) = SpaceWithZone(db, bravo, "bravo.com");

        using var scope = db.Scope(alpha, UserRole.User);
        var backup = scope.ServiceProvider.GetRequiredService<IFullBackupController>();
        Assert.Equal(-55, backup.Backup(false, "", 0, bravoSpace, 0, 0, "x", bravoSpace, "", "", true));
        Assert.Equal(-55, backup.Backup(false, "", 0, alphaSpace, 0, 0, "x", 0, "", _folder, true));
        Assert.Equal(-55, backup.Backup(false, "", 0, 0, 0, 1, "x", alphaSpace, "", "", true));
        Assert.Equal(FullBackupController.ErrorNoDestination, backup.Backup(false, "", 0, alphaSpace, 0, 0, "x", 0, "", "", true));
        Assert.Equal(-55, backup.Restore(false, "", 0, alphaSpace, 0, 0, 0, "", Path.Combine(_folder, "x.zip")));
        Assert.Throws<UnauthorizedAccessException>(() => backup.GetBackupContentSummary(0, bravoSpace, 0, 0));
        Assert.Equal("alpha.com", backup.GetBackupContentSummary(alpha, 0, 0, 0).Settings["DNSZone"]);

        var import = scope.ServiceProvider.GetRequiredService<IFullImportController>();
        Assert.Throws<UnauthorizedAccessException>(() => import.GetImportableItemTypes(alphaSpace));
        Assert.Equal(-55, import.ImportItems(false, "", alphaSpace, ["1|alpha.org"]));
    }

    [Fact]
    public async Task A_scheduling_group_made_on_its_page_is_read_back_changed_and_deleted()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var accessor = Accessor(Admin, PeerPermContext.Admin);
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        var page = new GroupsPage(proxies, new AuthorizedUserProvider(accessor, proxies));

        var id = await page.AddSchedulingGroup(1, new SchedulingGroupSettingsModelExt
        {
            Name = "Lunch desk", Type = DtoGroupType.Lunch, ConnectWiseBoardsIds = [4, 7],
        });
        Assert.Equal("Lunch desk", Assert.Single(await page.GetLunchGroups(1)).Name);

        var group = await page.GetSchedulingGroup(1, id);
        Assert.Equal([4, 7], group.ConnectWiseBoardsIds);
        group.Name = "Lunches";
        await page.UpdateSchedulingGroup(1, group);
        Assert.Equal("Lunches", Assert.Single(await page.GetSchedulingGroups(1)).Name);

        await page.DeleteSchedulingGroup(1, id);
        Assert.Empty(await page.GetSchedulingGroups(1));
    }

    [Fact]
    public async Task A_group_needs_a_unique_name_and_own_subgroups_and_deleting_a_subgroup_clears_its_uses()
    {
        using var db = new EsDatabase();
        var alpha = Customer(db, "alpha");
        var bravo = Customer(db, "bravo");
        using var scope = db.Scope(alpha, UserRole.User);
        var groups = scope.ServiceProvider.GetRequiredService<ISchedulingGroupsController>();

        await Assert.ThrowsAsync<ArgumentException>(() => groups.AddSchedulingGroup(alpha, new SchedulingGroupExt { Name = " " }));
        var sub = await groups.AddSchedulingGroup(alpha, new SchedulingGroupExt { Name = "After hours", IsSubgroup = true });
        await Assert.ThrowsAsync<ArgumentException>(() => groups.AddSchedulingGroup(alpha, new SchedulingGroupExt { Name = "After hours" }));
        await Assert.ThrowsAsync<ArgumentException>(() => groups.AddSchedulingGroup(alpha, new SchedulingGroupExt { Name = "Main", DefaultSubgroupId = sub.Id + 100 }));
        var main = await groups.AddSchedulingGroup(alpha, new SchedulingGroupExt { Name = "Main", DefaultSubgroupId = sub.Id, SubgroupForAfterHours = sub.Id });
        Assert.Equal(sub.Id, Assert.Single(groups.GetSubgroups(alpha)).Id);

        await groups.DeleteSchedulingGroup(alpha, sub.Id);
        var after = await groups.GetSchedulingGroup(alpha, main.Id);
        Assert.Equal((null, null), (after.DefaultSubgroupId, after.SubgroupForAfterHours));
        Assert.Throws<UnauthorizedAccessException>(() => groups.GetSchedulingGroups(bravo));
    }
}
