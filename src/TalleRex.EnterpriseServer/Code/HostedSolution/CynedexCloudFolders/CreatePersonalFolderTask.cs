using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.Providers.Base.OS;

namespace TalleRex.EnterpriseServer.Code.HostedSolution.CynedexCloudFolders;

/// <summary>
/// The work of the SCHEDULE_TASK_CREATE_PERSONAL_FOLDER kind that the users list's "enable personal folder" action
/// schedules: for each of USER_IDS a personal folder named by the account's display name (and its drive map when
/// DRIVE_LETTER is given), as many as AVAILABLE_NUMBER_FOLDERS and AVAILABLE_SPACE (MB) leave room for; an account
/// that fails is a warning of the task log and the others still run. Its kind's TaskType names this class.
/// </summary>
public class CreatePersonalFolderTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_CREATE_PERSONAL_FOLDER";
    public static readonly string[] Parameters = ["FOLDER_SIZE", "FOLDER_QUOTA_TYPE", "USER_IDS", "ITEM_ID", "DRIVE_LETTER", "INITIATOR_ID", "AVAILABLE_NUMBER_FOLDERS", "AVAILABLE_SPACE"];

    private readonly ICynedexCloudFoldersController _folders;
    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;

    public CreatePersonalFolderTask(ICynedexCloudFoldersController folders, EnterpriseServerContext db, ITaskManager tasks)
    {
        _folders = folders;
        _db = db;
        _tasks = tasks;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var (itemId, size, letter, folders, space) = (schedule.Number("ITEM_ID"), schedule.Number("FOLDER_SIZE"), schedule.Value("DRIVE_LETTER"), schedule.Number("AVAILABLE_NUMBER_FOLDERS"), schedule.Number("AVAILABLE_SPACE"));
        var quotaType = bool.TryParse(schedule.Value("FOLDER_QUOTA_TYPE"), out var hard) && hard ? QuotaType.Hard : QuotaType.Soft;
        foreach (var id in schedule.Value("USER_IDS").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            cancellation.ThrowIfCancellationRequested();
            string error;
            if (folders < 1 || size > space)
                error = "no personal folders or space left in the organization's quota";
            else
            {
                var accountId = int.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0;
                var name = _db.ExchangeAccounts.Where(a => a.AccountID == accountId).Select(a => a.DisplayName).FirstOrDefault() ?? string.Empty;
                var result = _folders.CreatePersonalFolder(itemId, accountId, name, size, quotaType);
                if (result.IsSuccess)
                    (folders, space) = (folders - 1, space - size);
                if (result.IsSuccess && !string.IsNullOrEmpty(letter))
                    result = _folders.CreateMappedDrive(itemId, letter, name, result.AdditionalInfo);
                if (result.IsSuccess)
                    continue;
                error = string.Join(", ", result.ErrorCodes);
            }
            _tasks.WriteWarning(Scheduler.Source, TaskId, id, $"The personal folder of account {id} was not made: {error}", $"ITEM_ID={itemId}");
        }
        return Task.CompletedTask;
    }
}
