namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

/// <summary>
/// One item (mailbox, drive or site) of a protection policy: who it is, its protection status, where it came from (ProtectionSources) and its last error.
/// </summary>
public class M365BackupProtectionUnitUi
{
    public string Id { get; set; }
    public string ResourceId { get; set; }
    public string PolicyId { get; set; }
    public string Workload { get; set; }
    public string DisplayName { get; set; }
    public string Label { get; set; }
    public string Address { get; set; }
    public string Status { get; set; }
    public bool IsProtected { get; set; }
    public bool IsRestorable { get; set; }
    public string ProtectionSources { get; set; }
    public System.DateTime? CreatedDateTime { get; set; }
    public string ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
}
