namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// A mailbox, drive or site protected by a Microsoft 365 Backup policy.
/// </summary>
public class M365BackupProtectionUnit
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
