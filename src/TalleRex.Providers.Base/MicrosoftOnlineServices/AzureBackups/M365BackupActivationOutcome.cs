namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// What activating a Microsoft 365 Backup protection policy came to: activated now, already active,
/// already changing state (so left alone), or failed.
/// </summary>
public enum M365BackupActivationOutcome
{
    Activated,
    AlreadyActive,
    AlreadyTransitioning,
    Failed
}
