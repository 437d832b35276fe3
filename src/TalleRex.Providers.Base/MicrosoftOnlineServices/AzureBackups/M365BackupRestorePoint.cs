namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// A Microsoft 365 Backup restore point of a protected unit.
/// </summary>
public class M365BackupRestorePoint
{
    public string Id { get; set; }
    public string ProtectionUnitId { get; set; }
    public string PolicyId { get; set; }
    public System.DateTime? ProtectionDateTime { get; set; }
    public System.DateTime? ExpirationDateTime { get; set; }
    public int? ArtifactHitCount { get; set; }
    public string Tags { get; set; }
}
