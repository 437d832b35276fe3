using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Scheduling;

namespace TalleRex.EnterpriseServer.Code.Files;

/// <summary>
/// The work of the SCHEDULE_TASK_ZIP_FILES kind (the zip files panel; the file manager shows its schedule running):
/// the files and folders of FOLDER in the schedule's space zipped into ZIP_FILE, or, with IS_UNZIP, ZIP_FILE unzipped
/// into FOLDER, through the file manager's service within the run.
/// </summary>
public class ZipFilesTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_ZIP_FILES";
    public static readonly string[] Parameters = ["FOLDER", "ZIP_FILE", "IS_UNZIP:Boolean=false"];

    private readonly FilesController _files;

    public ZipFilesTask(FilesController files)
    {
        _files = files;
    }

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var (folder, zip) = (schedule.Value("FOLDER").Trim('\\', '/'), schedule.Value("ZIP_FILE"));
        if (schedule.Flag("IS_UNZIP"))
        {
            _files.Unzip(schedule.PackageId, [zip], folder);
            return Task.CompletedTask;
        }
        var entries = _files.GetFiles(schedule.PackageId, folder, true)
            .Select(f => folder.Length == 0 ? f.Name : $"{folder}\\{f.Name}")
            .Where(f => !string.Equals(f.Trim('\\'), zip.Trim('\\', '/').Replace('/', '\\'), StringComparison.OrdinalIgnoreCase)).ToArray();
        if (entries.Length == 0)
            throw new InvalidOperationException($"The folder \\{folder} has nothing to zip.");
        _files.Zip(schedule.PackageId, entries, zip);
        return Task.CompletedTask;
    }
}
