namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Where the tenant's Microsoft 365 Backup service app stands: not registered, registered and waiting
/// for activation, active, removed, or unreadable (Error).
/// </summary>
public enum M365BackupServiceAppStatusType
{
    NotRegistered,
    PendingActive,
    Active,
    Removed,
    Error
}
