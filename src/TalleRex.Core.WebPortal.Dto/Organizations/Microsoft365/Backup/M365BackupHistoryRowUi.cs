namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

/// <summary>
/// One object of a day of the Microsoft 365 Backup report: what it is, the result, its protection status and restore points, and the error if any.
/// </summary>
public class M365BackupHistoryRowUi
{
    public int Id { get; set; }
    public string TypeStr { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public string ResultStr { get; set; }
    public string CategoryStr { get; set; }
    public string ProtectionStatus { get; set; }
    public int? RestorePointCount { get; set; }
    public System.DateTime? LastRestorePointDateTime { get; set; }
    public System.DateTime? OldestRestorePointDateTime { get; set; }
    public string Error { get; set; }
}
