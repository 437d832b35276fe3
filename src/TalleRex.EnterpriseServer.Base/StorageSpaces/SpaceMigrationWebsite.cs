namespace TalleRex.EnterpriseServer.Base.StorageSpaces;

/// <summary>
/// A website offered for migration to another storage space: its content, log and data paths and where the migration stands.
/// </summary>
public class SpaceMigrationWebsite
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int PackageId { get; set; }
    public int StorageSpaceId { get; set; }
    public string ContentPath { get; set; }
    public string LogsPath { get; set; }
    public string DataPath { get; set; }
    public string StatusText { get; set; }
    public WebsiteMigrationStorageStatus StorageStatus { get; set; }
    public WebsiteMigrationServiceStatus ServiceStatus { get; set; }
}
