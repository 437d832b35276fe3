using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using FluentFTP;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.Files;

/// <summary>
/// The work of the SCHEDULE_TASK_FTP_FILES kind (the send files via FTP panel): the file FILE_PATH of the schedule's
/// space is uploaded to FTP_SERVER (a host, host:port or ftp:// address) as FTP_USERNAME with FTP_PASSWORD, into
/// FTP_FOLDER (made when missing), replacing a file of its name there.
/// </summary>
public class SendFilesViaFtpTask : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_FTP_FILES";
    public static readonly string[] Parameters = ["FILE_PATH", "FTP_SERVER", "FTP_USERNAME", "FTP_PASSWORD", "FTP_FOLDER"];

    private readonly IFilesController _files;
    private readonly ITaskManager _tasks;

    public SendFilesViaFtpTask(IFilesController files, ITaskManager tasks)
    {
        _files = files;
        _tasks = tasks;
    }

    public async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var path = schedule.Value("FILE_PATH");
        var content = _files.GetFileBinaryContent(schedule.PackageId, path)
            ?? throw new InvalidOperationException($"The space has no file {path}.");
        var server = schedule.Value("FTP_SERVER");
        var address = new Uri(server.Contains("://", StringComparison.Ordinal) ? server : "ftp://" + server);
        var remote = $"{schedule.Value("FTP_FOLDER").Replace('\\', '/').TrimEnd('/')}/{Path.GetFileName(path.Replace('\\', '/'))}";

        using var ftp = new AsyncFtpClient(address.Host, schedule.Value("FTP_USERNAME"), schedule.Value("FTP_PASSWORD"), address.IsDefaultPort ? 21 : address.Port);
        await ftp.Connect(cancellation);
        var status = await ftp.UploadBytes(content, remote, FtpRemoteExists.Overwrite, true, null, cancellation);
        await ftp.Disconnect(cancellation);
        if (status != FtpStatus.Success)
            throw new InvalidOperationException($"{server} did not take {remote} ({status}).");
        _tasks.Write($"{path} ({content.Length} bytes) sent to {address.Host}{(address.IsDefaultPort ? "" : ":" + address.Port)}{(remote.StartsWith('/') ? "" : "/")}{remote}.");
    }
}
