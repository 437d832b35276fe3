using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.AssetManager;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

namespace TalleRex.EnterpriseServer.Code.AssetManager;

/// <summary>
/// Service that esAssetManagerController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface IAssetManagerController
{
    Task<int> AddCategory(AssetManagerCategory category);

    Task<int> AddSection(AssetManagerSection section);

    Task DeleteCategory(int id);

    Task DeleteSection(int id);

    Task<AssetManagerCategory[]> GetCategories();

    Task<AssetManagerCategoryForTable[]> GetCategoriesForTable(int? sectionId);

    Task<AssetManagerSection[]> GetSections();

    Task<AssetManagerSectionForTable[]> GetSectionsForTable();

    Task UpdateCategory(AssetManagerCategory category);

    Task UpdateSection(AssetManagerSection section);

    Task<AssetManagerCategory> GetCategory(int id);

    Task<AssetManagerSection> GetSection(int id);

    Task<AssetManagerAssetType[]> GetAssetTypes();

    Task<AssetManagerAssetTypeForTable[]> GetAssetTypesForTable(int? categoryId);

    Task<AssetManagerAssetType> GetAssetType(int id);

    Task<AssetManagerAssetTypeProperty> GetAssetTypeProperty(int id);

    Task<int> AddAssetType(AssetManagerAssetType asset);

    Task UpdateAssetType(AssetManagerAssetType asset);

    Task DeleteAssetType(int id);

    Task<AssetManagerAsset[]> GetAssets(int userId, bool? isActive, bool fillUserAccess);

    Task<int> GetActiveAssetsCountByUserId(int userId);

    Task<TinyAssetManagerAsset[]> GetAllTinyAssetsByUserTagTypeId(int orgUserId);

    Task<AssetManagerAsset[]> GetAssetsWithTags(int userId, bool? isActive, TagTypeFilter[] filterByTags, AssetFilter assetTypesFilter, bool fillUserAccess);

    Task<AssetManagerAsset> GetAsset(int id);

    Task<int> AddAsset(AssetManagerAsset asset);

    Task UpdateAsset(AssetManagerAsset asset);

    Task DeleteAsset(int id);

    AssetManagerAssetPredecessor[] GetAssetPredecessors(int assetId);

    AssetManagerAssetPredecessor GetAssetPredecessor(int predecessorId);

    Task UpdateDeletedUserAssets(int orgUserId, int[] collectedAssets);

    void SetInactiveAsset(int assetId, AssetDispositionStatus status);

    AssetUsage[] GetAssetUsageByProperty(int propertyId);

    AssetUsage[] GetAssetUsageByCategory(int categoryId);

    AssetUsage[] GetAssetUsageBySection(int sectionId);

    AssetUsage[] GetAssetUsageByType(int assetTypeId);

    byte[] GetAssetUsageExcel(string caption, AssetUsage[] assets);

    Task ReplaceCurrentAssetWithPredecessor(int predecessorId);

    AssetManagerAsset[] GetAssetsBySectionId(int userId, int sectionId);

    AssetManagerAsset[] GetAssetsByCategoryId(int userId, int categoryId);

    AssetManagerAsset[] GetAssetsByTypeId(int userId, int typeId);

    Task<AssetManagerAsset> GetAssetByQrCodeSerialNumber(string qrCodeSerialNumber);

    string DecodeAssetQrCode(string image64);

    Task RenamePropertyMetaData(List<RenamePropertyMetaData> data);

    Task<List<AssetManagerTinySection>> GetTinyAssetsSections();

    AssetManagerDeviceMapping GetAssetManagerDeviceMapping(DeviceType deviceType);

    void SetAssetManagerDeviceMapping(AssetManagerDeviceMapping mapping);

    DeviceType? GetAssetManagerDeviceMappingDeviceType(int assetTypeId);
}
