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
}
