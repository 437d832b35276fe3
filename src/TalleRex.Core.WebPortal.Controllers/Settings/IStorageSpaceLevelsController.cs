namespace TalleRex.Core.WebPortal.Controllers.Settings
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

    /// <summary>
    /// Actions of the WebPortal server's StorageSpaceLevelsController, called by the client through its proxy.
    /// </summary>
    public interface IStorageSpaceLevelsController
    {
        Task<IEnumerable<StorageSpaceLevelUi>> GetStorageSpaceLevels();

        Task<TablePagedDataUi<StorageSpaceLevelUi>> GetStorageSpaceLevelPaged(StorageSpaceLevelsTableFilter filter);

        Task<StorageSpaceLevelUi> GetStorageSpaceLevelById(int id);

        Task<ResourceGroup[]> GetStorageSpaceLevelResourceGroups();

        Task<ResourceGroup[]> GetStorageSpaceLevelResourceGroupsById(int levelId);

        Task DeleteStorageSpaceLevel(int storageSpaceLevelId);

        Task<int> SaveStorageSpaceLevel(StorageSpaceLevelUi model, ResourceGroup[] resourceGroups);
    }
}
