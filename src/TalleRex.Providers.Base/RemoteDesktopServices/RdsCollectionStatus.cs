namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// State of an RDS collection: active, or still waiting for the collection or its settings to be created.
/// </summary>
public enum RdsCollectionStatus
{
    Undefined = 0,
    Active = 1,
    PendingCollectionCreation = 2,
    PendingCollectionSettingsCreation = 3
}
