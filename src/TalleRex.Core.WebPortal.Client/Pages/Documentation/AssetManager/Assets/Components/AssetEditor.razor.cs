/*
 * Edits an asset in a form, creating or updating it, and can link it to a device. On startup the
 * asset's type is resolved to its category and section, and the section drives a chain of lookups:
 * BindCategories, then BindTypes, then RefreshProperties. Each step clears any choice the new list
 * no longer contains, and the last step loads the type's property definitions and the devices that
 * match it. Disposition status options depend on whether this is a creation and on whether the
 * asset carries a Disposed tag. HandleSubmit checks the required documents, calls the parent's
 * OnSave, then links or unlinks the chosen device only when the selection differs from the last
 * known link.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.FilesUpload;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components;

public partial class AssetEditor : ComponentBase
{
    [Inject] NavigationManager NavigationManager { get; set; } = null!;
    [Inject] IJSRuntime Js { get; set; } = null!;
    [Inject] IDevicesController DevicesProxy { get; set; } = null!;
    [Inject] IAssetManagerSectionsController SectionsProxy { get; set; } = null!;
    [Inject] IAssetManagerCategoriesController CategoriesProxy { get; set; } = null!;
    [Inject] IAssetManagerAssetTypesController TypesProxy { get; set; } = null!;

    [Parameter, EditorRequired]
    public int UserId { get; set; }

    [Parameter, EditorRequired]
    public AssetManagerAssetUi Model { get; set; } = null!;

    [Parameter]
    public Func<Task<string>>? OnSave { get; set; }

    [Parameter, EditorRequired]
    public bool IsCreation { get; set; }

    [Parameter]
    public bool ShowButtons { get; set; } = true;

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public bool TeamsChannelExists { get; set; }

    [Parameter]
    public EventCallback<IReadOnlyList<UploadingFileInfo>> DocumentsToUploadChanged { get; set; }

    [Parameter]
    public int? InitialDeviceId { get; set; }

    [Parameter]
    public bool RefillFromInitialDevice { get; set; }

    /// <summary>
    /// Exit URL target.
    /// If null or empty, will navigate to the list of assets.
    /// </summary>
    [Parameter]
    public string? ExitUrl { get; set; }

    private SmartFilesUpload? _filesUpload;
    private IReadOnlyList<UploadingFileInfo> DocumentsToUpload { get; set; } = Array.Empty<UploadingFileInfo>();
    private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm? _form;
    private bool _isLoading;

    private Select2Item[]? _types;
    private Select2Item[]? _dispositionStatuses;
    private Select2Item[]? _dispositionSubStatuses;
    private Select2Item[]? _sections;
    private Select2Item[]? _categories;
    private SubmitButtonsPanel? _submitButtonsPanel;
    private DropdownSelectorItem<int?>[] _deviceOptions = Array.Empty<DropdownSelectorItem<int?>>();

    private AssetManagerAssetTypeUi? _selectedAssetType;
    private AssetManagerAssetTypePropertyUi[]? _properties;
    private int? _sectionId;
    private int? _categoryId;
    private bool _showDispositionSubStatus;
    private bool _showDocumentRequiredError;

    private bool _assetIdInputDisabled;

    /// <summary>
    /// Turns select items into nullable-int dropdown options by parsing each Value with the
    /// invariant culture, so every Value must be an integer string or int.Parse throws; a null
    /// array yields no options.
    /// </summary>
    private static DropdownSelectorItem<int?>[] IntegerOptions(Select2Item[] items)
    {
        return (items ?? Array.Empty<Select2Item>()).Select(item =>
            new DropdownSelectorItem<int?>(int.Parse(item.Value, CultureInfo.InvariantCulture), item.Text)
        ).ToArray();
    }

    /// <summary>
    /// Status items store the enum name as both Value and Text (see UpdateDispositionStatuses),
    /// which lets Enum.Parse turn each Value back into the enum.
    /// </summary>
    private DropdownSelectorItem<AssetDispositionStatusUi>[] DispositionOptions =>
        (_dispositionStatuses ?? [])
        .Select(item => new DropdownSelectorItem<AssetDispositionStatusUi>(Enum.Parse<AssetDispositionStatusUi>(item.Value), item.Text))
        .ToArray();

    private DropdownSelectorItem<AssetDispositionSubStatusUi?>[] DispositionSubOptions =>
        (_dispositionSubStatuses ?? [])
        .Select(item => new DropdownSelectorItem<AssetDispositionSubStatusUi?>(Enum.Parse<AssetDispositionSubStatusUi>(item.Value), item.Text))
        .ToArray();

    /// <summary>
    /// The order matters: the section and category are derived from the stored asset type before
    /// the lists are bound, so BindCategories can keep them. Device ids are resolved before
    /// BindCategories, because the cascade ends in RefreshProperties, which may clear a device that
    /// isn't offered.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await using var spinner = await Js.ShowSpinner();

        // Walks upward from the asset type to its category and then to its section; a missing type
        // leaves both null, so the form starts with nothing selected.
        var assetType = Model.AssetTypeId is null ? null : await TypesProxy.GetAssetType(Model.AssetTypeId.Value);
        _categoryId = assetType?.CategoryId;
        var category = _categoryId is null ? null : await CategoriesProxy.GetCategory(_categoryId.Value);
        _sectionId = category?.SectionId;

        var sections = await SectionsProxy.GetSections();
        _sections = sections.Select(o => new Select2Item { Value = o.Id.ToString(CultureInfo.InvariantCulture), Text = o.Name }).ToArray();

        UpdateDispositionStatuses();
        // Sub-statuses are computed from the status as supplied, before the next line replaces an
        // unset (default) status with its initial value.
        UpdateDispositionSubStatuses(Model.DispositionStatus);
        Model.DispositionStatus = GetDispositionStatusInitialValue();

        // An asset that already has a QR serial starts with its id input locked until the user
        // unlinks it.
        _assetIdInputDisabled = !string.IsNullOrEmpty(Model.QrCodeSerialNumber);

        var linkedDeviceId = IsCreation ? null : await DevicesProxy.GetDeviceIdByAssetId(Model.Id);
        _linkedDeviceId = linkedDeviceId;
        // A device passed in by the caller takes precedence over the one already linked on the
        // server; new assets have no linked device, so no lookup is made.
        _deviceId = InitialDeviceId is not null ? InitialDeviceId : _linkedDeviceId;

        await BindCategories(_sectionId);

        // Properties are prefilled from the initial device only when the caller asks for it and
        // that device survived the check against the offered device list.
        if (RefillFromInitialDevice && InitialDeviceId is not null && _deviceId == InitialDeviceId)
        {
            await FillPropertiesByDevice(InitialDeviceId.Value);
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Loads the definitions for the chosen type and removes any stored property values whose
    /// PropertyId is not among them. It then loads the device type mapped to the asset type and
    /// builds the device choices. With no type, all device state is cleared, and HandleSubmit then
    /// skips device linking.
    /// </summary>
    protected async Task RefreshProperties(int? assetTypeId)
    {
        _properties = null;

        if (assetTypeId is not null)
        {
            _selectedAssetType = await TypesProxy.GetAssetType(assetTypeId.Value);
            _properties = _selectedAssetType.Properties.ToArray();

            // Remove old unused properties.
            var toRemove = Model.Properties.Where(val =>
                !Array.Exists(_properties, o => o.Id == val.PropertyId)
            ).ToArray();

            foreach (var prop in toRemove)
            {
                Model.Properties.Remove(prop);
            }
        }

        if (assetTypeId is not null)
        {
            _deviceType = await TypesProxy.GetAssetManagerDeviceMappingDeviceType(assetTypeId.Value);

            // Only devices not linked to any asset, or linked to this asset, are offered; for a
            // model without an id the comparison uses 0.
            var devices = (await DevicesProxy.GetDevicesByUserId(UserId, _deviceType)).Where(x => x.AssetId == null || x.AssetId == (Model?.Id ?? 0));
            // Each device item keeps its details-page URL in Tag, which OpenDeviceClick later
            // navigates to.
            _devices = devices.Select(x => new Select2Item
            {
                Value = x.Id.ToString(CultureInfo.InvariantCulture),
                Text = x.Name ?? "",
                Tag = UrlInfo.BuildUrl(Control.SpaceExchangeServer_DeviceDetails, UserId, null, x.ItemId, new QueryParams
                {
                    { QueryParam.SpaceExchangeServer_All_AccountId, x.Guid.ToString() },
                    { QueryParam.SpaceExchangeServer_DeviceDetails_DeviceId, x.Id.ToString() },
                }),
            }).ToArray();
            
            // The first option is a null "None" entry, so the user can choose to have no device,
            // which makes HandleSubmit unlink it.
            _deviceOptions = [
                new DropdownSelectorItem<int?>(null, LocalizationHelper.Localize(this, "None")),
                ..IntegerOptions(_devices),
            ];
            // A selection that isn't offered is cleared unless it is the currently linked device;
            // for example, with InitialDeviceId 7 and no device 7 in the list, _deviceId becomes
            // null.
            if (_deviceId is not null && _deviceId != _linkedDeviceId && !System.Array.Exists(_devices, x => x.Value == _deviceId.Value.ToString(CultureInfo.InvariantCulture)))
            {
                _deviceId = null;
            }
        }
        else
        {
            _deviceType = null;
            _devices = null;
            _deviceOptions = [];
        }
    }

    private async Task SelectSection(int? value)
    {
        _sectionId = value;
        await OnSectionIdChanged([value]);
    }

    private async Task SelectCategory(int? value)
    {
        _categoryId = value;
        await OnCategoryIdChanged([value]);
    }

    private async Task SelectAssetType(int? value)
    {
        Model.AssetTypeId = value;
        await OnAssetTypeIdChanged([value]);
    }

    private async Task SelectDevice(int? value)
    {
        _deviceId = value;
        await OnDeviceChanged([value]);
    }

    private void SelectDispositionStatus(AssetDispositionStatusUi value)
    {
        Model.DispositionStatus = value;
        OnDispositionStatusChanged([value]);
    }

    /// <summary>
    /// The document requirement applies only when creating an asset of a type that requires
    /// uploads. Each early return skips saving, and the finally block still clears _isLoading. A
    /// device-link failure doesn't undo the save: it only swaps the success toast for an error
    /// toast.
    /// </summary>
    private async Task HandleSubmit()
    {
        _isLoading = true;

        try
        {
            _showDocumentRequiredError = _selectedAssetType is { RequireDocumentationUpload: true };
            if (_showDocumentRequiredError && IsCreation)
            {
                if (_filesUpload is null)
                {
                    return;
                }

                await _filesUpload.ClearErrorFiles();

                // With the requirement active, a creation with zero attached documents goes no
                // further.
                if (Model.DocumentsCount == 0)
                {
                    return;
                }

                if (!await _filesUpload.AreDocumentsAvailable(DocumentsToUpload))
                {
                    return;
                }
            }

            var redirectUrl = string.Empty;

            // OnSave returns the URL to go to after saving; without a handler the URL stays empty
            // and no redirect happens.
            if (OnSave != null)
            {
                redirectUrl = await OnSave();
            }

            Exception? deviceLinkError = null;

            // Linking runs only when the asset type maps to a device type and the selection
            // changed; a null selection unlinks the asset.
            if (_deviceType != null && _deviceId != _linkedDeviceId)
            {
                try
                {
                    if (_deviceId is not null)
                    {
                        await DevicesProxy.LinkAsset(_deviceId.Value, Model.Id);
                    }
                    else
                    {
                        await DevicesProxy.UnlinkAsset(Model.Id);
                    }

                    // Update linked ID only on success.
                    _linkedDeviceId = _deviceId;
                }
                catch (Exception ex)
                {
                    deviceLinkError = ex;
                }
            }

            if (deviceLinkError is not null)
            {
                await ErrorHelper.ToastError(Js, deviceLinkError, LocalizationHelper.Localize(this, "DeviceLinkError"), 5000);
            }
            else
            {
                await JsHelper.ToastSuccess(Js);
            }

            // Save-and-exit takes precedence over the URL returned by OnSave; the panel is assumed
            // to be rendered by the time a submit happens.
            if (_submitButtonsPanel!.IsSaveAndExitSubmit)
            {
                Exit();
                return;
            }

            if (!string.IsNullOrEmpty(redirectUrl))
            {
                NavigationManager.NavigateTo(redirectUrl, false, false);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, timeoutMs: 5000);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// A null section clears the category list, the category and the asset type. Otherwise
    /// categories are filtered to the section, and a category outside that set is dropped together
    /// with the type. It always continues to BindTypes with the category that remains, and errors
    /// are shown as a toast rather than rethrown.
    /// </summary>
    private async Task BindCategories(int? sectionId)
    {
        try
        {
            if (sectionId == null)
            {
                _categories = [];
                Model.AssetTypeId = null;
                _categoryId = null;
            }
            else
            {
                var categories = await CategoriesProxy.GetCategories();
                _categories = categories
                    .Where(x => x.SectionId == sectionId)
                    .Select(o => new Select2Item
                    {
                        Value = o.Id.ToString(CultureInfo.InvariantCulture),
                        Text = o.Name
                    }).ToArray();
                if (_categoryId > 0 && !Array.Exists(_categories, x => x.Id == _categoryId?.ToString(CultureInfo.InvariantCulture)))
                {
                    _categoryId = null;
                    Model.AssetTypeId = null;
                }
            }

            await BindTypes(_categoryId);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, timeoutMs: 5000);
        }
    }

    /// <summary>
    /// Like BindCategories, but one level down: a null category clears the type, a type outside the
    /// filtered list is cleared, and RefreshProperties then runs with the surviving type id.
    /// </summary>
    private async Task BindTypes(int? categoryId)
    {
        try
        {
            if (categoryId == null)
            {
                _types = [];
                Model.AssetTypeId = null;
            }
            else
            {
                var types = await TypesProxy.GetAssetTypes();
                _types = types
                    .Where(x => x.CategoryId == categoryId)
                    .Select(o => new Select2Item
                    {
                        Value = o.Id.ToString(CultureInfo.InvariantCulture),
                        Text = o.Name
                    }).ToArray();

                if (Model.AssetTypeId > 0 && !Array.Exists(_types, x => x.Id == Model.AssetTypeId?.ToString(CultureInfo.InvariantCulture)))
                {
                    Model.AssetTypeId = null;
                }
            }

            await RefreshProperties(Model.AssetTypeId);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, timeoutMs: 5000);
        }
    }

    /// <summary>
    /// The enum's default value is treated as unset. For new assets it becomes Active; for existing
    /// ones it becomes Pending when a Disposed tag is present, otherwise Active.
    /// </summary>
    private AssetDispositionStatusUi GetDispositionStatusInitialValue()
    {
        if (Model.DispositionStatus != default)
        {
            return Model.DispositionStatus;
        }

        if (IsCreation)
        {
            return AssetDispositionStatusUi.Active;
        }

        return Model.Tags != null && Model.Tags.Any(x => x.Type == DocTagType.Disposed)
            ? AssetDispositionStatusUi.Pending
            : AssetDispositionStatusUi.Active;
    }

    /// <summary>
    /// New assets may be Pending or Active. An existing asset with a Disposed tag may be Pending,
    /// Disposed or Discarded, and any other existing asset is offered only Active.
    /// </summary>
    private void UpdateDispositionStatuses()
    {
        var dispositionStatuses = new List<AssetDispositionStatusUi>();

        if (IsCreation)
        {
            dispositionStatuses.Add(AssetDispositionStatusUi.Pending);
            dispositionStatuses.Add(AssetDispositionStatusUi.Active);
        }
        else
        {
            if (Model.Tags != null && Model.Tags.Any(x => x.Type == DocTagType.Disposed))
            {
                dispositionStatuses.Add(AssetDispositionStatusUi.Pending);
                dispositionStatuses.Add(AssetDispositionStatusUi.Disposed);
                dispositionStatuses.Add(AssetDispositionStatusUi.Discarded);
            }
            else
            {
                if (Model.Tags == null || Model.Tags.All(x => x.Type != DocTagType.Disposed))
                {
                    dispositionStatuses.Add(AssetDispositionStatusUi.Active);
                }
            }
        }

        _dispositionStatuses = dispositionStatuses.Select(x => new Select2Item(x.ToString(), x.ToString())).ToArray();
    }

    /// <summary>
    /// Disposed and Discarded each have four sub-statuses, with Recycled in both lists; any other
    /// status has none.
    /// </summary>
    private List<AssetDispositionSubStatusUi> GetDispositionSubStatuses(AssetDispositionStatusUi dispositionStatus)
    {
        return dispositionStatus switch
        {
            AssetDispositionStatusUi.Disposed =>
                [AssetDispositionSubStatusUi.Repairable, AssetDispositionSubStatusUi.Refurbish, AssetDispositionSubStatusUi.Thrift, AssetDispositionSubStatusUi.Recycled],
            AssetDispositionStatusUi.Discarded =>
                [AssetDispositionSubStatusUi.NotRepairable, AssetDispositionSubStatusUi.NotFit, AssetDispositionSubStatusUi.Shelved, AssetDispositionSubStatusUi.Recycled],
            _ =>
                []
        };
    }

    /// <summary>
    /// An empty array gives the enum's default status through FirstOrDefault; a null array is
    /// ignored.
    /// </summary>
    public void OnDispositionStatusChanged(AssetDispositionStatusUi[] statuses)
    {
        if (statuses == null)
        {
            return;
        }

        var status = statuses.FirstOrDefault();
        UpdateDispositionSubStatuses(status);
    }

    /// <summary>
    /// The sub-status list is rebuilt only when sub-statuses are shown, so a hidden field keeps
    /// whatever list it last had.
    /// </summary>
    private void UpdateDispositionSubStatuses(AssetDispositionStatusUi status)
    {
        _showDispositionSubStatus = status.ShowDispositionSubStatus();
        if (_showDispositionSubStatus)
        {
            _dispositionSubStatuses = GetDispositionSubStatuses(status).Select(x => new Select2Item(x.ToString(), x.ToString())).ToArray();
        }
    }

    protected async Task OnSectionIdChanged(int?[] values)
    {
        await BindCategories(values.FirstOrDefault());
    }

    protected async Task OnCategoryIdChanged(int?[] values)
    {
        await BindTypes(values.FirstOrDefault());
    }

    /// <summary>
    /// After the type changes, a device that is still selected refills the properties the new type
    /// maps to, overwriting values with matching PropertyIds.
    /// </summary>
    protected async Task OnAssetTypeIdChanged(int?[] values)
    {
        await RefreshProperties(values[0]);
        if (_deviceType is not null && _deviceId is not null)
        {
            await FillPropertiesByDevice(_deviceId.Value);
        }
    }

    /// <summary>
    /// Adds an empty value entry carrying the definition's Type only when Model.Properties has no
    /// entry with this PropertyId. GetPropertyValue and SetPropertyValue call First, which throws
    /// when the entry is missing, so this must run first.
    /// </summary>
    protected void AddPropertyIfNotExists(AssetManagerAssetTypePropertyUi property)
    {
        var assetPropertyExists = Model.Properties.All(o => o.PropertyId != property.Id);
        if (assetPropertyExists)
        {
            var newProp = new AssetManagerAssetPropertyUi
            {
                PropertyId = property.Id,
                ValueType = property.Type
            };
            Model.Properties.Add(newProp);
        }
    }

    private string GetPropertyValue(AssetManagerAssetTypePropertyUi property)
    {
        return Model.Properties.First(o => o.PropertyId == property.Id).Value;
    }

    private void SetPropertyValue(AssetManagerAssetTypePropertyUi property, string value)
    {
        Model.Properties.First(o => o.PropertyId == property.Id).Value = value;
    }

    /// <summary>
    /// Keeps only the last path segment of the entered value, so a scanned URL reduces to its final
    /// segment, and locks the input.
    /// </summary>
    private void OnQrCodeSerialNumberChanged(string? value)
    {
        Model.QrCodeSerialNumber = value?.GetLastPathSegment();

        _assetIdInputDisabled = true;
    }

    /// <summary>
    /// Only values containing "://" are reduced to their last path segment; plain serials are left
    /// as they are.
    /// </summary>
    private void NormalizeQrCodeSerialNumber()
    {
        if (Model.QrCodeSerialNumber?.Contains("://") is true)
        {
            Model.QrCodeSerialNumber = Model.QrCodeSerialNumber.GetLastPathSegment();
        }
    }

    /// <summary>
    /// After a yes/no confirmation, this clears the QR serial on the model only and unlocks the
    /// input; no server call is made here.
    /// </summary>
    private async Task OnUnlinkButtonClick()
    {
        try
        {
            if (await JsHelper.ConfirmYesNo(Js, LocalizationHelper.Localize(this, "ConfirmUnlink"), iconClass: "fal fa-ban"))
            {
                Model.QrCodeSerialNumber = null;
                _assetIdInputDisabled = false;
                await JsHelper.ToastSuccess(Js);
                StateHasChanged();
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, timeoutMs: 5000);
        }
    }

    private void NavigateToAssetListPage()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DocumentationAssetManager_AssetIndex, userId: UserId));
    }

    private void Exit()
    {
        // ExitUrl is used only when it is non-empty, doesn't start with '/' or '\', and parses as
        // a relative URI; every other value goes to the asset list.
        if (!string.IsNullOrEmpty(ExitUrl) && ExitUrl[0] != '/' && ExitUrl[0] != '\\' && System.Uri.TryCreate(ExitUrl, UriKind.Relative, out _))
        {
            NavigationManager.NavigateTo(ExitUrl, forceLoad: false, replace: false);
        }
        else
        {
            NavigateToAssetListPage();
        }
    }

    /// <summary>
    /// Stores the files, forwards them to the parent, and mirrors their count into DocumentsCount.
    /// The EditContext is notified so validation for that field runs again.
    /// </summary>
    private async Task AttachedFilesChanged(IReadOnlyList<UploadingFileInfo> files)
    {
        DocumentsToUpload = files;
        await DocumentsToUploadChanged.InvokeAsync(files);
        Model.DocumentsCount = files.Count;
        _form!.EditContext!.NotifyFieldChanged(FieldIdentifier.Create(() => Model.DocumentsCount));
        await InvokeAsync(StateHasChanged);
        await Task.Delay(10);
    }

    // Device
    private DeviceTypeUi? _deviceType = null;
    private Select2Item[]? _devices = null;
    private int? _deviceId = null;
    private int? _linkedDeviceId = null;

    /// <summary>
    /// Only a positive device id triggers the refill prompt; choosing "None" does nothing here, and
    /// the unlink happens on submit. On confirmation the asset name is set to the device's display
    /// text before its properties are copied.
    /// </summary>
    protected async Task OnDeviceChanged(int?[] values)
    {
        var val = values?.Where(x => x.HasValue)?.FirstOrDefault();
        if (val > 0)
        {
            if (await JsHelper.Confirm(Js, LocalizationHelper.Localize(this, "RefillByDeviceConfirm"), iconClass: "fal fa-repeat"))
            {
                Model.Name = _devices.Where(x => x.Value == val.ToString()).First().Text;
    
                await FillPropertiesByDevice(val.Value);
            }
        }
    }
    
    /// <summary>
    /// Merges the server's property values by PropertyId: matching entries get the new value and
    /// the rest are appended. StateHasChanged is needed because this also runs during
    /// initialization and from dialogs, not only from UI events.
    /// </summary>
    private async Task FillPropertiesByDevice(int deviceId)
    {
        var properties = await DevicesProxy.FillAssetPropertiesByDeviceId(deviceId);

        foreach (var prop in properties)
        {
            var existProp = Model.Properties.Where(x => x.PropertyId == prop.PropertyId).FirstOrDefault();
            if (existProp != null)
            {
                existProp.Value = prop.Value;
            }
            else
            {
                Model.Properties.Add(prop);
            }
        }

        StateHasChanged();
    }

    /// <summary>
    /// Opens the details page for the selected device using the URL stored in its Tag by
    /// RefreshProperties.
    /// </summary>
    private async Task OpenDeviceClick()
    {
        var devItem = _devices!.Where(x => x.Value == _deviceId.ToString()).First();
        this.NavigationManager.NavigateTo(devItem.Tag!);
        await Task.CompletedTask;
    }
}
