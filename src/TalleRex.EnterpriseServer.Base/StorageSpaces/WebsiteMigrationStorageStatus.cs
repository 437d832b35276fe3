namespace TalleRex.EnterpriseServer.Base.StorageSpaces;

/// <summary>
/// Where the storage side of a website migration stands.
/// </summary>
public enum WebsiteMigrationStorageStatus
{
    Other,
}
