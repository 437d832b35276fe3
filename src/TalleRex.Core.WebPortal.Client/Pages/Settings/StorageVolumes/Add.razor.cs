/*
 * Renders a page for creating a storage volume on a selected storage space service. Initialisation
 * fills the file system and layout choices, loads the services, selects the first one, and then
 * fetches tier and pool sizes from IStorageSpaceVolumesController to set the gauge, free-size
 * texts and size ranges. The chosen layout decides which of the two size inputs are visible, and a
 * service that does not support parity limits the layout to PerformanceOnly. Submitting checks the
 * form and the visible sizes, fills the shared _storageVolume model and sends it to the
 * controller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.StorageVolumes;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/storage-volumes/add")]
public class Add : Microsoft.AspNetCore.Components.ComponentBase
{
    [Inject]
    protected Microsoft.JSInterop.IJSRuntime Js { get; set; }

    [Inject]
    protected NavigationManager NavigationManager { get; set; }

    [Inject]
    protected IStorageSpaceVolumesController StorageSpaceVolumesController { get; set; }

    /// <summary>
    /// The entered value is compared with the GB range set in FillCapacityRangeSize. A null entry
    /// makes both lifted comparisons false, so an empty input shows no range error. For example,
    /// with a range of 1 to 500, an entry of 600 shows the error span.
    /// </summary>
    private bool IsCapacityErrorVisible => _capacityStorageSize.SizeBytes < _capacityStorageSize.RangeSize.MinimumValue || _capacityStorageSize.SizeBytes > _capacityStorageSize.RangeSize.MaximumValue;

    /// <summary>
    /// Works the same way as IsCapacityErrorVisible, but uses the performance input and the range
    /// from FillPerformanceRangeSize.
    /// </summary>
    private bool IsPerformanceErrorVisible => _performanceStorageSize.SizeBytes < _performanceStorageSize.RangeSize.MinimumValue || _performanceStorageSize.SizeBytes > _performanceStorageSize.RangeSize.MaximumValue;

    private StorageType SelectedStorageType
    {
        get => _selectedStorageType;
        // Writing the layout through this setter keeps the visibility of both size inputs in step
        // with it. RefreshSizeBlock writes the backing field directly, so it calls
        // RefreshStorageSizeGroup itself.
        set
        {
            _selectedStorageType = value;
            RefreshStorageSizeGroup();
        }
    }

    /// <summary>
    /// _isLoading covers initial data loading and makes the page show only a spinner. The two save
    /// flags record which submit button is running, and all three feed IsDisabled.
    /// </summary>
    private bool _isLoading;
    private bool _isSaveLoading;
    private bool _isSaveAndExitLoading;

    /// <summary>
    /// Holds the ServiceId of the selected service. A value of 0 means no service was returned, and
    /// OnStorageSpaceServiceSelected then skips the parity lookup.
    /// </summary>
    private int _selectedStorageSpaceService;
    private VolumeFileSystem _selectedFileSystem;
    private StorageType _selectedStorageType;

    private DropdownItem<int>[] _storageSpaceServices;
    private DropdownItem<VolumeFileSystem>[] _fileSystems;
    private IDictionary<StorageType, string> _storageTypes;
    /// <summary>
    /// Layouts that the Radio control shows as disabled. The value is null when the service
    /// supports parity, so every layout can be chosen.
    /// </summary>
    private StorageType[] _disabledStorageTypes;

    /// <summary>
    /// Both references are captured during rendering and are read only in CreateStorageVolume,
    /// which can run only after the form has rendered.
    /// </summary>
    private EditForm _form;
    private SubmitButtonsPanel _submitButtonsPanel;

    /// <summary>
    /// Replaced as a whole by FillGauge. It is not readonly, unlike the size and volume models,
    /// which are only mutated in place.
    /// </summary>
    private GaugeUi _gauge = new();
    /// <summary>
    /// Each of these two models holds one size input's value, visibility, free-size text and GB
    /// range. _storageVolume is the EditForm model and the object sent on create.
    /// </summary>
    private readonly StorageSizeUi _capacityStorageSize = new();
    private readonly StorageSizeUi _performanceStorageSize = new();
    private readonly StorageVolumeUi _storageVolume = new();

    /// <summary>
    /// True while loading or saving, so every input and dropdown is locked until the current call
    /// finishes.
    /// </summary>
    private bool IsDisabled => _isLoading
                               || _isSaveLoading
                               || _isSaveAndExitLoading;

    /// <summary>
    /// The order matters: a service must be selected by InitStorageSpaceServices before
    /// RefreshGauges reads _selectedStorageSpaceService. Any exception is toasted rather than
    /// thrown. The finally block clears _isLoading, so the form still renders after a failure, just
    /// with whatever data was loaded.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;
            InitFileSystems();
            InitStorageTypes();
            await InitStorageSpaceServices();
            // When no service exists, this still runs with service id 0. Its own catch toasts any
            // error from the controller.
            await RefreshGauges();

            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Maps each supported service to a dropdown item, using an empty label for a null name, and
    /// preselects the first one. An empty result leaves the id at 0 and no layout restriction is
    /// applied.
    /// </summary>
    private async Task InitStorageSpaceServices()
    {
        var serviceResult = await StorageSpaceVolumesController.GetStorageVolumesSupportedServices();

        _storageSpaceServices = serviceResult
            .Select(x => new DropdownItem<int>(x.ServiceId, x.ServiceName ?? string.Empty))
            .ToArray();

        _selectedStorageSpaceService = serviceResult.FirstOrDefault()?.ServiceId ?? 0;
        await OnStorageSpaceServiceSelected();
    }

    private void InitFileSystems()
    {
        // ReFs is listed first and preselected. Labels are localized from the enum member names.
        _fileSystems =
        [
            new DropdownItem<VolumeFileSystem>(VolumeFileSystem.ReFs, LocalizationHelper.Localize(this, VolumeFileSystem.ReFs.ToString())),
            new DropdownItem<VolumeFileSystem>(VolumeFileSystem.Ntfs, LocalizationHelper.Localize(this, VolumeFileSystem.Ntfs.ToString())),
            new DropdownItem<VolumeFileSystem>(VolumeFileSystem.NfsNtfs, LocalizationHelper.Localize(this, VolumeFileSystem.NfsNtfs.ToString()))
        ];

        _selectedFileSystem = VolumeFileSystem.ReFs;
    }

    private void InitStorageTypes()
    {
        // The keys are the radio values and the values are their localized labels, in the order
        // they are shown.
        _storageTypes = new Dictionary<StorageType, string>
        {
            { StorageType.CapacityOnly, LocalizationHelper.Localize(this, StorageType.CapacityOnly.ToString()) },
            { StorageType.Combined, LocalizationHelper.Localize(this, StorageType.Combined.ToString()) },
            { StorageType.PerformanceOnly, LocalizationHelper.Localize(this, StorageType.PerformanceOnly.ToString()) }
        };
    }

    /// <summary>
    /// Maps the layout to the visibility of the two inputs: CapacityOnly shows capacity, Combined
    /// shows both and PerformanceOnly shows performance. Any other value throws
    /// KeyNotFoundException.
    /// </summary>
    private void RefreshStorageSizeGroup()
    {
        switch (_selectedStorageType)
        {
            case StorageType.CapacityOnly:
                _capacityStorageSize.IsVisible = true;
                _performanceStorageSize.IsVisible = false;
                break;
            case StorageType.Combined:
                _capacityStorageSize.IsVisible = true;
                _performanceStorageSize.IsVisible = true;
                break;
            case StorageType.PerformanceOnly:
                _capacityStorageSize.IsVisible = false;
                _performanceStorageSize.IsVisible = true;
                break;
            default:
                throw new KeyNotFoundException();
        }
    }

    /// <summary>
    /// Asks the controller whether the service supports parity. Without parity, only
    /// PerformanceOnly stays selectable and it is forced as the selection. With parity, all layouts
    /// are enabled and the selection resets to CapacityOnly, so changing the service always
    /// discards the previous layout choice.
    /// </summary>
    private async Task RefreshSizeBlock(int serviceId)
    {
        var isParityResiliencySupported = await StorageSpaceVolumesController.IsParityResiliencySupported(serviceId);

        if (!isParityResiliencySupported)
        {
            _disabledStorageTypes = [StorageType.CapacityOnly, StorageType.Combined];
            _selectedStorageType = StorageType.PerformanceOnly;
        }
        else
        {
            _disabledStorageTypes = null;
            _selectedStorageType = StorageType.CapacityOnly;
        }

        RefreshStorageSizeGroup();
    }

    /// <summary>
    /// Ids of 0 or below mean there is no valid service, so nothing is queried.
    /// </summary>
    private async Task OnStorageSpaceServiceSelected()
    {
        if (_selectedStorageSpaceService <= 0)
        {
            return;
        }

        await RefreshSizeBlock(_selectedStorageSpaceService);
    }

    private void NavigateToStorageVolumesGrid()
    {
        NavigationManagerHelper.RedirectTo(NavigationManager, UrlInfo.BuildUrl(Control.StorageSpaceVolumes_Index));
    }

    /// <summary>
    /// Total is the physical total in GB and Progress is the size used by volumes. ProgressTwo is
    /// allocated minus used, so the second bar segment shows allocated space beyond what volumes
    /// use. For example, a total of 1000, allocated 600 and used 400 gives Progress 400 and
    /// ProgressTwo 200.
    /// </summary>
    private void FillGauge(StorageSpaceDirectInfoUi totalSize)
    {
        _gauge = new GaugeUi
        {
            Total = (int)BytesConverter.ConvertBytesToGb(totalSize.PhysicalTotalSize),
            Progress = (int)BytesConverter.ConvertBytesToGb(totalSize.VolumesUsedSize),
            Text = string.Format(System.Globalization.CultureInfo.InvariantCulture, LocalizationHelper
                    .Localize(this, "TotalSizePattern"),
                BytesConverter.BytesSizeToString(totalSize.PhysicalAllocatedSize),
                BytesConverter.BytesSizeToString(totalSize.PhysicalTotalSize),
                BytesConverter.BytesSizeToString(totalSize.VolumesUsedSize))
        };
        // This runs after the initializer because it needs the Progress value already stored. Each
        // GB value is truncated to int separately before the subtraction.
        _gauge.ProgressTwo = (int)BytesConverter.ConvertBytesToGb(totalSize.PhysicalAllocatedSize) - _gauge.Progress;
    }

    private void FillFreeSizes(StorageTiersInfoUi tierSizes)
    {
        // A missing tier info passes 0 into the formatter, which gives an empty free size text.
        _capacityStorageSize.FreeSize = string.Format(System.Globalization.CultureInfo.InvariantCulture, LocalizationHelper
            .Localize(this, "FreeSizePattern"), BytesConverter.BytesSizeToString(tierSizes.CapacityTierInfo?.PhysicalFreeSize ?? 0));

        _performanceStorageSize.FreeSize = string.Format(System.Globalization.CultureInfo.InvariantCulture, LocalizationHelper
            .Localize(this, "FreeSizePattern"), BytesConverter.BytesSizeToString(tierSizes.PerformanceTierInfo?.PhysicalFreeSize ?? 0));
    }

    /// <summary>
    /// The range runs from the divisor size, as a minimum, up to the free size, both converted to
    /// GB. For example, a divisor of 1 GB and 500 GB free give the range 1 to 500. A missing tier
    /// gives 0 to 0, so any positive entry shows the error.
    /// </summary>
    private void FillCapacityRangeSize(StorageTiersInfoUi tierSizes)
    {
        _capacityStorageSize.RangeSize.MaximumValue = BytesConverter.ConvertBytesToGb(tierSizes.CapacityTierInfo?.PhysicalFreeSize ?? 0);
        _capacityStorageSize.RangeSize.MinimumValue = BytesConverter.ConvertBytesToGb(tierSizes.CapacityTierInfo?.PhysicalDivisorSize ?? 0);
        // The hint text and the error message are the same formatted string, which lists both
        // limits in readable byte units.
        _capacityStorageSize.RangeSize.Text = _capacityStorageSize.RangeSize.ErrorMessage = string.Format(System.Globalization.CultureInfo.InvariantCulture,
            LocalizationHelper.Localize(this, "WrongSizePattern"), BytesConverter.BytesSizeToString(tierSizes.CapacityTierInfo?.PhysicalDivisorSize ?? 0),
            BytesConverter.BytesSizeToString(tierSizes.CapacityTierInfo?.PhysicalFreeSize ?? 0));
    }

    /// <summary>
    /// Mirrors FillCapacityRangeSize for the performance tier. Without parity, RefreshGauges has
    /// already filled this tier from the capacity tier when it was missing.
    /// </summary>
    private void FillPerformanceRangeSize(StorageTiersInfoUi tierSizes)
    {
        _performanceStorageSize.RangeSize.MaximumValue = BytesConverter.ConvertBytesToGb(tierSizes.PerformanceTierInfo?.PhysicalFreeSize ?? 0);
        _performanceStorageSize.RangeSize.MinimumValue = BytesConverter.ConvertBytesToGb(tierSizes.PerformanceTierInfo?.PhysicalDivisorSize ?? 0);
        _performanceStorageSize.RangeSize.Text = _performanceStorageSize.RangeSize.ErrorMessage = string.Format(System.Globalization.CultureInfo.InvariantCulture,
            LocalizationHelper.Localize(this, "WrongSizePattern"), BytesConverter.BytesSizeToString(tierSizes.PerformanceTierInfo?.PhysicalDivisorSize ?? 0),
            BytesConverter.BytesSizeToString(tierSizes.PerformanceTierInfo?.PhysicalFreeSize ?? 0));
    }

    /// <summary>
    /// Loads pool totals, tier sizes and parity support for the current service, then fills the
    /// gauge, free sizes and both ranges. Errors are toasted and swallowed, so callers such as the
    /// service dropdown handler continue normally.
    /// </summary>
    private async Task RefreshGauges()
    {
        try
        {
            StorageSpaceDirectInfoUi totalSize = await StorageSpaceVolumesController.GetStorageSpaceDirectInfo(_selectedStorageSpaceService);
            StorageTiersInfoUi tierSizes = await StorageSpaceVolumesController.GetStorageTiersInfo(_selectedStorageSpaceService);

            var isParityResiliencySupported = await StorageSpaceVolumesController.IsParityResiliencySupported(_selectedStorageSpaceService);

            FillGauge(totalSize);
            // Without parity, only the performance input is usable. Falling back to the capacity
            // tier info gives that input real limits instead of 0 to 0 when the performance tier
            // info is null.
            if (!isParityResiliencySupported)
            {
                tierSizes.PerformanceTierInfo ??= tierSizes.CapacityTierInfo;
            }
            FillFreeSizes(tierSizes);
            FillCapacityRangeSize(tierSizes);
            FillPerformanceRangeSize(tierSizes);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Null yields 0. Otherwise the entered number is passed through
    /// BytesConverter.ConvertGbToBytes, which turns the GB input into the byte count stored on the
    /// DTO.
    /// </summary>
    private static long GetSizeGb(decimal? sizeBytes)
    {
        if (sizeBytes == null)
        {
            return 0;
        }

        return BytesConverter.ConvertGbToBytes(sizeBytes.Value);
    }

    /// <summary>
    /// Only the tiers of the chosen layout are written to the DTO. The other size field is set
    /// to 0.
    /// </summary>
    private void SetSizes()
    {
        // The cases match the visibility set by RefreshStorageSizeGroup. Every value read here
        // therefore belongs to a visible input that ValidateAndSetSizes has already checked.
        switch (_selectedStorageType)
        {
            case StorageType.CapacityOnly:
                _storageVolume.SizeBytesCapacity = GetSizeGb(_capacityStorageSize.SizeBytes);
                _storageVolume.SizeBytesPerformance = 0;
                break;
            case StorageType.Combined:
                _storageVolume.SizeBytesCapacity = GetSizeGb(_capacityStorageSize.SizeBytes);
                _storageVolume.SizeBytesPerformance = GetSizeGb(_performanceStorageSize.SizeBytes);
                break;
            case StorageType.PerformanceOnly:
                _storageVolume.SizeBytesCapacity = 0;
                _storageVolume.SizeBytesPerformance = GetSizeGb(_performanceStorageSize.SizeBytes);
                break;
            default:
                throw new KeyNotFoundException();
        }
    }

    /// <summary>
    /// Only visible inputs are checked, so a leftover value in a hidden input is ignored, and
    /// SetSizes writes 0 for it. The thrown NoNullAllowedException is caught in CreateStorageVolume
    /// and shown as the create-error toast.
    /// </summary>
    private void ValidateAndSetSizes()
    {
        // Rejects a visible capacity input that is empty, zero or negative.
        if (_capacityStorageSize is { IsVisible: true, SizeBytes: null or <= 0 })
        {
            throw new NoNullAllowedException(nameof(StorageSizeUi.SizeBytes));
        }

        if (_performanceStorageSize is { IsVisible: true, SizeBytes: null or <= 0 })
        {
            throw new NoNullAllowedException(nameof(StorageSizeUi.SizeBytes));
        }

        SetSizes();
    }

    /// <summary>
    /// Runs as the EditForm submit handler. The save flags copy which button was pressed, so that
    /// button shows its loading state and IsDisabled locks the inputs. The finally block clears
    /// both flags on every path, including a failed validation or an exception.
    /// </summary>
    private async Task CreateStorageVolume()
    {
        try
        {
            // await using disposes the spinner when the try block exits, including the early
            // return after failed validation.
            await using var spinner = await JsHelper.ShowSpinner(Js);

            _isSaveLoading = _submitButtonsPanel.IsSaveSubmit;
            _isSaveAndExitLoading = _submitButtonsPanel.IsSaveAndExitSubmit;
            if (!await _form.Validate())
            {
                return;
            }

            // An Id of -1 marks the model as a new volume. The service and file system come from
            // the dropdown fields because they are not bound to the model directly.
            _storageVolume.Id = -1;
            _storageVolume.ServiceId = _selectedStorageSpaceService;
            _storageVolume.FileSystem = _selectedFileSystem;

            ValidateAndSetSizes();

            await StorageSpaceVolumesController.CreateStorageVolume(_storageVolume);

            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "Message_StorageVolumeUpdateSuccess"));

            // After a plain Save the page stays open with the entered values kept, and only
            // Save-and-exit returns to the volumes list.
            if (_submitButtonsPanel.IsSaveAndExitSubmit)
            {
                NavigateToStorageVolumesGrid();
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize(this, "Message_StorageVolumeUpdateError"));
        }
        finally
        {
            _isSaveLoading = false;
            _isSaveAndExitLoading = false;
        }
    }

    /// <summary>
    /// The tree is built by hand with fixed sequence numbers. Blazor's diffing relies on these
    /// staying stable between renders, so reuse or reorder them only with care.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.FormGroups.PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.StorageSpaceVolumes_Add);
        builder.AddComponentParameter(2, "GetTitle", (Func<string, string>)(title => LocalizationHelper.Localize(this, title)));
        builder.AddComponentParameter(3, "ShowSpinner", _isLoading);
        builder.AddComponentParameter(4, "AccessControl", Control.StorageSpaceVolumes_Index);
        // The page container checks write access against the volumes index control, not the add
        // control.
        builder.AddComponentParameter(5, "Access", (AuthAccessType?)AuthAccessType.Write);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(pageBuilder =>
        {
            // While loading, only the labelled spinner is rendered, and no form or component
            // references are captured.
            if (_isLoading)
            {
                pageBuilder.OpenComponent<Spinner>(7);
                pageBuilder.AddComponentParameter(8, "DisplayLabel", true);
                pageBuilder.CloseComponent();
                return;
            }

            pageBuilder.OpenComponent<EditForm>(9);
            pageBuilder.AddComponentParameter(10, "Model", _storageVolume);
            // The submit callback runs CreateStorageVolume, which runs the EditForm validation
            // itself through the captured _form reference.
            pageBuilder.AddComponentParameter(11, "OnSubmit", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, CreateStorageVolume));
            pageBuilder.AddAttribute(12, "ChildContent", (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<EditorWithLabel>(13);
                formBuilder.AddComponentParameter(14, "Label", LocalizationHelper.Localize(this, "Name"));
                formBuilder.AddAttribute(15, "ChildContent", (RenderFragment)(groupBuilder =>
                {
                    groupBuilder.OpenComponent<TextInput<string>>(16);
                    groupBuilder.AddComponentParameter(17, "Disabled", IsDisabled);
                    groupBuilder.AddComponentParameter(18, "Value", _storageVolume.Name);
                    // The name is bound straight onto the model that is sent on create.
                    groupBuilder.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _storageVolume.Name = value));
                    groupBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();

                formBuilder.OpenComponent<EditorWithLabel>(21);
                formBuilder.AddComponentParameter(22, "Label", LocalizationHelper.Localize(this, "ServiceId"));
                formBuilder.AddAttribute(23, "ChildContent", (RenderFragment)(groupBuilder =>
                {
                    groupBuilder.OpenComponent<Dropdown<int>>(24);
                    groupBuilder.AddComponentParameter(25, "Class", "d-block");
                    groupBuilder.AddComponentParameter(26, "Items", (IEnumerable<DropdownItem<int>>)_storageSpaceServices);
                    groupBuilder.AddComponentParameter(27, "Disabled", IsDisabled);
                    // Choosing a service re-applies the parity rule to the layout and reloads all
                    // sizes. Both steps read _selectedStorageSpaceService, which
                    // SelectedKeyChanged writes.
                    groupBuilder.AddComponentParameter(28, "OnItemSelected", EventCallback.Factory.Create<DropdownItem<int>>(this, async _ =>
                    {
                        await OnStorageSpaceServiceSelected();
                        await RefreshGauges();
                    }));
                    groupBuilder.AddComponentParameter(29, "SelectedKey", _selectedStorageSpaceService);
                    groupBuilder.AddComponentParameter(30, "SelectedKeyChanged", EventCallback.Factory.Create<int>(this, value => _selectedStorageSpaceService = value));
                    groupBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();

                formBuilder.OpenComponent<EditorWithLabel>(32);
                formBuilder.AddComponentParameter(33, "Label", LocalizationHelper.Localize(this, "FileSystem"));
                formBuilder.AddAttribute(34, "ChildContent", (RenderFragment)(groupBuilder =>
                {
                    groupBuilder.OpenComponent<Dropdown<VolumeFileSystem>>(35);
                    groupBuilder.AddComponentParameter(36, "Class", "d-block");
                    groupBuilder.AddComponentParameter(37, "Items", (IEnumerable<DropdownItem<VolumeFileSystem>>)_fileSystems);
                    groupBuilder.AddComponentParameter(38, "Disabled", IsDisabled);
                    groupBuilder.AddComponentParameter(39, "SelectedKey", _selectedFileSystem);
                    groupBuilder.AddComponentParameter(40, "SelectedKeyChanged", EventCallback.Factory.Create<VolumeFileSystem>(this, value => _selectedFileSystem = value));
                    groupBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();

                formBuilder.OpenComponent<EditorWithLabel>(42);
                formBuilder.AddComponentParameter(43, "Label", LocalizationHelper.Localize(this, "StorageType"));
                formBuilder.AddAttribute(44, "ChildContent", (RenderFragment)(groupBuilder =>
                {
                    groupBuilder.OpenComponent<Radio<StorageType>>(45);
                    groupBuilder.AddComponentParameter(46, "Inline", true);
                    groupBuilder.AddComponentParameter(47, "Class", "my-2");
                    groupBuilder.AddComponentParameter(48, "Items", _storageTypes);
                    groupBuilder.AddComponentParameter(49, "Disabled", IsDisabled);
                    groupBuilder.AddComponentParameter(50, "DisabledItems", _disabledStorageTypes);
                    groupBuilder.AddComponentParameter(51, "SelectedItem", SelectedStorageType);
                    // The change goes through the SelectedStorageType property, so the size inputs
                    // appear or disappear with the layout.
                    groupBuilder.AddComponentParameter(52, "SelectedItemChanged", EventCallback.Factory.Create<StorageType>(this, value => SelectedStorageType = value));
                    groupBuilder.CloseComponent();

                    groupBuilder.OpenElement(54, "div");
                    groupBuilder.AddAttribute(55, "class", "hint");
                    groupBuilder.AddContent(57, LocalizationHelper.Localize(this, "StorageTypeHint"));
                    groupBuilder.CloseElement();
                }));
                formBuilder.CloseComponent();

                // The capacity input is rendered only for CapacityOnly and Combined, under the
                // ParitySize label.
                if (_capacityStorageSize.IsVisible)
                {
                    formBuilder.OpenComponent<EditorWithLabel>(58);
                    formBuilder.AddComponentParameter(59, "Label", LocalizationHelper.Localize(this, "ParitySize"));
                    formBuilder.AddAttribute(60, "ChildContent", (RenderFragment)(groupBuilder =>
                    {
                        groupBuilder.OpenComponent<NumberInput<decimal?>>(61);
                        groupBuilder.AddComponentParameter(62, "Disabled", IsDisabled);
                        groupBuilder.AddComponentParameter(63, "Value", _capacityStorageSize.SizeBytes);
                        // The entered value is stored unconverted. SetSizes converts it when
                        // saving.
                        groupBuilder.AddComponentParameter(64, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => _capacityStorageSize.SizeBytes = value));
                        groupBuilder.CloseComponent();

                        if (IsCapacityErrorVisible)
                        {
                            groupBuilder.OpenElement(65, "span");
                            groupBuilder.AddAttribute(66, "class", "error-message");
                            groupBuilder.AddContent(68, _capacityStorageSize.RangeSize.ErrorMessage);
                            groupBuilder.CloseElement();
                        }
                    }));
                    formBuilder.CloseComponent();
                }

                // The performance input is rendered only for Combined and PerformanceOnly, under
                // the MirrorSize label.
                if (_performanceStorageSize.IsVisible)
                {
                    formBuilder.OpenComponent<EditorWithLabel>(69);
                    formBuilder.AddComponentParameter(70, "Label", LocalizationHelper.Localize(this, "MirrorSize"));
                    formBuilder.AddAttribute(71, "ChildContent", (RenderFragment)(groupBuilder =>
                    {
                        groupBuilder.OpenComponent<NumberInput<decimal?>>(72);
                        groupBuilder.AddComponentParameter(73, "Disabled", IsDisabled);
                        groupBuilder.AddComponentParameter(74, "Value", _performanceStorageSize.SizeBytes);
                        groupBuilder.AddComponentParameter(75, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => _performanceStorageSize.SizeBytes = value));
                        groupBuilder.CloseComponent();

                        if (IsPerformanceErrorVisible)
                        {
                            groupBuilder.OpenElement(76, "span");
                            groupBuilder.AddAttribute(77, "class", "error-message");
                            groupBuilder.AddContent(79, _performanceStorageSize.RangeSize.ErrorMessage);
                            groupBuilder.CloseElement();
                        }
                    }));
                    formBuilder.CloseComponent();
                }

                formBuilder.OpenComponent<EditorWithLabel>(80);
                formBuilder.AddComponentParameter(81, "Label", LocalizationHelper.Localize(this, "StorageSpaceSize"));
                formBuilder.AddAttribute(82, "ChildContent", (RenderFragment)(groupBuilder =>
                {
                    // The gauge's own text is turned off. The formatted totals from FillGauge are
                    // shown in the span that follows instead.
                    groupBuilder.OpenComponent<Gauge>(83);
                    groupBuilder.AddComponentParameter(84, "Progress", _gauge.Progress);
                    groupBuilder.AddComponentParameter(85, "ProgressTwo", _gauge.ProgressTwo);
                    groupBuilder.AddComponentParameter(86, "Total", _gauge.Total);
                    groupBuilder.AddComponentParameter(87, "BarWidth", "300px");
                    groupBuilder.AddComponentParameter(88, "DisplayGauge", true);
                    groupBuilder.AddComponentParameter(89, "DisplayText", false);
                    groupBuilder.AddComponentParameter(90, "ProgressBarVisible", true);
                    groupBuilder.CloseComponent();

                    groupBuilder.OpenElement(92, "span");
                    groupBuilder.AddAttribute(93, "class", "free-size");
                    groupBuilder.AddContent(95, _gauge.Text);
                    groupBuilder.CloseElement();
                }));
                formBuilder.CloseComponent();

                // The panel's loading flags come from the save fields, and its reference is
                // captured so that CreateStorageVolume can tell which submit button was used.
                // Cancel-and-exit navigates away without saving.
                formBuilder.OpenComponent<SubmitButtonsPanel>(97);
                formBuilder.AddComponentParameter(98, "IsSaveLoading", _isSaveLoading);
                formBuilder.AddComponentParameter(99, "IsSaveAndExitLoading", _isSaveAndExitLoading);
                formBuilder.AddComponentParameter(100, "ClearContainerStyle", true);
                formBuilder.AddComponentParameter(101, "ShowSaveAndExitButton", true);
                formBuilder.AddComponentParameter(102, "ShowCancelAndExitButton", true);
                formBuilder.AddComponentParameter(103, "OnCancelAndExitClick", EventCallback.Factory.Create(this, NavigateToStorageVolumesGrid));
                formBuilder.AddComponentParameter(104, "SaveAccess", (AuthAccessType?)AuthAccessType.Write);
                formBuilder.AddComponentReferenceCapture(105, value => _submitButtonsPanel = (SubmitButtonsPanel)value);
                formBuilder.CloseComponent();

                formBuilder.OpenElement(107, "div");
                formBuilder.AddAttribute(108, "class", "card-body p-0");
                // Shows the validation messages collected by the surrounding EditForm.
                formBuilder.OpenComponent<CustomValidationSummary>(110);
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
            }));
            pageBuilder.AddComponentReferenceCapture(111, value => _form = (EditForm)value);
            pageBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
