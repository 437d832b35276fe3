namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// Windows agent: the Windows patch management policy of a device, with the approvals of excluded and prioritized updates.
/// </summary>
public class WindowsPatchManagement
{
    public string PrioritizeUpdatesReason { get; set; }
    public DateTime? PrioritizeUpdatesApprovedDate { get; set; }
    public string PrioritizeUpdatesApprovedBy { get; set; }
    public string PrioritizeUpdatesApprovalState { get; set; }
    public string ExcludedReason { get; set; }
    public DateTime? ExcludedApprovedDate { get; set; }
    public string ExcludedApprovedBy { get; set; }
    public string ExcludedApprovalState { get; set; }
    public DateTime? DateIgnored { get; set; }
    public DateTime? UpdateDefinitionDate { get; set; }
    public DateTime LastUpdate { get; set; }
    public int Id { get; set; }
    public int DeviceId { get; set; }
    public string Windows_Update_MAS_Settings { get; set; }
    public int? SLAForNumberOfDays { get; set; }
    public bool SendNotificationWhenUpdatesMissSla { get; set; }
    public int SlaNotificationIntervalHours { get; set; }
    public bool AutoHideNotApplicableUpdates { get; set; }

    /// <summary>The default hours between SLA-miss notifications, and the range the profile page offers (1 to 720).</summary>
    public const int DefaultSlaNotificationIntervalHours = 48;
    public const int MaxSlaNotificationIntervalHours = 720;

    /// <summary>The interval kept in range: unset (0 or less) is the default, more than a month is a month.</summary>
    public static int NormalizeSlaNotificationIntervalHours(int hours) =>
        hours < 1 ? DefaultSlaNotificationIntervalHours : Math.Min(hours, MaxSlaNotificationIntervalHours);
}
