using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Scheduling;

namespace TalleRex.EnterpriseServer.Code.Provisioning
{
    /// <summary>
    /// The work of the SCHEDULE_TASK_BACKUP kind: a full backup of the schedule's space with the parameters that the
    /// portal's Backup task editor saves, run inside the schedule's task so that its log shows there. Its kind's
    /// TaskType names this class.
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

        public BackupTask(IFullBackupController backup)
        {
            _backup = backup;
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
            if (result < 0)
                throw new InvalidOperationException($"The backup of space {schedule.PackageId} failed: {BusinessErrorCodes.Localize(result)}");
            return Task.CompletedTask;
        }
    }
}
