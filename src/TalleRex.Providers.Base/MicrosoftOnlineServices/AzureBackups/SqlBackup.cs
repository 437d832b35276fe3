namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// One long-term retention backup of an Azure SQL database.
/// </summary>
public class SqlBackup
{
    public string Id { get; set; }
    public string Name { get; set; }
    public DateTime BackupTime { get; set; }
    public DateTime BackupExpirationTime { get; set; }
}
