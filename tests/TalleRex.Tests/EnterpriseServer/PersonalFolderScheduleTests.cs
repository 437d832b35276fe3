using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.HostedSolution.CynedexCloudFolders;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Servers;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The users list's "enable personal folder" schedule as the portal server adds it, run by the scheduler as the
/// scheduler page's "run now" does, on the cloud folders service and file server of <see cref="CloudFoldersServiceTests"/>.
/// </summary>
public class PersonalFolderScheduleTests
{
    [Fact]
    public async Task The_schedule_makes_the_selected_users_personal_folders_as_many_as_are_left()
    {
        using var db = new EsDatabase();
        var org = CloudFoldersServiceTests.Seed(db);
        using var letters = new ScheduledTaskRun(db);
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<TalleRex.EnterpriseServer.Code.Data.Entity.EnterpriseServerContext>();
            context.Users.Single(u => u.UserID == org.CustomerId).Email = "alpha@acme.test";
            context.SaveChanges();
        }
        using var client = new HttpClient(new CloudFoldersServiceTests.FileServer());
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        var scheduler = scope.ServiceProvider.GetRequiredService<ISchedulerController>();
        var folders = scope.ServiceProvider.GetRequiredService<ICynedexCloudFoldersController>();

        async Task<string[]> Run(int availableFolders)
        {
            var values = new Dictionary<string, string>
            {
                ["FOLDER_SIZE"] = "1", ["FOLDER_QUOTA_TYPE"] = "True", ["USER_IDS"] = $"{org.Ann},{org.Ben}", ["ITEM_ID"] = $"{org.ItemId}",
                ["DRIVE_LETTER"] = "", ["INITIATOR_ID"] = $"{org.CustomerId}", ["AVAILABLE_NUMBER_FOLDERS"] = $"{availableFolders}", ["AVAILABLE_SPACE"] = "2",
            };
            var id = scheduler.AddScheduleWithNoRestrictions(new ScheduleInfo
            {
                PackageId = org.PackageId, TaskId = CreatePersonalFolderTask.TaskId, ScheduleName = "Create personal folder", ScheduleTypeId = "OneTime",
                StartTime = DateTime.Now.AddMinutes(1), MaxExecutionTime = int.MaxValue, PriorityId = "Normal", Enabled = true,
                Parameters = values.Select(v => new ScheduleTaskParameterInfo { TaskId = CreatePersonalFolderTask.TaskId, ParameterId = v.Key, ParameterValue = v.Value }).ToArray(),
            });
            Assert.Equal(0, scheduler.StartSchedule(id));
            for (var i = 0; i < 300 && scheduler.GetSchedule(id).LastRun == null; i++)
                await Task.Delay(100);
            return folders.GetPersonalFoldersPaged(org.ItemId, "", "", 0, 10, false).PageItems.Select(f => f.Name).Order().ToArray();
        }

        // One folder left: only the first user's is made; the user who ran the action is told which.
        Assert.Equal(["ANN"], await Run(1));
        var letter = Assert.Single(letters.Letters);
        Assert.Equal("alpha@acme.test", letter.To);
        Assert.Contains("not made", letter.Body);
        // Then both: ann's exists (a warning of the run), ben's is made.
        Assert.Equal(["ANN", "BEN"], await Run(2));
    }
}
