namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// One item restored in a Microsoft 365 Backup restore session.
/// </summary>
public class M365BackupRestoreArtifact
{
    public string Id { get; set; }
    public string Status { get; set; }
    public string DestinationType { get; set; }
    public string RestorePointId { get; set; }
    public System.DateTime? RestorePointDateTime { get; set; }
    public System.DateTime? StartDateTime { get; set; }
    public System.DateTime? CompletionDateTime { get; set; }
    public string RestoredSiteWebUrl { get; set; }
    public string RestoredSiteName { get; set; }
    public string RestoredFolderId { get; set; }
    public string ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public bool Succeeded { get; set; }
    public bool Failed { get; set; }
}
