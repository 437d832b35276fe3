/*
 * Exposes asset-manager operations as awaitable methods over one esAssetManagerController created
 * in the constructor. Controller results that are already awaitable are awaited directly. The
 * remaining calls run on the thread pool with Task.Run and are awaited, so the caller's thread is
 * not blocked. Arguments pass through unchanged, except that RenamePropertyMetaDataAsync turns its
 * array into a list and GetTinyAssetsSectionsAsync turns its result into an array. Apart from the
 * readonly controller, the wrapper keeps no state.
 */
using TalleRex.EnterpriseServer.Base.AssetManager;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Code.AssetManager;
using TalleRex.EnterpriseServer.Controllers;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;


namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esAssetManager
    {
        /// <summary>
        /// Assigned once in the constructor; every method delegates to this instance.
        /// </summary>
        private readonly esAssetManagerController _base;

        public esAssetManager(IAssetManagerController controller)
        {
            _base = new esAssetManagerController(controller);
        }

        public async Task<int> AddCategoryAsync(AssetManagerCategory category)
        {
            return await _base.AddCategory(category);
        }

        public async Task<int> AddSectionAsync(AssetManagerSection section)
        {
            return await _base.AddSection(section);
        }

        public async Task DeleteCategoryAsync(int id)
        {
            await _base.DeleteCategory(id);
        }

        public async Task DeleteSectionAsync(int id)
        {
            await _base.DeleteSection(id);
        }

        public async Task<AssetManagerCategory[]> GetCategoriesAsync()
        {
            return await _base.GetCategories();
        }

        /// <summary>
        /// sectionId is nullable and forwarded as is; what a null value selects is decided by the
        /// controller.
        /// </summary>
        public async Task<AssetManagerCategoryForTable[]> GetCategoriesForTableAsync(int? sectionId)
        {
            return await _base.GetCategoriesForTable(sectionId);
        }

        public async Task<AssetManagerSection[]> GetSectionsAsync()
        {
            return await _base.GetSections();
        }

        public async Task<AssetManagerSectionForTable[]> GetSectionsForTableAsync()
        {
            return await _base.GetSectionsForTable();
        }

        public async Task UpdateCategoryAsync(AssetManagerCategory category)
        {
            await _base.UpdateCategory(category);
        }

        public async Task UpdateSectionAsync(AssetManagerSection section)
        {
            await _base.UpdateSection(section);
        }

        public async Task<AssetManagerCategory> GetCategoryAsync(int id)
        {
            return await _base.GetCategory(id);
        }

        public async Task<AssetManagerSection> GetSectionAsync(int id)
        {
            return await _base.GetSection(id);
        }

        public async Task<AssetManagerAssetType[]> GetAssetTypesAsync()
        {
            return await _base.GetAssetTypes();
        }

        public async Task<AssetManagerAssetTypeForTable[]> GetAssetTypesForTableAsync(int? categoryId)
        {
            return await _base.GetAssetTypesForTable(categoryId);
        }

        public async Task<AssetManagerAssetType> GetAssetTypeAsync(int id)
        {
            return await _base.GetAssetType(id);
        }

        public async Task<AssetManagerAssetTypeProperty> GetAssetTypePropertyAsync(int id)
        {
            return await _base.GetAssetTypeProperty(id);
        }

        public async Task<int> AddAssetTypeAsync(AssetManagerAssetType asset)
        {
            return await _base.AddAssetType(asset);
        }

        public async Task UpdateAssetTypeAsync(AssetManagerAssetType asset)
        {
            await _base.UpdateAssetType(asset);
        }

        public async Task DeleteAssetTypeAsync(int id)
        {
            await _base.DeleteAssetType(id);
        }

        /// <summary>
        /// isActive is nullable, and fillUserAccess defaults to false, so callers that omit it pass
        /// false to the controller.
        /// </summary>
        public async Task<AssetManagerAsset[]> GetAssetsAsync(int userId, bool? isActive, bool fillUserAccess = false)
        {
            return await _base.GetAssets(userId, isActive, fillUserAccess);
        }

        public async Task<int> GetActiveAssetsCountByUserIdAsync(int userId)
        {
            return await _base.GetActiveAssetsCountByUserId(userId);
        }

        /// <summary>
        /// The parameter is named orgUserId and is forwarded to a controller method named for user
        /// tag type ids; no conversion happens here.
        /// </summary>
        public async Task<TinyAssetManagerAsset[]> GetAllTinyAssetsByUserTagTypeIdAsync(int orgUserId)
        {
            return await _base.GetAllTinyAssetsByUserTagTypeId(orgUserId);    
        }

        /// <summary>
        /// Adds tag filters and an asset type filter to the GetAssetsAsync arguments;
        /// fillUserAccess again defaults to false, and all five values are forwarded in order.
        /// </summary>
        public async Task<AssetManagerAsset[]> GetAssetsWithTagsAsync(int userId, bool? isActive, TagTypeFilter[] filterByTags, AssetFilter assetTypesFilter, bool fillUserAccess = false)
        {
            return await _base.GetAssetsWithTags(userId, isActive, filterByTags, assetTypesFilter, fillUserAccess);
        }

        public async Task<AssetManagerAsset> GetAssetAsync(int id)
        {
            return await _base.GetAsset(id);
        }

        public async Task<int> AddAssetAsync(AssetManagerAsset asset)
        {
            return await _base.AddAsset(asset);
        }

        public async Task UpdateAssetAsync(AssetManagerAsset asset)
        {
            await _base.UpdateAsset(asset);
        }

        public async Task DeleteAssetAsync(int id)
        {
            await _base.DeleteAsset(id);
        }

        /// <summary>
        /// Predecessor lookups go through Task.Run, unlike the asset methods above, which await the
        /// controller directly.
        /// </summary>
        public async Task<AssetManagerAssetPredecessor[]> GetAssetPredecessorsAsync(int assetId)
        {
            return await Task.Run(() => _base.GetAssetPredecessors(assetId));
        }

        public async Task<AssetManagerAssetPredecessor> GetAssetPredecessorAsync(int predecessorId)
        {
            return await Task.Run(() => _base.GetAssetPredecessor(predecessorId));
        }

        /// <summary>
        /// Passes the org user id and the collected asset id array unchanged; an empty array is
        /// forwarded as is.
        /// </summary>
        public async Task UpdateDeletedUserAssetsAsync(int orgUserId, int[] collectedAssets)
        {
            await _base.UpdateDeletedUserAssets(orgUserId, collectedAssets);
        }

        /// <summary>
        /// The AssetDispositionStatus is forwarded with the asset id; the call runs on the thread
        /// pool and completes when the controller call does.
        /// </summary>
        public async Task SetInactiveAssetAsync(
            int assetId,
            AssetDispositionStatus status
            )
        {
            await Task.Run(() => _base.SetInactiveAsset(assetId, status));
        }

        /// <summary>
        /// The four usage queries by property, category, section and type share this shape: one id
        /// in and an AssetUsage[] out, computed on the thread pool.
        /// </summary>
        public async Task<AssetUsage[]> GetAssetUsageByPropertyAsync(
            int propertyId
            )
        {
            return await Task.Run(() => _base.GetAssetUsageByProperty(propertyId));
        }

        public async Task<AssetUsage[]> GetAssetUsageByCategoryAsync(
            int categoryId
            )
        {
            return await Task.Run(() => _base.GetAssetUsageByCategory(categoryId));
        }

        public async Task<AssetUsage[]> GetAssetUsageBySectionAsync(
            int sectionId
            )
        {
            return await Task.Run(() => _base.GetAssetUsageBySection(sectionId));
        }

        public async Task<AssetUsage[]> GetAssetUsageByTypeAsync(
            int assetTypeId
            )
        {
            return await Task.Run(() => _base.GetAssetUsageByType(assetTypeId));
        }

        /// <summary>
        /// Builds the spreadsheet bytes from the caption and the usage rows the caller supplies,
        /// for example an array returned by one of the usage queries above; the byte array is
        /// returned unchanged.
        /// </summary>
        public async Task<byte[]> GetAssetUsageExcelAsync(
            string caption,
            AssetUsage[] assets
            )
        {
            return await Task.Run(() => _base.GetAssetUsageExcel(caption, assets));
        }

        /// <summary>
        /// Only the predecessor id is passed; nothing here identifies the current asset, so that is
        /// left to the controller.
        /// </summary>
        public async Task ReplaceCurrentAssetWithPredecessorAsync(
            int predecessorId
            )
        {
            await _base.ReplaceCurrentAssetWithPredecessor(predecessorId);
        }

        /// <summary>
        /// The by-section, by-category and by-type queries take the user id first and the grouping
        /// id second, and run on the thread pool.
        /// </summary>
        public async Task<AssetManagerAsset[]> GetAssetsBySectionIdAsync(
            int userId,
            int sectionId
            )
        {
            return await Task.Run(() => _base.GetAssetsBySectionId(userId, sectionId));
        }

        public async Task<AssetManagerAsset[]> GetAssetsByCategoryIdAsync(
            int userId,
            int categoryId
            )
        {
            return await Task.Run(() => _base.GetAssetsByCategoryId(userId, categoryId));
        }

        public async Task<AssetManagerAsset[]> GetAssetsByTypeIdAsync(
            int userId,
            int typeId
            )
        {
            return await Task.Run(() => _base.GetAssetsByTypeId(userId, typeId));
        }

        /// <summary>
        /// Awaited directly; the serial number string is forwarded without trimming or validation.
        /// </summary>
        public async Task<AssetManagerAsset> GetAssetByQrCodeSerialNumberAsync(
            string qrCodeSerialNumber
            )
        {
            return await _base.GetAssetByQrCodeSerialNumber(qrCodeSerialNumber);
        }

        /// <summary>
        /// image64 is passed on unchanged; any decoding happens in the controller, and its string
        /// result is returned.
        /// </summary>
        public async Task<string> DecodeAssetQrCodeAsync(
            string image64)
        {
            return await Task.Run(() => _base.DecodeAssetQrCode(image64));
        }

        /// <summary>
        /// ToList copies the array into a list for the controller; a null data argument makes
        /// ToList throw ArgumentNullException before the controller is reached.
        /// </summary>
        public async Task RenamePropertyMetaDataAsync(RenamePropertyMetaData[] data)
        {
            await _base.RenamePropertyMetaData(data.ToList());
        }

        /// <summary>
        /// The controller's awaited result is converted to an array before returning.
        /// </summary>
        public async Task<AssetManagerTinySection[]> GetTinyAssetsSectionsAsync()
        {
            return (await _base.GetTinyAssetsSections()).ToArray();
        }

        /// <summary>
        /// Getting and setting the device mapping both run on the thread pool; the getter is keyed
        /// by DeviceType.
        /// </summary>
        public async Task<AssetManagerDeviceMapping> GetAssetManagerDeviceMappingAsync(
            DeviceType deviceType
            )
        {
            return await Task.Run(() => _base.GetAssetManagerDeviceMapping(deviceType));
        }

        public async Task SetAssetManagerDeviceMappingAsync(
            AssetManagerDeviceMapping mapping
            )
        {
            await Task.Run(() => _base.SetAssetManagerDeviceMapping(mapping));
        }

        /// <summary>
        /// Takes an asset type id and returns the controller's nullable DeviceType as is.
        /// </summary>
        public async Task<DeviceType?> GetAssetManagerDeviceMappingDeviceTypeAsync(
            int assetTypeId
            )
        {
            return await Task.Run(() => _base.GetAssetManagerDeviceMappingDeviceType(assetTypeId));
        }

    }
}
