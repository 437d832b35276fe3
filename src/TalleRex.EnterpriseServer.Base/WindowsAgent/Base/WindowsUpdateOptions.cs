namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// Windows agent: windows update options, numbered as Windows' AUOptions and the page's <c>WindowsUpdateOptionsUi</c>
/// (the page's choice is cast to it by number, and the agent is handed the number).
/// </summary>
public enum WindowsUpdateOptions
{
    KeepMyComputerUpToDateIsDisabledInAutomaticUpdates = 1,
    NotifyBeforeDownload = 2,
    AutomaticallyDownloadAndNotify = 3,
    AutomaticallyDownloadAndInstall = 4,
    RequiredAndUserControlled = 5,
    /// <summary>AUOptions 4: download, then install at the scheduled day and time.</summary>
    AutoDownloadAndScheduleTheInstallation = AutomaticallyDownloadAndInstall,
}
