namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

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
