/*
 * Describes a website for storage space migration by its ids and its content, logs and data paths,
 * with status text and separate storage and service statuses.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

public class SpaceMigrationWebsiteUi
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
