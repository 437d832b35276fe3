/*
 * Forwards asset type CRUD, asset type property lookups and device-type mappings from the web
 * client to the AssetManager proxy. WebMapper converts between UI DTOs and service types in both
 * directions. Reading one asset type adds editable metadata rows to each drop-down property, one
 * per existing item, with its position as Order. On update, the rows the client marked as changed
 * are gathered from those lists and sent as a rename batch after the type itself is saved. Saving
 * a device mapping also writes an audit log entry.
 */
namespace TalleRex.Core.WebPortal.Server.Controllers.AssetManager;

using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

[ApiController]
[Route("api/AssetManager/[controller]/[action]")]
[Authorize]
public class AssetManagerAssetTypesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : ControllerBaseExt(proxies, authorizedUser), IAssetManagerAssetTypesController {
    public Task<int> AddAssetType(AssetManagerAssetTypeUi assetType) => Proxies.AssetManager.AddAssetTypeAsync(WebMapper.ToAssetManagerAssetType(assetType));

    public Task DeleteAssetType(int id) => Proxies.AssetManager.DeleteAssetTypeAsync(id);

    /// <summary>
    /// Unlike GetAssetTypes, this single-item read fills MetaDataRows, which UpdateAssetType later
    /// reads back from the client's copy.
    /// </summary>
    public async Task<AssetManagerAssetTypeUi> GetAssetType(int id) {
        var assetTypeUi = WebMapper.ToAssetManagerAssetTypeUi(await Proxies.AssetManager.GetAssetTypeAsync(id));
        FillEditMetaDataRows(assetTypeUi);
        return assetTypeUi;
    }

    public async Task<AssetManagerAssetTypeUi[]> GetAssetTypes() {
        var assetTypes = await Proxies.AssetManager.GetAssetTypesAsync();
        return WebMapper.ToArray(assetTypes, WebMapper.ToAssetManagerAssetTypeUi);
    }

    public async Task<AssetManagerAssetTypeForTableUi[]> GetAssetTypesForTable(int? categoryId) {
        var assetTypes = await Proxies.AssetManager.GetAssetTypesForTableAsync(categoryId);
        return WebMapper.ToArray(assetTypes, WebMapper.ToAssetManagerAssetTypeForTableUi);
    }

    /// <summary>
    /// The type update is awaited before the renames, so if it throws, no rename is sent.
    /// </summary>
    public async Task UpdateAssetType(AssetManagerAssetTypeUi assetType) {
        await Proxies.AssetManager.UpdateAssetTypeAsync(WebMapper.ToAssetManagerAssetType(assetType));
        await HandlePropertyMetaData(assetType);
    }

    public async Task<AssetManagerAssetTypePropertyUi> GetAssetTypeProperty(int id) {
        var type = await Proxies.AssetManager.GetAssetTypePropertyAsync(id);
        return WebMapper.ToAssetManagerAssetTypePropertyUi(type);
    }

    /// <summary>
    /// Builds one row per drop-down item with CurrentValue and InitialValue both set to the item.
    /// For example, items [Red, Blue] give rows with Order 0 and 1, keeping the original value
    /// beside the editable one.
    /// </summary>
    private void FillEditMetaDataRows(AssetManagerAssetTypeUi assetType) {
        // A null type, or one with no properties, needs no rows and is returned unchanged.
        if (assetType == null || assetType.Properties.Count == 0) {
            return;
        }

        foreach (AssetManagerAssetTypePropertyUi property in assetType.Properties) {
            if (property.DropDownMetaData != null && property.DropDownMetaData.Items.Length > 0) {
                var metaDataRows = new List<EditMetaDataRowUi>();

                for (int row = 0; row < property.DropDownMetaData.Items.Length; row++) {
                    metaDataRows.Add(new EditMetaDataRowUi() {
                        PropertyId = property.Id,
                        CurrentValue = property.DropDownMetaData.Items[row],
                        InitialValue = property.DropDownMetaData.Items[row],
                        Order = row
                    });
                }

                // Replaces any existing row list. Properties without drop-down metadata or without
                // items keep whatever MetaDataRows they already had.
                property.DropDownMetaData.MetaDataRows = metaDataRows;
            }
        }
    }

    private async Task HandlePropertyMetaData(AssetManagerAssetTypeUi assetType) {
        // Skips properties with no drop-down metadata or no rows, then flattens the rows of all
        // remaining properties into one list, keeping only those flagged IsChanged.
        var editMetaDataRows = assetType.Properties
            .Where(x => x.DropDownMetaData?.MetaDataRows is not null)
            .SelectMany(x => x.DropDownMetaData.MetaDataRows)
            .Where(row => row.IsChanged)
            .ToList();

        // When nothing changed, the rename call is skipped entirely.
        if (editMetaDataRows.Any()) {
            var renameMetaData = WebMapper.ToArray(editMetaDataRows, WebMapper.ToRenamePropertyMetaData);
            await Proxies.AssetManager.RenamePropertyMetaDataAsync(renameMetaData);
        }
    }

    [HttpPost]
    public async Task<AssetManagerDeviceMappingUi> GetAssetManagerDeviceMapping(DeviceTypeUi deviceType) {
        // The UI device type is converted to the service enum by WebMapper.MapEnum before the
        // lookup.
        var dto = await Proxies.AssetManager.GetAssetManagerDeviceMappingAsync(WebMapper.MapEnum<DeviceType>(deviceType));
        return WebMapper.ToAssetManagerDeviceMappingUi(dto);
    }

    [HttpPost]
    public async Task SetAssetManagerDeviceMapping(AssetManagerDeviceMappingUi mapping) {
        await Proxies.AssetManager.SetAssetManagerDeviceMappingAsync(WebMapper.ToAssetManagerDeviceMapping(mapping));

        // log changes
        string details = string.Join(", ", mapping.AssetManagerDeviceMappingProperty.Select(x => $"{x.AssetTypePropertyId}={x.DeviceInfoProperty}"));
        // Runs only after the mapping save has completed, so a failed save writes no entry. The
        // device type is also passed as the log entry's third argument.
        await Proxies.AuditLog.WriteInfoAsync(nameof(AssetManager), "SetAssetDeviceMapping", mapping.DeviceType.ToString(), $"DeviceType={mapping.DeviceType}; AssetTypeId={mapping.AssetTypeId}; Properties={details}");
    }

    [HttpPost]
    public async Task<DeviceTypeUi> GetAssetManagerDeviceMappingDeviceType(int assetTypeId) {
        var dto = await Proxies.AssetManager.GetAssetManagerDeviceMappingDeviceTypeAsync(assetTypeId);
        return WebMapper.MapEnum<DeviceTypeUi>(dto);
    }
}
