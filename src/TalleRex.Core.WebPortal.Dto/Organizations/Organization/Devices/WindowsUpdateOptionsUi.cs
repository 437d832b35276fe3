namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
/// <summary>
/// Numbering starts at 1; a default-initialized 0 matches no member.
/// </summary>
public enum WindowsUpdateOptionsUi
{
    KeepMyComputerUpToDateIsDisabledInAutomaticUpdates = 1,
    NotifyBeforeDownload = 2,
    AutomaticallyDownloadAndNotify = 3,
    AutomaticallyDownloadAndInstall = 4,
    RequiredAndUserControlled = 5,
    /// <summary>The devices service's name of the scheduled install (Windows' AUOptions 4: download, then install and restart at the scheduled time).</summary>
    AutoInstallAndRebootAtScheduledTime = AutomaticallyDownloadAndInstall
}
