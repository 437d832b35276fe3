/*
 * A modal that lets the user pick one device app group and add a given list of app names to it.
 * OpenDialog stores the names, loads the groups from the controller and then opens the inner
 * ModalDialog, which BuildRenderTree captures by reference. DoSubmit sends the chosen group id and
 * the names, shows a toast, raises OnAppsAdded and closes the modal. The fields _isLoading,
 * _groups, _appNames and _selectedGroupId decide what the body renders. OpenDialog only works
 * after the component has rendered once, because that render sets _modal.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Shared.Devices;

public class AddToDeviceAppGroupModalDialog : ComponentBase
{
    [Inject] protected IDeviceAppGroupsController Controller { get; set; } = null!;
    [Inject] protected IJSRuntime Js { get; set; } = null!;
    [Parameter] public EventCallback OnAppsAdded { get; set; }

    /// <summary>
    /// Set by the reference capture in BuildRenderTree, so it stays null until the first render.
    /// </summary>
    private ModalDialog? _modal;
    private Select2Item[] _groups = [];
    private bool _isLoading;
    private string[] _appNames = [];
    private Nullable<int> _selectedGroupId;

    public async Task OpenDialog(string[] appNames)
    {
        // Before the first render the call does nothing, and no state is changed.
        if (_modal == null) return;

        _appNames = appNames ?? [];
        // Clearing the old choice keeps the Add button disabled until the user picks a group
        // again.
        _selectedGroupId = null;
        _isLoading = true;
        // Re-renders now so the spinner shows while the groups load.
        StateHasChanged();
        try
        {
            var list = await Controller.GetDeviceAppGroups();
            // Groups are sorted by name, and each value holds the id as a string; a group "Prod"
            // with risk level High shows as "Prod (High)".
            _groups = list.OrderBy(g => g.Name).Select(g => new Select2Item
            {
                Value = g.Id.ToString(),
                Text = $"{g.Name} ({g.RiskLevel})"
            }).ToArray();
        }
        catch (Exception ex)
        {
            // An empty list makes the body show the no-groups notice, and the modal still opens
            // after the error toast.
            _groups = [];
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<AddToDeviceAppGroupModalDialog>(this, "Error_LoadGroups"));
        }
        finally
        {
            _isLoading = false;
            StateHasChanged();
        }

        await _modal.OpenDialog();
    }

    private async Task DoSubmit()
    {
        // With no group chosen or no app names, submit returns quietly without calling the
        // controller or showing a toast.
        if (!_selectedGroupId.HasValue || _appNames.Length == 0) return;
        try
        {
            // The spinner is disposed when the try block is left, on success and on failure.
            await using var spinner = await JsHelper.ShowSpinner(Js);
            await Controller.AddAppsToDeviceAppGroup(_selectedGroupId.Value, _appNames.ToList());
            await JsHelper.ToastSuccess(Js, LocalizationHelper.LocalizeFormat<AddToDeviceAppGroupModalDialog>(this, "Success_AppsAdded", _appNames.Length));
            // The callback runs before the close, while the modal is still shown.
            if (OnAppsAdded.HasDelegate)
                await OnAppsAdded.InvokeAsync();
            await CloseDialog();
        }
        catch (Exception ex)
        {
            // On failure the modal stays open, and the selection is kept for another try.
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<AddToDeviceAppGroupModalDialog>(this, "Error_AddApps"));
        }
    }

    private async Task CloseDialog()
    {
        if (_modal != null) await _modal.Close();
    }

    /// <summary>
    /// The modal's own OK, Cancel and message-box parts are turned off. The body shows a spinner
    /// while loading, a notice when there are no groups, and otherwise the app count, the group
    /// picker and the Add button.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(0);
        builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize<AddToDeviceAppGroupModalDialog>(this, "Title"));
        builder.AddComponentParameter(2, "ShowOkButton", false);
        builder.AddComponentParameter(3, "ShowCancelButton", false);
        builder.AddComponentParameter(4, "ShowMessageBox", false);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
        {
            if (_isLoading)
            {
                content.OpenComponent<Spinner>(6);
                content.AddComponentParameter(7, "DisplayLabel", true);
                content.CloseComponent();
                return;
            }

            if (_groups.Length == 0)
            {
                content.OpenElement(8, "div");
                content.AddAttribute(9, "class", "alert alert-info");
                content.AddContent(10, LocalizationHelper.Localize<AddToDeviceAppGroupModalDialog>(this, "Info_NoGroups"));
                content.CloseElement();
                return;
            }

            content.OpenElement(11, "div");
            content.AddAttribute(12, "class", "mb-2");
            content.OpenElement(13, "strong");
            content.AddContent(14, LocalizationHelper.LocalizeFormat<AddToDeviceAppGroupModalDialog>(this, "Label_SelectedAppsCount", _appNames.Length));
            content.CloseElement();
            content.CloseElement();

            content.OpenComponent<ContentWithLabelFor<int?>>(15);
            // Ties the label wrapper to the _selectedGroupId field.
            content.AddComponentParameter(16, "For", (Expression<Func<int?>>)(() => _selectedGroupId));
            content.AddComponentParameter(17, "ChildContent", (RenderFragment)(field =>
            {
                field.OpenComponent<Select2<Select2Item, int?>>(18);
                field.AddComponentParameter(19, "Items", _groups);
                field.AddComponentParameter(20, "PlaceHolder", LocalizationHelper.Localize<AddToDeviceAppGroupModalDialog>(this, "Placeholder_SelectGroup"));
                field.AddComponentParameter(21, "AllowClear", false);
                field.AddComponentParameter(22, "SelectedValue", _selectedGroupId);
                field.AddComponentParameter(23, "SelectedValueChanged",
                    EventCallback.Factory.Create<int?>(this, (int? value) => _selectedGroupId = value));
                field.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenElement(24, "div");
            content.OpenComponent<Button>(25);
            content.AddComponentParameter(26, "Class", "mr-1");
            content.AddComponentParameter(27, "IconClass", "fas fa-plus");
            content.AddComponentParameter(28, "Style", ButtonStyle.Primary);
            content.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create(this, DoSubmit));
            // This matches the group check in DoSubmit.
            content.AddComponentParameter(30, "Disabled", !_selectedGroupId.HasValue);
            content.AddAttribute(31, "ChildContent", (RenderFragment)(label =>
            {
                label.AddContent(32, LocalizationHelper.Localize<AddToDeviceAppGroupModalDialog>(this, "Button_Add"));
            }));
            content.CloseComponent();
            content.CloseElement();
        }));
        builder.AddComponentReferenceCapture(33, value => _modal = (ModalDialog)value);
        builder.CloseComponent();
    }
}
