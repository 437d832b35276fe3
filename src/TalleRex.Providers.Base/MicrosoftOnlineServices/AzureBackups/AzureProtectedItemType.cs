namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// The kind of a protected item; numbered as AzureProtectedItemTypeUi (the mapper maps them by number).
/// </summary>
public enum AzureProtectedItemType
{
    Dpm = 0,
    Vm = 1,
    BackupAgent = 2,
    Replication = 3,
    SqlServer = 4,
    BlobStorage = 5,
    AzureFileShare = 6,
    Microsoft365Backup = 7,
}
