namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components;

/// <summary>
/// Possible auto run modes for removable storage media.
/// </summary>
public enum AutoRunStatus
{
    /// <summary>
    /// Enable AutoRun for removable storage media.
    /// </summary>
    Enabled,
    /// <summary>
    /// Disable AutoRun for all drives.
    /// </summary>
    Disabled
}
