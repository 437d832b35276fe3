using TalleRex.EnterpriseServer.Base.AssetManager;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Code.AssetManager;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esAssetManager: passes each call on to the service that does the work, with the arguments as given.
/// </summary>
public class esAssetManagerController
{
    private readonly IAssetManagerController _svc;

    public esAssetManagerController(IAssetManagerController svc)
    {
        _svc = svc;
    }

    public Task<int> AddCategory(AssetManagerCategory category) => _svc.AddCategory(category);

    public Task<int> AddSection(AssetManagerSection section) => _svc.AddSection(section);

    public Task DeleteCategory(int id) => _svc.DeleteCategory(id);

    public Task DeleteSection(int id) => _svc.DeleteSection(id);

    public Task<AssetManagerCategory[]> GetCategories() => _svc.GetCategories();

    public Task<AssetManagerCategoryForTable[]> GetCategoriesForTable(int? sectionId) => _svc.GetCategoriesForTable(sectionId);

    public Task<AssetManagerSection[]> GetSections() => _svc.GetSections();

    public Task<AssetManagerSectionForTable[]> GetSectionsForTable() => _svc.GetSectionsForTable();

    public Task UpdateCategory(AssetManagerCategory category) => _svc.UpdateCategory(category);

    public Task UpdateSection(AssetManagerSection section) => _svc.UpdateSection(section);

    public Task<AssetManagerCategory> GetCategory(int id) => _svc.GetCategory(id);

    public Task<AssetManagerSection> GetSection(int id) => _svc.GetSection(id);

    public Task<AssetManagerAssetType[]> GetAssetTypes() => _svc.GetAssetTypes();

    public Task<AssetManagerAssetTypeForTable[]> GetAssetTypesForTable(int? categoryId) => _svc.GetAssetTypesForTable(categoryId);

    public Task<AssetManagerAssetType> GetAssetType(int id) => _svc.GetAssetType(id);

    public Task<AssetManagerAssetTypeProperty> GetAssetTypeProperty(int id) => _svc.GetAssetTypeProperty(id);

    public Task<int> AddAssetType(AssetManagerAssetType asset) => _svc.AddAssetType(asset);

    public Task UpdateAssetType(AssetManagerAssetType asset) => _svc.UpdateAssetType(asset);

    public Task DeleteAssetType(int id) => _svc.DeleteAssetType(id);

    public Task<AssetManagerAsset[]> GetAssets(int userId, bool? isActive, bool fillUserAccess) => _svc.GetAssets(userId, isActive, fillUserAccess);

    public Task<int> GetActiveAssetsCountByUserId(int userId) => _svc.GetActiveAssetsCountByUserId(userId);

    public Task<TinyAssetManagerAsset[]> GetAllTinyAssetsByUserTagTypeId(int orgUserId) => _svc.GetAllTinyAssetsByUserTagTypeId(orgUserId);

    public Task<AssetManagerAsset[]> GetAssetsWithTags(int userId, bool? isActive, TagTypeFilter[] filterByTags, AssetFilter assetTypesFilter, bool fillUserAccess) => _svc.GetAssetsWithTags(userId, isActive, filterByTags, assetTypesFilter, fillUserAccess);

    public Task<AssetManagerAsset> GetAsset(int id) => _svc.GetAsset(id);

    public Task<int> AddAsset(AssetManagerAsset asset) => _svc.AddAsset(asset);

    public Task UpdateAsset(AssetManagerAsset asset) => _svc.UpdateAsset(asset);

    public Task DeleteAsset(int id) => _svc.DeleteAsset(id);

    public AssetManagerAssetPredecessor[] GetAssetPredecessors(int assetId) => _svc.GetAssetPredecessors(assetId);

    public AssetManagerAssetPredecessor GetAssetPredecessor(int predecessorId) => _svc.GetAssetPredecessor(predecessorId);

    public Task UpdateDeletedUserAssets(int orgUserId, int[] collectedAssets) => _svc.UpdateDeletedUserAssets(orgUserId, collectedAssets);

    public void SetInactiveAsset(int assetId, AssetDispositionStatus status) => _svc.SetInactiveAsset(assetId, status);

    public AssetUsage[] GetAssetUsageByProperty(int propertyId) => _svc.GetAssetUsageByProperty(propertyId);

    public AssetUsage[] GetAssetUsageByCategory(int categoryId) => _svc.GetAssetUsageByCategory(categoryId);

    public AssetUsage[] GetAssetUsageBySection(int sectionId) => _svc.GetAssetUsageBySection(sectionId);

    public AssetUsage[] GetAssetUsageByType(int assetTypeId) => _svc.GetAssetUsageByType(assetTypeId);

    public byte[] GetAssetUsageExcel(string caption, AssetUsage[] assets) => _svc.GetAssetUsageExcel(caption, assets);

    public Task ReplaceCurrentAssetWithPredecessor(int predecessorId) => _svc.ReplaceCurrentAssetWithPredecessor(predecessorId);

    public AssetManagerAsset[] GetAssetsBySectionId(int userId, int sectionId) => _svc.GetAssetsBySectionId(userId, sectionId);

    public AssetManagerAsset[] GetAssetsByCategoryId(int userId, int categoryId) => _svc.GetAssetsByCategoryId(userId, categoryId);

    public AssetManagerAsset[] GetAssetsByTypeId(int userId, int typeId) => _svc.GetAssetsByTypeId(userId, typeId);

    public Task<AssetManagerAsset> GetAssetByQrCodeSerialNumber(string qrCodeSerialNumber) => _svc.GetAssetByQrCodeSerialNumber(qrCodeSerialNumber);

    public string DecodeAssetQrCode(string image64) => _svc.DecodeAssetQrCode(image64);

    public Task RenamePropertyMetaData(List<RenamePropertyMetaData> data) => _svc.RenamePropertyMetaData(data);

    public Task<List<AssetManagerTinySection>> GetTinyAssetsSections() => _svc.GetTinyAssetsSections();

    public AssetManagerDeviceMapping GetAssetManagerDeviceMapping(DeviceType deviceType) => _svc.GetAssetManagerDeviceMapping(deviceType);

    public void SetAssetManagerDeviceMapping(AssetManagerDeviceMapping mapping) => _svc.SetAssetManagerDeviceMapping(mapping);

    public DeviceType? GetAssetManagerDeviceMappingDeviceType(int assetTypeId) => _svc.GetAssetManagerDeviceMappingDeviceType(assetTypeId);
}
