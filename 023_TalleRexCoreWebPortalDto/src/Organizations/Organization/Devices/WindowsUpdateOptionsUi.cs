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
    RequiredAndUserControlled = 5
}
