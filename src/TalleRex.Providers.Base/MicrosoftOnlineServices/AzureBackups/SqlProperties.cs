namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Backup state of an Azure SQL database.
/// </summary>
public class SqlProperties
{
    public string Location { get; set; }
    public DateTime? LastBackupTime { get; set; }
    public int? RetentionDays { get; set; }
    public DateTime? EarliestRestoreDate { get; set; }
    public SqlBackup[] Backups { get; set; }
    public SqlBackupStatus Status { get; set; }
    public bool IsReplica { get; set; }
}
