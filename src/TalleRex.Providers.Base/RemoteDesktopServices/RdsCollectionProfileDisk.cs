namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// The user profile disk setup of a Remote Desktop collection: where the disks are stored, their
/// size, and which profile folders and files they hold.
/// </summary>
public class RdsCollectionProfileDisk
{
    public int Id { get; set; }
    public int OrgItemId { get; set; }
    public int RdsCollectionId { get; set; }
    public bool Enabled { get; set; }
    public int MaxUserProfileDiskSizeGB { get; set; }
    public ProfileDiskStoreSetup StoreSetup { get; set; }
    public int StorageSpaceId { get; set; }
    public int StorageFolderId { get; set; }
    public string DiskPath { get; set; }
    public List<ProfileDiskItem> ExcludedItems { get; set; }
    public List<ProfileDiskItem> IncludedItems { get; set; }
    public PredefinedProfileDiskItem PredefinedSelection { get; set; }
    public string ExcludeFilePath { get; set; }
    public string ExcludeFolderPath { get; set; }
    public string IncludeFilePath { get; set; }
    public string IncludeFolderPath { get; set; }
}
