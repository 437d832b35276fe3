using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.StorageSpaces;
using TalleRex.Providers.Base.HostedSolution.ElraLia;
using TalleRex.Providers.Base.HostedSolution.ElraLia.S2D;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.HostedSolution.ElraLia;
using TalleRex.EnterpriseServer.Code.HostedSolution.ElraLia.S2D;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esElraLia: passes each call on to the service that does the work, with the arguments as given.
/// Storage space levels, spaces and folders go to the ElraLia service, storage volumes and pools of Storage Spaces
/// Direct to the S2D service. The security context is taken as esElraLia hands it over; the services do their own
/// access checks.
/// </summary>
public class esElraLiaController
{
    private readonly IStorageSpaceDirectController _storageSpaceDirectController;
    private readonly IElraLiaController _storageSpacesController;

    public esElraLiaController(IStorageSpaceDirectController storageSpaceDirectController, IElraLiaController storageSpacesController, SecurityContext securityContext)
    {
        _storageSpaceDirectController = storageSpaceDirectController;
        _storageSpacesController = storageSpacesController;
    }

    public StorageSpaceLevelPaged GetStorageSpaceLevelsPaged(string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) => _storageSpacesController.GetStorageSpaceLevelsPaged(filterColumn, filterValue, sortColumn, startRow, maximumRows);

    public StorageSpaceLevel GetStorageSpaceLevelById(int id) => _storageSpacesController.GetStorageSpaceLevelById(id);

    public bool CheckIsStorageSpacePathInUse(int serverId, string path, int currentServiceId) => _storageSpacesController.CheckIsStorageSpacePathInUse(serverId, path, currentServiceId);

    public IntResult SaveStorageSpaceLevel(StorageSpaceLevel level, List<ResourceGroupInfo> groups) => _storageSpacesController.SaveStorageSpaceLevel(level, groups);

    public List<StorageSpaceFolder> GetStorageSpaceFoldersByStorageSpaceId(int id) => _storageSpacesController.GetStorageSpaceFoldersByStorageSpaceId(id);

    public List<ResourceGroupInfo> GetLevelResourceGroups(int id) => _storageSpacesController.GetLevelResourceGroups(id);

    public ResultObject SaveLevelResourceGroups(int levelId, List<ResourceGroupInfo> newGroups) => _storageSpacesController.SaveLevelResourceGroups(levelId, newGroups);

    public ResultObject RemoveStorageSpaceLevel(int id) => _storageSpacesController.RemoveStorageSpaceLevel(id);

    public StorageSpacesPaged GetStorageSpacesPaged(string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool loadUsage) => _storageSpacesController.GetStorageSpacesPaged(filterColumn, filterValue, sortColumn, startRow, maximumRows, loadUsage);

    public StorageSpaceUssage GetStorageSpaceUssage(int storageSpaceId) => _storageSpacesController.GetStorageSpaceUssage(storageSpaceId);

    public List<StorageSpace> GetStorageSpacesByLevelId(int levelId) => _storageSpacesController.GetStorageSpacesByLevelId(levelId);

    public StorageSpace GetStorageSpaceById(int id) => _storageSpacesController.GetStorageSpaceById(id);

    public IntResult SaveStorageSpace(StorageSpace space) => _storageSpacesController.SaveStorageSpace(space);

    public ResultObject RemoveStorageSpace(int id) => _storageSpacesController.RemoveStorageSpace(id);

    public SystemFile[] GetDriveLetters(int serviceId) => _storageSpacesController.GetDriveLetters(serviceId);

    public SystemFile[] GetSystemSubFolders(int serviceId, string path) => _storageSpacesController.GetSystemSubFolders(serviceId, path);

    public void SetStorageSpaceFolderAbeStatus(int storageSpaceFolderId, bool enabled) => _storageSpacesController.SetStorageSpaceFolderAbeStatus(storageSpaceFolderId, enabled);

    public bool GetStorageSpaceFolderAbeStatus(int storageSpaceFolderId) => _storageSpacesController.GetStorageSpaceFolderAbeStatus(storageSpaceFolderId);

    public void SetStorageSpaceFolderEncryptDataAccessStatus(int storageSpaceFolderId, bool enabled) => _storageSpacesController.SetStorageSpaceFolderEncryptDataAccessStatus(storageSpaceFolderId, enabled);

    public bool GetStorageSpaceFolderEncryptDataAccessStatus(int storageSpaceFolderId) => _storageSpacesController.GetStorageSpaceFolderEncryptDataAccessStatus(storageSpaceFolderId);

    public StorageSpaceFolder GetStorageSpaceFolderById(int folderId) => _storageSpacesController.GetStorageSpaceFolderById(folderId);

    public ResultObject UpdateStorageSpaceNotifications(int storageSpaceFolderId, string administratorEmail, int? limitPercent, int storageSpaceId) => _storageSpacesController.UpdateStorageSpaceNotifications(storageSpaceFolderId, administratorEmail, limitPercent, storageSpaceId);

    public IEnumerable<StorageSpace> GetAvailableStorageSpaces(string groupName, int? destinationServiceId) => _storageSpacesController.GetAvailableStorageSpaces(groupName, destinationServiceId);

    public ServiceInfo[] GetStorageVolumesSupportedServices() => _storageSpaceDirectController.GetStorageVolumesSupportedServices();

    public StoragePool GetSuitableStoragePool(int serviceId, string remoteServer) => _storageSpaceDirectController.GetSuitableStoragePool(serviceId, remoteServer);

    public bool TestRemoteConnection(int serviceId, string remoteServer) => _storageSpaceDirectController.TestRemoteConnection(serviceId, remoteServer);

    public bool TestPoolName(int serviceId, string remoteServer, string poolName) => _storageSpaceDirectController.TestPoolName(serviceId, remoteServer, poolName);

    public bool IsFileServer(int serviceId, string remoteServer, string fileServer) => _storageSpaceDirectController.IsFileServer(serviceId, remoteServer, fileServer);

    public StoragePool GetStoragePool(int serviceId, string remoteServer, string poolName) => _storageSpaceDirectController.GetStoragePool(serviceId, remoteServer, poolName);

    public bool IsParityResiliencySupported(int serviceId) => _storageSpaceDirectController.IsParityResiliencySupported(serviceId);

    public StorageVolumesPaged GetStorageVolumesPaged(string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool loadUsage) => _storageSpaceDirectController.GetStorageVolumesPaged(filterColumn, filterValue, sortColumn, startRow, maximumRows, loadUsage);

    public StorageVolume GetStorageVolumeById(int id) => _storageSpaceDirectController.GetStorageVolumeById(id);

    public Volume[] GetStorageVolumeForImport(int serviceId) => _storageSpaceDirectController.GetStorageVolumeForImport(serviceId);

    public StringResultObject ImportStorageVolumes(int serviceId, string[] volumeNames) => _storageSpaceDirectController.ImportStorageVolumes(serviceId, volumeNames);

    public IntResult CreateStorageVolume(StorageVolume volume) => _storageSpaceDirectController.CreateStorageVolume(volume);

    public IntResult RenameStorageVolume(int id, string newName) => _storageSpaceDirectController.RenameStorageVolume(id, newName);

    public IntResult ResizeStorageVolume(int id, long newSizePerformance, long newSizeCapacity) => _storageSpaceDirectController.ResizeStorageVolume(id, newSizePerformance, newSizeCapacity);

    public IntResult RemoveStorageVolume(int id) => _storageSpaceDirectController.RemoveStorageVolume(id);

    public StorageSpaceDirectInfo GetStorageSpaceDirectInfo(int serviceId) => _storageSpaceDirectController.GetStorageSpaceDirectInfo(serviceId);

    public StorageTiersInfo GetStorageTiersInfo(int serviceId) => _storageSpaceDirectController.GetStorageTiersInfo(serviceId);
}
