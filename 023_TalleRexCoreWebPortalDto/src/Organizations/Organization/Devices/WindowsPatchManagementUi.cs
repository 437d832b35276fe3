namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// Patch management rules; the defaults below apply whenever a new instance is created or a field
/// is left out during deserialization.
/// </summary>
public class WindowsPatchManagementUi
{
    /// <summary>
    /// Null means no SLA is set, which differs from a value of zero.
    /// </summary>
    public int? SLAForNumberOfDays { get; set; }
    public bool SendNotificationWhenUpdatesMissSla { get; set; } = true;
    /// <summary>
    /// Defaults to 48 hours between notifications when updates miss the SLA.
    /// </summary>
    public int SlaNotificationIntervalHours { get; set; } = 48;
    public bool AutoHideNotApplicableUpdates { get; set; }
}
