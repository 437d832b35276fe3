namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// A Microsoft 365 Backup protection unit (mailbox, OneDrive or SharePoint site) and its restore points.
/// </summary>
public class Microsoft365BackupProperties
{
    public Microsoft365BackupUnitType UnitType { get; set; }
    public string ProtectionStatus { get; set; }
    public DateTime? CreatedDateTime { get; set; }
    public DateTime? LastModifiedDateTime { get; set; }
    public string DirectoryObjectId { get; set; }
    public string Email { get; set; }
    public string Error { get; set; }
    public DateTime? LastRestorePointDateTime { get; set; }
    public DateTime? OldestRestorePointDateTime { get; set; }
    public int? RestorePointCount { get; set; }
}
