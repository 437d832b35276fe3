namespace TalleRex.EnterpriseServer.Base.StorageSpaces;

/// <summary>
/// Where the web service side of a website migration stands.
/// </summary>
public enum WebsiteMigrationServiceStatus
{
    Other,
}
