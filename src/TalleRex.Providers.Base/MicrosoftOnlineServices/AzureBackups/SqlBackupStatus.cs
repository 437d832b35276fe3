namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Whether the SQL database is online.
/// </summary>
public enum SqlBackupStatus
{
    Online = 0,
    Offline = 1,
}
