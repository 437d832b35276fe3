/*
 * Backs the editor for the FTP file-transfer schedule task. SetParameters loads five string values
 * by key into fields, and GetParameters writes them back under the same keys. This follows the
 * same load-then-rebuild pattern as the email task, with one extra value.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class SendFilesViaFtp : ScheduleTaskBase
{
    public override string TaskId { get; } = "SCHEDULE_TASK_FTP_FILES";

    private const string FilePath = "FILE_PATH";
    private const string FtpServer = "FTP_SERVER";
    private const string FtpUsername = "FTP_USERNAME";
    private const string FtpPassword = "FTP_PASSWORD";
    private const string FtpFolder = "FTP_FOLDER";

    private string _filePath;
    private string _ftpServer;
    private string _ftpUsername;
    private string _ftpPassword;
    private string _ftpFolder;

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        // Runs before the lookups below, which pass only a key and so depend on what the base
        // received here.
        base.SetParameters(parameters);
        _filePath = SetStringParameter(FilePath);
        _ftpServer = SetStringParameter(FtpServer);
        _ftpUsername = SetStringParameter(FtpUsername);
        _ftpPassword = SetStringParameter(FtpPassword);
        _ftpFolder = SetStringParameter(FtpFolder);
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var mailFrom = GetParameter(_filePath, FilePath);
        var mailTo = GetParameter(_ftpServer, FtpServer);
        var mailSubject = GetParameter(_ftpUsername, FtpUsername);
        var mailBody = GetParameter(_ftpPassword, FtpPassword);
        var ftpFolder = GetParameter(_ftpFolder, FtpFolder);

        // The local names come from the email task and do not describe their values; the returned
        // order is file path, server, username, password, folder.
        return [mailFrom, mailTo, mailSubject, mailBody, ftpFolder];
    }
}
