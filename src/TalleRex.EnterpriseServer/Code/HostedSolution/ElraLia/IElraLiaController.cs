using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.StorageSpaces;
using TalleRex.Providers.Base.HostedSolution.ElraLia;
using TalleRex.Providers.Base.HostedSolution.ElraLia.S2D;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.HostedSolution.ElraLia;

/// <summary>
/// Manages storage space levels, the storage spaces of each level and the folders created on them.
/// </summary>
public interface IElraLiaController
{
    StorageSpaceLevelPaged GetStorageSpaceLevelsPaged(string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows);
    StorageSpaceLevel GetStorageSpaceLevelById(int id);
    bool CheckIsStorageSpacePathInUse(int serverId, string path, int currentServiceId);
    IntResult SaveStorageSpaceLevel(StorageSpaceLevel level, List<ResourceGroupInfo> groups);
    List<StorageSpaceFolder> GetStorageSpaceFoldersByStorageSpaceId(int id);
    List<ResourceGroupInfo> GetLevelResourceGroups(int id);
    ResultObject SaveLevelResourceGroups(int levelId, List<ResourceGroupInfo> newGroups);
    ResultObject RemoveStorageSpaceLevel(int id);
    StorageSpacesPaged GetStorageSpacesPaged(string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool loadUsage);
    StorageSpaceUssage GetStorageSpaceUssage(int storageSpaceId);
    List<StorageSpace> GetStorageSpacesByLevelId(int levelId);
    StorageSpace GetStorageSpaceById(int id);
    IntResult SaveStorageSpace(StorageSpace space);
    ResultObject RemoveStorageSpace(int id);
    SystemFile[] GetDriveLetters(int serviceId);
    SystemFile[] GetSystemSubFolders(int serviceId, string path);
    void SetStorageSpaceFolderAbeStatus(int storageSpaceFolderId, bool enabled);
    bool GetStorageSpaceFolderAbeStatus(int storageSpaceFolderId);
    void SetStorageSpaceFolderEncryptDataAccessStatus(int storageSpaceFolderId, bool enabled);
    bool GetStorageSpaceFolderEncryptDataAccessStatus(int storageSpaceFolderId);
    StorageSpaceFolder GetStorageSpaceFolderById(int folderId);
    ResultObject UpdateStorageSpaceNotifications(int storageSpaceFolderId, string administratorEmail, int? limitPercent, int storageSpaceId);
    IEnumerable<StorageSpace> GetAvailableStorageSpaces(string groupName, int? destinationServiceId);
}
