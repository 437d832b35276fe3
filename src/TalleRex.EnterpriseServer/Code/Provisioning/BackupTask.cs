using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.Provisioning
{
    /// <summary>
    /// The work of the SCHEDULE_TASK_BACKUP kind: a full backup of the schedule's space with the parameters that the
    /// portal's Backup task editor saves, run inside the schedule's task so that its log shows there. Its kind's
    /// TaskType names this class. Its outcome goes to the schedule's notification groups, where it has any, in the
    /// space owner's SettingsBackupReportEmailTemplate mail template ([BackupName], [Result]).
    /// </summary>
    public class BackupTask : Scheduler.IScheduleTaskWork
    {
        public const string TaskId = "SCHEDULE_TASK_BACKUP";
        public const string BackupFileName = "BACKUP_FILE_NAME";
        public const string StorePackageId = "STORE_PACKAGE_ID";
        public const string StorePackageFolder = "STORE_PACKAGE_FOLDER";
        public const string StoreServerFolder = "STORE_SERVER_FOLDER";
        public const string DeleteTempBackup = "DELETE_TEMP_BACKUP";

        private readonly IFullBackupController _backup;
        private readonly EnterpriseServerContext _db;
        private readonly ISystemController _system;
        private readonly IUserController _users;
        private readonly SecurityContext _security;
        private readonly ITaskManager _tasks;

        public BackupTask(IFullBackupController backup, EnterpriseServerContext db, ISystemController system, IUserController users, SecurityContext security, ITaskManager tasks)
        {
            (_backup, _db, _system, _users, _security, _tasks) = (backup, db, system, users, security, tasks);
        }

        public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
        {
            cancellation.ThrowIfCancellationRequested();
            string? Value(string id) => schedule.Parameters?.FirstOrDefault(p => p.ParameterId == id)?.ParameterValue;

            // The editor stores in the schedule's own space; a schedule that names only a server folder stores there alone.
            var storeServerFolder = Value(StoreServerFolder) ?? string.Empty;
            var storePackageId = int.TryParse(Value(StorePackageId), NumberStyles.Integer, CultureInfo.InvariantCulture, out var id) && id > 0
                ? id : string.IsNullOrWhiteSpace(storeServerFolder) ? schedule.PackageId : 0;
            var deleteTemp = bool.TryParse(Value(DeleteTempBackup), out var delete) && delete;
            // The editor's default name carries the day it was made; each run's archive is kept apart by its time.
            var name = Value(BackupFileName);
            name = string.IsNullOrWhiteSpace(name) ? $"SpaceBackup_{schedule.PackageId}" : name.Trim();
            name = $"{Path.GetFileNameWithoutExtension(name)}_{DateTime.Now:yyyyMMddHHmmss}{Path.GetExtension(name)}";

            var result = _backup.Backup(false, string.Empty, 0, schedule.PackageId, 0, 0, name, storePackageId,
                Value(StorePackageFolder) ?? string.Empty, storeServerFolder, deleteTemp);
            var outcome = result < 0 ? $"The backup of space {schedule.PackageId} failed: {BusinessErrorCodes.Localize(result)}" : $"The backup {name} of space {schedule.PackageId} was made.";
            if (schedule.NotificationGroupIds?.Length > 0)
                ReportLetter.Send(_db, _system, _users, _security, _tasks, schedule, null, "SettingsBackupReportEmailTemplate", result < 0 ? "Backup failed" : "Backup made",
                    $"<p>{WebUtility.HtmlEncode(outcome)}</p>",
                    new Dictionary<string, string> { ["BackupName"] = WebUtility.HtmlEncode(name), ["Result"] = WebUtility.HtmlEncode(outcome) });
            if (result < 0)
                throw new InvalidOperationException(outcome);
            return Task.CompletedTask;
        }
    }
}
