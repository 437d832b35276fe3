namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

/// <summary>
/// A restore point of a protection unit; ArtifactHitCount is the number of items a granular browse found in it.
/// </summary>
public class M365BackupRestorePointUi
{
    public string Id { get; set; }
    public string ProtectionUnitId { get; set; }
    public System.DateTime? ProtectionDateTime { get; set; }
    public System.DateTime? ExpirationDateTime { get; set; }
    public int? ArtifactHitCount { get; set; }
}
