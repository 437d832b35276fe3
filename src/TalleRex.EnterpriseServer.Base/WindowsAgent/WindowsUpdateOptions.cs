namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: windows update options.
/// </summary>
public enum WindowsUpdateOptions
{
    KeepMyComputerUpToDateIsDisabledInAutomaticUpdates,
    NotifyBeforeDownload,
    AutomaticallyDownloadAndNotify,
    AutomaticallyDownloadAndInstall,
    RequiredAndUserControlled,
    AutoDownloadAndScheduleTheInstallation,
}
