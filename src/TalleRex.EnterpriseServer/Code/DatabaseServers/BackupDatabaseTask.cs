using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.DatabaseServers;

/// <summary>
/// The work of the SCHEDULE_TASK_BACKUP_DATABASE kind (the back up database panel): DATABASE_NAME of the DATABASE_GROUP
/// (MySQL, MsSQL, ...) of space PACKAGE_ID (the schedule's space when 0) is backed up by its database service, zipped
/// when ZIP_BACKUP, and the backup is copied from the database server into BACKUP_FOLDER of the space's files as
/// BACKUP_NAME (the database's name when empty).
/// </summary>
public class BackupDatabaseTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_BACKUP_DATABASE";
    public static readonly string[] Parameters =
        ["DATABASE_GROUP", "DATABASE_NAME", "BACKUP_FOLDER=\\backups", "BACKUP_NAME", "ZIP_BACKUP:Boolean=true", "PACKAGE_ID:Integer=0", "USER_ID:Integer=0"];

    private readonly IDatabaseServerController _databases;
    private readonly ITaskManager _tasks;

    public BackupDatabaseTask(IDatabaseServerController databases, ITaskManager tasks)
    {
        _databases = databases;
        _tasks = tasks;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var packageId = schedule.Number("PACKAGE_ID") is > 0 and var id ? id : schedule.PackageId;
        var (group, name) = (schedule.Value("DATABASE_GROUP"), schedule.Value("DATABASE_NAME"));
        var database = _databases.GetSqlDatabases(packageId, group, false)
            .FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase))
            ?? throw new InvalidOperationException($"Space {packageId} has no {group} database named \"{name}\".");

        var target = _databases.BackupSqlDatabase(database.Id, schedule.Value("BACKUP_NAME"), schedule.Flag("ZIP_BACKUP"), false, schedule.Value("BACKUP_FOLDER"), false);
        if (string.IsNullOrEmpty(target))
            throw new InvalidOperationException($"The database service made no backup of {name}.");
        _tasks.Write($"The {group} database {name} of space {packageId} is backed up to {target}.");
        return Task.CompletedTask;
    }
}
