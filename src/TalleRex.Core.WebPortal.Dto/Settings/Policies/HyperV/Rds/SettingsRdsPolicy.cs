using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV.Rds;

/// <summary>
/// The settings rds policy
/// </summary>
public class SettingsRdsPolicy : PolicyUiBase
{
    #region Start -  Control Panel

    #region Start - Lock Screen Timeout

    /// <summary>
    /// Gets or sets the timeouts
    /// </summary>
    /// <value>
    /// The timeouts.
    /// </value>
    public ScreenSaverTimeOuts? LockScreenTimeout { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [lock screen timeout administrators].
    /// </summary>
    /// <value>
    /// <c>true</c> if [lock screen timeout administrators]; otherwise, <c>false</c>.
    /// </value>
    public bool LockScreenTimeoutAdministrators { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [lock screen timeout users].
    /// </summary>
    /// <value>
    /// <c>true</c> if [lock screen timeout users]; otherwise, <c>false</c>.
    /// </value>
    public bool LockScreenTimeoutUsers { get; set; }

    #endregion

    #region Start - Remove Run Command

    /// <summary>
    /// Gets or sets a value indicating whether [remove run command administrators].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [remove run command administrators]; otherwise, <c>false</c>.
    /// </value>
    public bool RemoveRunCommandAdministrators { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [remove run command users].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [remove run command users]; otherwise, <c>false</c>.
    /// </value>
    public bool RemoveRunCommandUsers { get; set; }

    #endregion

    #region Start - Remove Powershell

    /// <summary>
    /// Gets or sets a value indicating whether [remove powershell administrators].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [remove powershell administrators]; otherwise, <c>false</c>.
    /// </value>
    public bool RemovePowershellAdministrators { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [remove powershell users].
    /// </summary>
    /// <value>
    /// <c>true</c> if [remove powershell users]; otherwise, <c>false</c>.
    /// </value>
    public bool RemovePowershellUsers { get; set; }

    #endregion

    #region Start - C Drive

    /// <summary>
    /// Gets or sets the drive visibility.
    /// </summary>
    /// <value>
    /// The drive visibility.
    /// </value>
    public RestrictDrivesMyComputer? HideCDrive { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [hide drive visibility administrators].
    /// </summary>
    /// <value>
    /// <c>true</c> if [hide drive visibility administrators]; otherwise, <c>false</c>.
    /// </value>
    public bool HideCDriveAdministrators { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [hide drive visibility users].
    /// </summary>
    /// <value>
    /// <c>true</c> if [hide drive visibility users]; otherwise, <c>false</c>.
    /// </value>
    public bool HideCDriveUsers { get; set; }

    #endregion

    #region Start - Remove Shutdown

    /// <summary>
    /// Gets or sets a value indicating whether [remove shutdown administrators].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [remove shutdown administrators]; otherwise, <c>false</c>.
    /// </value>
    public bool RemoveShutdownAdministrators { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [remove shutdown users].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [remove shutdown users]; otherwise, <c>false</c>.
    /// </value>
    public bool RemoveShutdownUsers { get; set; }

    #endregion

    #region Start - Task Manager

    /// <summary>
    /// Gets or sets a value indicating whether [disable task manager administrators].
    /// </summary>
    /// <value>
    /// <c>true</c> if [disable task manager administrators]; otherwise, <c>false</c>.
    /// </value>
    public bool DisableTaskManagerAdministrators { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [disable task manager users].
    /// </summary>
    /// <value>
    /// <c>true</c> if [disable task manager users]; otherwise, <c>false</c>.
    /// </value>
    public bool DisableTaskManagerUsers { get; set; }

    #endregion

    #region Start - Change Desktop

    /// <summary>
    /// Gets or sets a value indicating whether [change desktop administrators].
    /// </summary>
    /// <value>
    /// <c>true</c> if [change desktop administrators]; otherwise, <c>false</c>.
    /// </value>
    public bool ChangeDesktopAdministrators { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [change desktop users].
    /// </summary>
    /// <value>
    /// <c>true</c> if [change desktop users]; otherwise, <c>false</c>.
    /// </value>
    public bool ChangeDesktopUsers { get; set; }

    #endregion

    #region Start - Screen Saver

    /// <summary>
    /// Gets or sets a value indicating whether [disable screen saver administrators].
    /// </summary>
    /// <value>
    /// <c>true</c> if [disable screen saver administrators]; otherwise, <c>false</c>.
    /// </value>
    public bool DisableScreenSaverAdministrators { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [disable screen saver users].
    /// </summary>
    /// <value>
    /// <c>true</c> if [disable screen saver users]; otherwise, <c>false</c>.
    /// </value>
    public bool DisableScreenSaverUsers { get; set; }

    #endregion

    #region Start - View Session

    /// <summary>
    /// Gets or sets a value indicating whether [view session administrators].
    /// </summary>
    /// <value>
    /// <c>true</c> if [view session administrators]; otherwise, <c>false</c>.
    /// </value>
    public bool ViewSessionAdministrators { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [view session users].
    /// </summary>
    /// <value>
    /// <c>true</c> if [view session users]; otherwise, <c>false</c>.
    /// </value>
    public bool ViewSessionUsers { get; set; }

    #endregion

    #region Start - Control Session

    /// <summary>
    /// Gets or sets a value indicating whether [control session administrators].
    /// </summary>
    /// <value>
    /// <c>true</c> if [control session administrators]; otherwise, <c>false</c>.
    /// </value>
    public bool ControlSessionAdministrators { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [control session users].
    /// </summary>
    /// <value>
    /// <c>true</c> if [control session users]; otherwise, <c>false</c>.
    /// </value>
    public bool ControlSessionUsers { get; set; }

    #endregion

    #region Start - Command Prompt

    /// <summary>
    /// Gets or sets a value indicating whether [disable cmd administrators].
    /// </summary>
    /// <value>
    /// <c>true</c> if [disable cmd administrators]; otherwise, <c>false</c>.
    /// </value>
    public bool DisableCmdAdministrators { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [disable cmd users].
    /// </summary>
    /// <value>
    /// <c>true</c> if [disable cmd users]; otherwise, <c>false</c>.
    /// </value>
    public bool DisableCmdUsers { get; set; }

    #endregion

    #region Start - Printer Redirection

    /// <summary>
    /// Gets or sets a value indicating whether [redirect default printer administrators].
    /// </summary>
    /// <value>
    /// <c>true</c> if [redirect default printer administrators]; otherwise, <c>false</c>.
    /// </value>
    public bool RedirectDefaultPrinterAdministrators { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [redirect default printer users].
    /// </summary>
    /// <value>
    /// <c>true</c> if [redirect default printer users]; otherwise, <c>false</c>.
    /// </value>
    public bool RedirectDefaultPrinterUsers { get; set; }

    #endregion

    #endregion

    #region Start - Drive Space Threshold

    /// <summary>
    /// Gets or sets the drive space threshold.
    /// </summary>
    /// <value>
    /// The drive space threshold.
    /// </value>
    public DriveSpaceThreshold? DriveSpaceThreshold { get; set; }

    #endregion
    public string UserType { get; set; }
}
