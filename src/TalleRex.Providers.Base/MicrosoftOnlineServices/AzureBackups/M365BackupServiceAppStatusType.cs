namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Where the tenant's Microsoft 365 Backup service app stands: not registered, registered and waiting
/// for activation, active, removed, or unreadable (Error). Inactive and PendingInactive are Graph's
/// states of a registered app that is not (or is ceasing to be) the controller.
/// </summary>
public enum M365BackupServiceAppStatusType
{
    NotRegistered,
    PendingActive,
    Active,
    Removed,
    Error,
    Inactive,
    PendingInactive
}
