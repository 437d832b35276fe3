namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// The result of an item's last backup; Incomplete is any result other than completed (numbered as AzureBackupStatusUi, where it shows as failed).
/// </summary>
public enum AzureBackupStatus
{
    Incomplete = 0,
    Completed = 1,
}
