/*
 * Implements IAssetManagerAssetTypesController on the client by forwarding each call to the Post
 * helper inherited from ProxyBase. Every route has the form
 * "AssetManager/AssetManagerAssetTypes/<method name>". Each operation has two overloads: one
 * passes null for the cancellation token and timeout, and the other forwards the caller's values.
 * Calls with a result use Post<T>, and the void calls (UpdateAssetType, DeleteAssetType,
 * SetAssetManagerDeviceMapping) use the non-generic Post. The Devices DTO namespace is imported
 * for DeviceTypeUi, which links asset types to device types in the mapping calls.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.AssetManager;

public class AssetManagerAssetTypesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IAssetManagerAssetTypesController>(httpClientFactory, navigationManager),
        IAssetManagerAssetTypesController
{
    /// <summary>
    /// With no arguments, C# binds to this overload instead of the one with optional parameters.
    /// The empty anonymous object serves as the body when there is nothing to send.
    /// </summary>
    public async Task<AssetManagerAssetTypeUi[]> GetAssetTypes() => await Post<AssetManagerAssetTypeUi[]>("AssetManager/AssetManagerAssetTypes/GetAssetTypes", new { }, null, null);
    public async Task<AssetManagerAssetTypeUi[]> GetAssetTypes(CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post<AssetManagerAssetTypeUi[]>("AssetManager/AssetManagerAssetTypes/GetAssetTypes", new { }, cancellationToken, timeout);
    /// <summary>
    /// The whole AssetManagerAssetTypeUi is the body, and the int produced by Post&lt;int&gt; is
    /// returned unchanged.
    /// </summary>
    public async Task<int> AddAssetType(AssetManagerAssetTypeUi assetType) => await Post<int>("AssetManager/AssetManagerAssetTypes/AddAssetType", assetType, null, null);
    public async Task<int> AddAssetType(AssetManagerAssetTypeUi assetType, CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post<int>("AssetManager/AssetManagerAssetTypes/AddAssetType", assetType, cancellationToken, timeout);
    /// <summary>
    /// Uses the non-generic Post, so the only result is completion of the task or whatever Post
    /// throws.
    /// </summary>
    public async Task UpdateAssetType(AssetManagerAssetTypeUi assetType) => await Post("AssetManager/AssetManagerAssetTypes/UpdateAssetType", assetType, null, null);
    public async Task UpdateAssetType(AssetManagerAssetTypeUi assetType, CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post("AssetManager/AssetManagerAssetTypes/UpdateAssetType", assetType, cancellationToken, timeout);
    /// <summary>
    /// The id is sent as a bare int body, the same shape used by GetAssetType and
    /// GetAssetTypeProperty.
    /// </summary>
    public async Task DeleteAssetType(int id) => await Post("AssetManager/AssetManagerAssetTypes/DeleteAssetType", id, null, null);
    public async Task DeleteAssetType(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post("AssetManager/AssetManagerAssetTypes/DeleteAssetType", id, cancellationToken, timeout);
    /// <summary>
    /// The return type is declared nullable, so callers must handle a null result.
    /// </summary>
    public async Task<AssetManagerAssetTypeUi?> GetAssetType(int id) => await Post<AssetManagerAssetTypeUi?>("AssetManager/AssetManagerAssetTypes/GetAssetType", id, null, null);
    public async Task<AssetManagerAssetTypeUi?> GetAssetType(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post<AssetManagerAssetTypeUi?>("AssetManager/AssetManagerAssetTypes/GetAssetType", id, cancellationToken, timeout);
    /// <summary>
    /// Posts to its own route with the same bare int body as GetAssetType. The id is therefore told
    /// apart only by the route it is sent to.
    /// </summary>
    public async Task<AssetManagerAssetTypePropertyUi?> GetAssetTypeProperty(int id) => await Post<AssetManagerAssetTypePropertyUi?>("AssetManager/AssetManagerAssetTypes/GetAssetTypeProperty", id, null, null);
    public async Task<AssetManagerAssetTypePropertyUi?> GetAssetTypeProperty(int id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post<AssetManagerAssetTypePropertyUi?>("AssetManager/AssetManagerAssetTypes/GetAssetTypeProperty", id, cancellationToken, timeout);
    /// <summary>
    /// categoryId is handed to Post unchanged as the whole body, including when it is null.
    /// </summary>
    public async Task<AssetManagerAssetTypeForTableUi[]> GetAssetTypesForTable(int? categoryId) => await Post<AssetManagerAssetTypeForTableUi[]>("AssetManager/AssetManagerAssetTypes/GetAssetTypesForTable", categoryId, null, null);
    public async Task<AssetManagerAssetTypeForTableUi[]> GetAssetTypesForTable(int? categoryId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post<AssetManagerAssetTypeForTableUi[]>("AssetManager/AssetManagerAssetTypes/GetAssetTypesForTable", categoryId, cancellationToken, timeout);
    /// <summary>
    /// The DeviceTypeUi value itself is the body, and the declared result may be null.
    /// </summary>
    public async Task<AssetManagerDeviceMappingUi?> GetAssetManagerDeviceMapping(DeviceTypeUi deviceType) => await Post<AssetManagerDeviceMappingUi?>("AssetManager/AssetManagerAssetTypes/GetAssetManagerDeviceMapping", deviceType, null, null);
    public async Task<AssetManagerDeviceMappingUi?> GetAssetManagerDeviceMapping(DeviceTypeUi deviceType, CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post<AssetManagerDeviceMappingUi?>("AssetManager/AssetManagerAssetTypes/GetAssetManagerDeviceMapping", deviceType, cancellationToken, timeout);
    /// <summary>
    /// This is the write counterpart of GetAssetManagerDeviceMapping. The mapping object is posted
    /// whole and no result is returned.
    /// </summary>
    public async Task SetAssetManagerDeviceMapping(AssetManagerDeviceMappingUi mapping) => await Post("AssetManager/AssetManagerAssetTypes/SetAssetManagerDeviceMapping", mapping, null, null);
    public async Task SetAssetManagerDeviceMapping(AssetManagerDeviceMappingUi mapping, CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post("AssetManager/AssetManagerAssetTypes/SetAssetManagerDeviceMapping", mapping, cancellationToken, timeout);
    /// <summary>
    /// This is the reverse lookup: an asset type id goes in as a bare int body and a DeviceTypeUi
    /// comes back. The return type is not nullable, unlike GetAssetManagerDeviceMapping.
    /// </summary>
    public async Task<DeviceTypeUi> GetAssetManagerDeviceMappingDeviceType(int assetTypeId) => await Post<DeviceTypeUi>("AssetManager/AssetManagerAssetTypes/GetAssetManagerDeviceMappingDeviceType", assetTypeId, null, null);
    public async Task<DeviceTypeUi> GetAssetManagerDeviceMappingDeviceType(int assetTypeId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null) => await Post<DeviceTypeUi>("AssetManager/AssetManagerAssetTypes/GetAssetManagerDeviceMappingDeviceType", assetTypeId, cancellationToken, timeout);
}
