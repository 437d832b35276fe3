/*
 * Loads the saved mapping for one device type and the list of asset types, then turns the selected
 * type's properties into editable rows, each pre-filled with the device info property saved for
 * it. Changing the asset type rebuilds the rows with nothing pre-filled and reloads the table,
 * which reads `_rows` through `GetDataSource`. Saving writes back only the rows that have a device
 * info property.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;

#nullable enable

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.DeviceMapping.Components
{
    public partial class AssetDeviceMapping
    {
        [Parameter] public DeviceTypeUi DeviceType { get; set; }
        [Inject] private IJSRuntime Js { get; set; } = null!;
        [Inject] private IAssetManagerAssetTypesController AssetManagerAssetTypesController { get; set; } = null!;

        private bool IsLoading { get; set; }
        private AssetManagerDeviceMappingUi Model { get; set; } = null!;
        private AssetManagerAssetTypeUi[] _types = [];
        private AssetManagerDeviceMappingPropertyUi[] _rows = [];
        private ISimpleTable? _table;
        private bool _isSaving;

        protected override async Task OnInitializedAsync()
        {
            IsLoading = true;

            try
            {
                Model = await AssetManagerAssetTypesController.GetAssetManagerDeviceMapping(DeviceType);
                _types = await AssetManagerAssetTypesController.GetAssetTypes();

                // A saved type id that is not among the loaded types is cleared on the model, so
                // the selection starts empty rather than pointing at a type that cannot be found.
                if (Model.AssetTypeId > 0 && !Array.Exists(_types, x => x.Id == Model.AssetTypeId))
                {
                    Model.AssetTypeId = null;
                }

                BuildRows(Model.AssetTypeId, Model.AssetManagerDeviceMappingProperty);
                await base.OnInitializedAsync();
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e, timeoutMs: 5000);
            }
            finally
            {
                IsLoading = false;
            }
        }

        private async Task OnAssetTypeIdChanged(int? val)
        {
            // Passing an empty saved list means values entered for the previous type are not
            // carried over to the new one.
            BuildRows(val, []);
            // `_table` stays null until the table component has been referenced, so the reload is
            // skipped before then.
            if (_table is not null)
            {
                await _table.Reload(false);
            }
        }

        private void BuildRows(int? typeId, IReadOnlyCollection<AssetManagerDeviceMappingPropertyUi> saved)
        {
            // A null or unmatched id gives no selected type and therefore zero rows.
            var selectedType = _types.FirstOrDefault(x => x.Id == typeId);
            // Rows follow property `Order`, so properties with `Order` 2 and 1 show the `Order`-1
            // row first. A property with no saved entry gets an empty string.
            _rows = [.. (selectedType?.Properties ?? []).OrderBy(x => x.Order).Select(property => new AssetManagerDeviceMappingPropertyUi
            {
                AssetTypePropertyId = property.Id,
                AssetTypeProperty = property,
                DeviceInfoProperty = saved.FirstOrDefault(x => x.AssetTypePropertyId == property.Id)?.DeviceInfoProperty ?? string.Empty
            })];
        }

        private Task<AssetManagerDeviceMappingPropertyUi[]> GetDataSource() => Task.FromResult(_rows);

        private async Task SaveChanges()
        {
            // A second save started while the first is still awaiting returns at once. The flag is
            // reset in `finally`, so a failed save does not block later ones.
            if (_isSaving)
            {
                return;
            }

            _isSaving = true;
            try
            {
                // Empty rows are dropped, so clearing a field removes that mapping on save.
                Model.AssetManagerDeviceMappingProperty = [.. _rows.Where(x => !string.IsNullOrEmpty(x.DeviceInfoProperty))];

                // The spinner handle is disposed when the block ends, so the spinner closes even
                // if the call throws, before the error toast is shown.
                await using (await JsHelper.ShowSpinner(Js))
                {
                    await AssetManagerAssetTypesController.SetAssetManagerDeviceMapping(Model);
                }

                await JsHelper.ToastSuccess(Js, timeout: 5000);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e, timeoutMs: 5000);
            }
            finally
            {
                _isSaving = false;
            }
        }
    }
}
