using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.OS;

namespace TalleRex.EnterpriseServer.Code.HostedSolution.CynedexCloudFolders;

/// <summary>
/// The work of the SCHEDULE_TASK_CREATE_PERSONAL_FOLDER kind that the users list's "enable personal folder" action
/// schedules: for each of USER_IDS a personal folder named by the account's display name (and its drive map when
/// DRIVE_LETTER is given), as many as AVAILABLE_NUMBER_FOLDERS and AVAILABLE_SPACE (MB) leave room for; an account
/// that fails is a warning of the task log and the others still run; the accounts and their outcome go to the user who
/// ran the action (INITIATOR_ID) in the CreatePersonalFolder letter. Its kind's TaskType names this class.
/// </summary>
public class CreatePersonalFolderTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_CREATE_PERSONAL_FOLDER";
    public static readonly string[] Parameters = ["FOLDER_SIZE", "FOLDER_QUOTA_TYPE", "USER_IDS", "ITEM_ID", "DRIVE_LETTER", "INITIATOR_ID", "AVAILABLE_NUMBER_FOLDERS", "AVAILABLE_SPACE"];

    private readonly ICynedexCloudFoldersController _folders;
    private readonly EnterpriseServerContext _db;
    private readonly ITaskManager _tasks;
    private readonly ISystemController _system;
    private readonly IUserController _users;
    private readonly SecurityContext _security;

    public CreatePersonalFolderTask(ICynedexCloudFoldersController folders, EnterpriseServerContext db, ITaskManager tasks, ISystemController system, IUserController users, SecurityContext security)
    {
        _folders = folders;
        _db = db;
        _tasks = tasks;
        _system = system;
        _users = users;
        _security = security;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var (itemId, size, letter, folders, space) = (schedule.Number("ITEM_ID"), schedule.Number("FOLDER_SIZE"), schedule.Value("DRIVE_LETTER"), schedule.Number("AVAILABLE_NUMBER_FOLDERS"), schedule.Number("AVAILABLE_SPACE"));
        var quotaType = bool.TryParse(schedule.Value("FOLDER_QUOTA_TYPE"), out var hard) && hard ? QuotaType.Hard : QuotaType.Soft;
        var rows = new List<string[]>();
        foreach (var id in schedule.Value("USER_IDS").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            cancellation.ThrowIfCancellationRequested();
            string error;
            var accountId = int.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0;
            var name = _db.ExchangeAccounts.Where(a => a.AccountID == accountId).Select(a => a.DisplayName).FirstOrDefault() ?? string.Empty;
            if (folders < 1 || size > space)
                error = "no personal folders or space left in the organization's quota";
            else
            {
                var result = _folders.CreatePersonalFolder(itemId, accountId, name, size, quotaType);
                if (result.IsSuccess)
                    (folders, space) = (folders - 1, space - size);
                if (result.IsSuccess && !string.IsNullOrEmpty(letter))
                    result = _folders.CreateMappedDrive(itemId, letter, name, result.AdditionalInfo);
                if (result.IsSuccess)
                {
                    rows.Add([name, "made"]);
                    continue;
                }
                error = string.Join(", ", result.ErrorCodes);
            }
            rows.Add([name.Length > 0 ? name : id, "not made: " + error]);
            _tasks.WriteWarning(Scheduler.Source, TaskId, id, $"The personal folder of account {id} was not made: {error}", $"ITEM_ID={itemId}");
        }
        var initiator = schedule.Number("INITIATOR_ID");
        ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, _db.Users.Where(u => u.UserID == initiator).Select(u => u.Email).FirstOrDefault(), "CreatePersonalFolder",
            "Personal folders", ReportLetter.Table(["Account", "Personal folder"], rows), new Dictionary<string, string> { ["Count"] = rows.Count(r => r[1] == "made").ToString(CultureInfo.InvariantCulture) });
        return Task.CompletedTask;
    }
}
