namespace TalleRex.Core.WebPortal.Controllers.AssetManager
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.AssetManager;
    using TalleRex.Core.WebPortal.Dto.Documentation;

    /// <summary>
    /// Actions of the WebPortal server's AssetManagerAssetsController, called by the client through its proxy.
    /// </summary>
    public interface IAssetManagerAssetsController
    {
        Task<AssetManagerAssetUi[]> GetAssets(int userId, AssetState state);

        Task<TinyAssetManagerAssetUi[]> GetAllTinyAssetsByUserTagTypeId(int userId);

        Task<AssetManagerAssetUi[]> GetAssetsWithTags(int userId, AssetState state, AssetFiltersUi assetFilters);

        Task<int> AddAsset(AssetManagerAssetUi asset);

        Task UpdateAsset(AssetManagerAssetUi model);

        Task DeleteAsset(int id);

        Task<AssetManagerAssetUi> GetAsset(int id);

        Task<DocTag[]> GetUsers(int id);

        Task AssociateUser(int userId, int assetId, int accountId, string accountName);

        Task DissociateUser(int assetId, int accountId);

        Task<DocTag[]> GetDevices(int id);

        Task AssociateDevice(int userId, int assetId, int accountId, string accountName);

        Task DissociateDevice(int assetId, int accountId);

        Task<AssetManagerAssetPredecessorRow[]> GetAssetPredecessors(int id);

        Task<AssetManagerAssetUi> GetAssetPredecessor(int predecessorId);

        Task ReplaceCurrentAssetWithPredecessor(int predecessorId);

        Task<AssetManagerAssetUi[]> FilterAssets(int userId, FilterAssetsModel model);

        Task<AssetUsageUi[]> GetAssetUsageByProperty(int propertyId);

        Task UpdateDeletedUserAssets(int userId, int[] collectedAssets);

        Task<AssetManagerAssetUi?> GetAssetByQrCodeSerialNumber(string qrCodeSerialNumber);

        Task SetInactiveAsset(int assetId, AssetDispositionStatusUi status);

        Task<AssetUsageUi[]> GetAssetUsageByCategory(int categoryId);

        Task<AssetUsageUi[]> GetAssetUsageBySection(int sectionId);

        Task<AssetUsageUi[]> GetAssetUsageByType(int typeId);

        Task<byte[]> GetAssetUsageExcel(string caption, AssetUsageUi[] assets);

        Task<string?> DecodeAssetQrCode(string image64);
    }
}
