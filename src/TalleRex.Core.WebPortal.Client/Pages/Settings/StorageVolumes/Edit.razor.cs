/*
 * A Blazor page that edits one storage volume, picked by the "id" query parameter. On
 * initialization it fetches the volume from the controller and converts its two byte sizes with
 * BytesConverter into decimal fields. It also derives a storage-type label, decides which size
 * inputs to show, and picks the assigned-role text. The render tree wraps an EditForm in a
 * PageContainerExt: only the name and the visible sizes are editable, and every other property is
 * shown as plain text. Save validates through the captured form reference, converts the sizes back
 * to bytes and sends the model. Delete asks for confirmation, deletes and returns to the grid.
 * Four busy flags are shared by the handlers and disable the inputs while any operation runs.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.StorageVolumes;

/// <summary>
/// Edit storage volume.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/storage-volumes/edit")]
public class Edit : ComponentBase
{
    #region Properties

    /// <summary>
    /// Starts as an empty instance, so if the fetch throws, the form still renders against this
    /// blank model instead of null.
    /// </summary>
    private StorageVolumeUi _storageVolume = new();

    /// <summary>
    /// Each flag tracks one operation, and IsDisabled ORs them so every input locks while any of
    /// them is true.
    /// </summary>
    private bool _isLoading;
    private bool _isSaveLoading;
    private bool _isSaveAndExitLoading;
    private bool _isDeleteProcessing;

    /// <summary>
    /// Stays null when FillStorageType matches no branch, which happens when both sizes are zero or
    /// less; the read-only field then renders empty.
    /// </summary>
    private string _storageType = null!;
    private bool _isCapacityVisible;
    private bool _isPerformanceVisible;
    /// <summary>
    /// These hold the converted sizes bound to the number inputs; the model's byte fields are
    /// overwritten from them only in SaveStorageVolume, after validation passes.
    /// </summary>
    private decimal _sizeBytesCapacity;
    private decimal _sizeBytesPerformance;
    private string _assignedRole = null!;

    /// <summary>
    /// Both references are filled by AddComponentReferenceCapture during rendering.
    /// SaveStorageVolume reads them, which works because it only runs from the rendered form's
    /// submit.
    /// </summary>
    private EditForm _form = null!;
    private SubmitButtonsPanel _submitButtonsPanel = null!;

    [Inject]
    protected IJSRuntime Js { get; set; } = null!;

    [Inject]
    protected NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    protected IStorageSpaceVolumesController StorageSpaceVolumesController { get; set; } = null!;

    /// <summary>
    /// Bound from the "id" query string; if the parameter is absent, the default of 0 is sent to
    /// GetStorageVolumeById.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }

    protected bool IsDisabled => _isLoading || _isSaveLoading || _isSaveAndExitLoading || _isDeleteProcessing;

    #endregion Properties

    #region Lifecycle

    /// <summary>
    /// Setting _isLoading first makes BuildPageContent show a spinner until the finally block
    /// clears it. A failed fetch is only toasted, leaving the blank default model.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;
            _storageVolume = await StorageSpaceVolumesController.GetStorageVolumeById(Id);

            // CsvFs and Csv volumes show a localized cluster-shared-volume label as their assigned
            // role; every other file system shows FileServer.
            var isCsv = _storageVolume.FileSystem is VolumeFileSystem.CsvFs or VolumeFileSystem.Csv;

            _sizeBytesCapacity = BytesConverter.ConvertBytesToGb(_storageVolume.SizeBytesCapacity);
            _sizeBytesPerformance = BytesConverter.ConvertBytesToGb(_storageVolume.SizeBytesPerformance);
            _assignedRole = isCsv ? LocalizationHelper.Localize(this, "ClusterSharedVolume") : _storageVolume.FileServer;
            // Must run after the fetch because it reads the freshly loaded byte sizes.
            FillStorageType();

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

    #endregion Lifecycle

    #region Events

    /// <summary>
    /// Chooses the type from which byte sizes are positive. For example, capacity 500 and
    /// performance 0 take the second branch, giving "StorageTypeCapacity" with only the parity
    /// input visible. If both are zero, no branch runs and the earlier values remain.
    /// </summary>
    private void FillStorageType()
    {
        if (_storageVolume is { SizeBytesCapacity: > 0, SizeBytesPerformance: > 0 })
        {
            _storageType = LocalizationHelper.Localize(this, "StorageTypeMixed");
            _isCapacityVisible = true;
            _isPerformanceVisible = true;
        }
        else if (_storageVolume.SizeBytesCapacity > 0)
        {
            _storageType = LocalizationHelper.Localize(this, "StorageTypeCapacity");
            _isCapacityVisible = true;
            _isPerformanceVisible = false;
        }
        else if (_storageVolume.SizeBytesPerformance > 0)
        {
            _storageType = LocalizationHelper.Localize(this, "StorageTypePerformance");
            _isCapacityVisible = false;
            _isPerformanceVisible = true;
        }
    }

    private void NavigateToStorageVolumesGrid()
        => NavigationManagerHelper.RedirectTo(NavigationManager, UrlInfo.BuildUrl(Control.StorageSpaceVolumes_Index));

    /// <summary>
    /// The spinner is disposed when control leaves the try block, on a return, on success or on an
    /// exception, so it is already gone when the error toast appears.
    /// </summary>
    private async Task SaveStorageVolume()
    {
        try
        {
            await using var spinner = await JsHelper.ShowSpinner(Js);

            // The panel reports which button submitted the form, so only that button shows a
            // loading state.
            _isSaveLoading = _submitButtonsPanel.IsSaveSubmit;
            _isSaveAndExitLoading = _submitButtonsPanel.IsSaveAndExitSubmit;

            // On failure the early return skips conversion and saving, and the finally block still
            // clears both loading flags.
            var isValid = await _form.Validate();
            if (!isValid)
                return;

            // Both sizes are written back even when their input is hidden; a hidden size is simply
            // the converted value of the loaded byte count.
            _storageVolume.SizeBytesCapacity = BytesConverter.ConvertGbToBytes(_sizeBytesCapacity);
            _storageVolume.SizeBytesPerformance = BytesConverter.ConvertGbToBytes(_sizeBytesPerformance);

            await StorageSpaceVolumesController.SaveStorageVolume(_storageVolume);

            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "Message_StorageVolumeUpdateSuccess"));

            // Plain Save keeps the user on the page; only Save-and-exit navigates back to the
            // grid.
            if (_submitButtonsPanel.IsSaveAndExitSubmit)
                NavigateToStorageVolumesGrid();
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
    /// The confirmation sits outside the try block, so a declined prompt returns without a spinner
    /// or a busy flag.
    /// </summary>
    private async Task DeleteStorageVolume()
    {
        var isConfirm = await JsHelper.Confirm(Js, LocalizationHelper.Localize(this, "DeleteItemConfirmation"));
        if (!isConfirm)
            return;

        try
        {
            await using var spinner = await JsHelper.ShowSpinner(Js);

            _isDeleteProcessing = true;

            await StorageSpaceVolumesController.DeleteStorageVolume(_storageVolume.Id);

            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "Message_StorageVolumeSuccessDeleted"));

            // Reached only after the delete and the success toast complete; an exception skips
            // navigation and keeps the user here.
            NavigateToStorageVolumesGrid();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize(this, "Message_StorageVolumeDeleteError"));
        }
        finally
        {
            _isDeleteProcessing = false;
        }
    }

    #endregion Events

    #region Rendering

    /// <summary>
    /// Sequence numbers are fixed literals so the renderer's diff can match frames across renders;
    /// they must stay stable and unique within each builder. The container receives Read access
    /// against the index control, and BuildPageContent as its child content.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.StorageSpaceVolumes_Edit);
        builder.AddComponentParameter(2, "GetTitle", new Func<string, string>(title => LocalizationHelper.Localize(this, title)));
        builder.AddComponentParameter(3, "ShowSpinner", _isLoading);
        builder.AddComponentParameter(4, "AccessControl", Control.StorageSpaceVolumes_Index);
        builder.AddComponentParameter(5, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
    }

    /// <summary>
    /// While loading, only the spinner is emitted. After that the form is built with
    /// SaveStorageVolume as its submit handler, and a child fragment that ignores the EditContext.
    /// </summary>
    private void BuildPageContent(RenderTreeBuilder builder)
    {
        if (_isLoading)
        {
            builder.OpenComponent<Spinner>(7);
            builder.AddComponentParameter(8, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<EditForm>(9);
        builder.AddComponentParameter(10, "Model", _storageVolume);
        builder.AddComponentParameter(11, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, SaveStorageVolume));
        builder.AddAttribute(12, "ChildContent", (RenderFragment<EditContext>)(_ => BuildFormContent));
        builder.AddComponentReferenceCapture(86, value => _form = (EditForm)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// The name input writes straight into the model through ValueChanged, while the sizes write
    /// into the converted decimal fields.
    /// </summary>
    private void BuildFormContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(13);
        builder.AddComponentParameter(14, "Label", LocalizationHelper.Localize(this, "Name"));
        builder.AddAttribute(15, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TextInput<string>>(16);
            content.AddComponentParameter(17, "Disabled", IsDisabled);
            content.AddComponentParameter(18, "Value", _storageVolume.Name);
            content.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _storageVolume.Name = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        // Each read-only helper uses five sequence numbers from its base, so bases are spaced six
        // apart. For example, 21 covers 21 to 25 and 27 covers 27 to 31, ending at 51 to 55, just
        // before 56.
        AddReadOnlyEditorFor(builder, 21, () => _storageVolume.Path, _storageVolume.Path);
        AddReadOnlyEditorFor(builder, 27, () => _storageVolume.ServiceName, _storageVolume.ServiceName);
        AddReadOnlyEditor(builder, 33, "AssignedRole", _assignedRole);
        AddReadOnlyEditorFor(builder, 39, () => _storageVolume.DriveLetter, _storageVolume.DriveLetter);
        AddReadOnlyEditorFor(builder, 45, () => _storageVolume.FileSystem, _storageVolume.FileSystem);
        AddReadOnlyEditor(builder, 51, "StorageType", _storageType);

        // Capacity maps to the parity size input and performance to the mirror size input, each
        // shown only when FillStorageType marked it visible.
        if (_isCapacityVisible)
        {
            builder.OpenComponent<EditorWithLabel>(56);
            builder.AddComponentParameter(57, "Label", LocalizationHelper.Localize(this, "ParitySize"));
            builder.AddAttribute(58, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<NumberInput<decimal>>(59);
                content.AddComponentParameter(60, "Disabled", IsDisabled);
                content.AddComponentParameter(61, "Value", _sizeBytesCapacity);
                content.AddComponentParameter(62, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => _sizeBytesCapacity = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        if (_isPerformanceVisible)
        {
            builder.OpenComponent<EditorWithLabel>(63);
            builder.AddComponentParameter(64, "Label", LocalizationHelper.Localize(this, "MirrorSize"));
            builder.AddAttribute(65, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<NumberInput<decimal>>(66);
                content.AddComponentParameter(67, "Disabled", IsDisabled);
                content.AddComponentParameter(68, "Value", _sizeBytesPerformance);
                content.AddComponentParameter(69, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => _sizeBytesPerformance = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // The panel receives the busy flags plus the cancel and delete callbacks, and saving is
        // gated on Write access. Its captured reference supplies IsSaveSubmit and
        // IsSaveAndExitSubmit to SaveStorageVolume.
        builder.OpenComponent<SubmitButtonsPanel>(70);
        builder.AddComponentParameter(71, "IsSaveLoading", _isSaveLoading);
        builder.AddComponentParameter(72, "IsSaveAndExitLoading", _isSaveAndExitLoading);
        builder.AddComponentParameter(73, "IsDeleteProcessing", _isDeleteProcessing);
        builder.AddComponentParameter(74, "ClearContainerStyle", true);
        builder.AddComponentParameter(75, "ShowSaveAndExitButton", true);
        builder.AddComponentParameter(76, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(77, "ShowDeleteButton", true);
        builder.AddComponentParameter(78, "OnCancelAndExitClick", EventCallback.Factory.Create(this, NavigateToStorageVolumesGrid));
        builder.AddComponentParameter(79, "OnDeleteClick", EventCallback.Factory.Create(this, DeleteStorageVolume));
        builder.AddComponentParameter(80, "SaveAccess", (AuthAccessType?)AuthAccessType.Write);
        builder.AddComponentReferenceCapture(81, value => _submitButtonsPanel = (SubmitButtonsPanel)value);
        builder.CloseComponent();

        // The validation summary sits below the buttons inside a padding-free card body.
        builder.OpenElement(83, "div");
        builder.AddAttribute(84, "class", "card-body p-0");
        builder.OpenComponent<CustomValidationSummary>(85);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Passes the lambda as the For expression to EditorWithLabelFor and renders the value as plain
    /// text in a div. It is static because it touches no instance state.
    /// </summary>
    private static void AddReadOnlyEditorFor<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, object? value)
    {
        builder.OpenComponent<EditorWithLabelFor<TValue>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(sequence + 3, "div");
            content.AddContent(sequence + 4, value);
            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Like AddReadOnlyEditorFor, but the label comes from localizing labelKey. It uses the same
    /// five-slot sequence layout, so callers space bases six apart.
    /// </summary>
    private void AddReadOnlyEditor(RenderTreeBuilder builder, int sequence, string labelKey, string? text)
    {
        builder.OpenComponent<EditorWithLabel>(sequence);
        builder.AddComponentParameter(sequence + 1, "Label", LocalizationHelper.Localize(this, labelKey));
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(sequence + 3, "div");
            content.AddContent(sequence + 4, text);
            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    #endregion Rendering
}
