/*
 * User experience settings for one collection. Most settings pair a restriction with the user role
 * it applies to. Audio playback and recording use a device role instead, and the time-out, drive
 * and threshold values are text that starts empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection
{
    public class EditCollectionUserExperienceUi 
    {
        public int CollectionId { get; set; }

        /// <summary>
        /// Text, not a number, and empty by default.
        /// </summary>
        public string ScreenSaverTimeOut { get; set; } = string.Empty;

        public RdsUserRoleUi ScreenSaverTimeOutFor { get; set; }

        public RdsUserRoleUi RemoveRunCommandFor { get; set; }

        public RdsUserRoleUi RemovePowershellCommandFor { get; set; }

        public RdsUserRoleUi RestrictDrivesMyComputerFor { get; set; }

        public string RestrictDrivesMyComputer { get; set; } = string.Empty;

        public RdsUserRoleUi RemoveShutdownAndRestartFor { get; set; }

        public RdsUserRoleUi DisableTaskManagerFor { get; set; }

        public RdsUserRoleUi DisableChangeDesktopFor { get; set; }

        public RdsUserRoleUi DisableScreenSaverFor { get; set; }

        public RdsUserRoleUi ViewSessionWithoutPermissionFor { get; set; }

        public RdsUserRoleUi ControlSessionWithoutPermissionFor { get; set; }

        public RdsUserRoleUi DisableCmdFor { get; set; }
        public RdsUserRoleUi RedirectOnlyDefaultPrinterFor { get; set; }

        /// <summary>
        /// Held as text like the other values, starting empty.
        /// </summary>
        public string DriveSpaceThreshold { get; set; } = string.Empty;

        /// <summary>
        /// These two use a device role, not a user role.
        /// </summary>
        public RdsDeviceRoleUi AllowAudioVideoPlaybackFor { get; set; }

        public RdsDeviceRoleUi AllowAudioRecordingFor { get; set; }
    }
}
