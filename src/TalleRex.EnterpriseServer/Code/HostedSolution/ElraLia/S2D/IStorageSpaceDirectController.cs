using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.StorageSpaces;
using TalleRex.Providers.Base.HostedSolution.ElraLia;
using TalleRex.Providers.Base.HostedSolution.ElraLia.S2D;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.HostedSolution.ElraLia.S2D;

/// <summary>
/// Manages the storage volumes and pools of Storage Spaces Direct services.
/// </summary>
public interface IStorageSpaceDirectController
{
    ServiceInfo[] GetStorageVolumesSupportedServices();
    StoragePool GetSuitableStoragePool(int serviceId, string remoteServer);
    bool TestRemoteConnection(int serviceId, string remoteServer);
    bool TestPoolName(int serviceId, string remoteServer, string poolName);
    bool IsFileServer(int serviceId, string remoteServer, string fileServer);
    StoragePool GetStoragePool(int serviceId, string remoteServer, string poolName);
    bool IsParityResiliencySupported(int serviceId);
    StorageVolumesPaged GetStorageVolumesPaged(string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool loadUsage);
    StorageVolume GetStorageVolumeById(int id);
    Volume[] GetStorageVolumeForImport(int serviceId);
    StringResultObject ImportStorageVolumes(int serviceId, string[] volumeNames);
    IntResult CreateStorageVolume(StorageVolume volume);
    IntResult RenameStorageVolume(int id, string newName);
    IntResult ResizeStorageVolume(int id, long newSizePerformance, long newSizeCapacity);
    IntResult RemoveStorageVolume(int id);
    StorageSpaceDirectInfo GetStorageSpaceDirectInfo(int serviceId);
    StorageTiersInfo GetStorageTiersInfo(int serviceId);
}
