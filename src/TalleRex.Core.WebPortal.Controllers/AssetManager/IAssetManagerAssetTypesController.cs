namespace TalleRex.Core.WebPortal.Controllers.AssetManager
{

    using TalleRex.Core.WebPortal.Dto.AssetManager;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

    /// <summary>
    /// Actions of the WebPortal server's AssetManagerAssetTypesController, called by the client through its proxy.
    /// </summary>
    public interface IAssetManagerAssetTypesController
    {
        Task<AssetManagerAssetTypeUi[]> GetAssetTypes();

        Task<int> AddAssetType(AssetManagerAssetTypeUi assetType);

        Task UpdateAssetType(AssetManagerAssetTypeUi assetType);

        Task DeleteAssetType(int id);

        Task<AssetManagerAssetTypeUi?> GetAssetType(int id);

        Task<AssetManagerAssetTypePropertyUi?> GetAssetTypeProperty(int id);

        Task<AssetManagerAssetTypeForTableUi[]> GetAssetTypesForTable(int? categoryId);

        Task<AssetManagerDeviceMappingUi?> GetAssetManagerDeviceMapping(DeviceTypeUi deviceType);

        Task SetAssetManagerDeviceMapping(AssetManagerDeviceMappingUi mapping);

        Task<DeviceTypeUi> GetAssetManagerDeviceMappingDeviceType(int assetTypeId);
    }
}
