namespace TalleRex.EnterpriseServer.Base.StorageSpaces;

/// <summary>
/// One page of storage volumes with the number of volumes that match the filter.
/// </summary>
public class StorageVolumesPaged
{
    public int RecordsCount { get; set; }
    public StorageVolume[] Volumes { get; set; }
}
