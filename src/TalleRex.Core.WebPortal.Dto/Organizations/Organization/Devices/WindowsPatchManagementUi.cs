/*
 * Holds patch management settings. A few fields are typed and have defaults, and most options are
 * raw strings whose format is up to the code that reads and writes them.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public class WindowsPatchManagementUi
{
    /// <summary>
    /// Nullable, so a missing SLA day count can be told apart from zero days.
    /// </summary>
    public int? SLAForNumberOfDays { get; set; }
    /// <summary>
    /// Notifications for missed SLAs start switched on, and the notification interval starts at 48
    /// hours.
    /// </summary>
    public bool SendNotificationWhenUpdatesMissSla { get; set; } = true;
    public int SlaNotificationIntervalHours { get; set; } = 48;
    public bool AutoHideNotApplicableUpdates { get; set; }
    /// <summary>
    /// From here down, each option is a string, including ones whose names suggest numbers, such as
    /// intervals, durations and bandwidth. This class does no parsing.
    /// </summary>
    public string WindowsUpdateMASSettings { get; set; }
    public string DefaultOrganization_InstallClionSoftwareUpdatesAutomatically { get; set; }
    public string PatchJournal { get; set; }
    public string PatchSourceSynchronizationIntervalInHours { get; set; }
    public string PerformPreinstallationUpdateOfPatchAgent { get; set; }
    public string UpdateWindowsPatchAgentType { get; set; }
    public string OnLastMASUpdateDeploymentMode { get; set; }
    public string OnlyInstallSupportedTokens { get; set; }
    public string OnlyInstallDifferencialUpdatesWhenPossible { get; set; }
    public string DeliveryOptimizationMaximumDownloadBandwidth { get; set; }
    public string DeliveryOptimizationDownloadMode { get; set; }
    public string NomadModeDiscovery { get; set; }
    public string InBusinessHourMaintenanceWindow { get; set; }
    public string BusinessHourMaintenanceWindowDuration { get; set; }
    public string BusinessHourMaintenanceWindowMaintenanceAutoTrigger { get; set; }
    public string SendNotificationWhenUpdatesAreInstalledAndRequireRestart { get; set; }
    public string InstallScriptRequestPowerShellRunAs { get; set; }
    public string InstallOptionalUpdates { get; set; }
    public string SkipImmediateInstallationOfNewPatchesWhenDeviceIsOnBatteryIfBatteryBelow { get; set; }
}
