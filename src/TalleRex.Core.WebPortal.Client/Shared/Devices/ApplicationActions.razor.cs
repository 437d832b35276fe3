/*
 * A Blazor component that renders a bulk-action dropdown, an Apply button and an add-to-group
 * modal for the rows selected in a cascaded SimpleTable of applications. On initialization it
 * builds the dropdown items from the current user's permissions. Apply dispatches on the chosen
 * action: enable and disable call the devices controller with the selected application ids, under
 * a spinner and through BackgroundActions, then reload the table. The group action opens the modal
 * with the selected names, and the modal's OnAppsAdded callback reloads the table.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared.Devices;

public class ApplicationActions : ComponentBase
{
    /// <summary>
    /// Two-way bound to the dropdown through SelectedKey and SelectedKeyChanged, and reset to None
    /// after each completed apply, so the user must pick the action again.
    /// </summary>
    private ApplicationActionTypes _selectedAction = ApplicationActionTypes.None;
    /// <summary>
    /// Empty until OnInitializedAsync finishes, so a render before the permission lookup completes
    /// shows no choices.
    /// </summary>
    private DropdownItem<ApplicationActionTypes>[] _actionItems = [];
    /// <summary>
    /// Assigned by the reference capture in BuildRenderTree, so it stays null until the modal has
    /// rendered; while null, OpenAddToGroupModal does nothing.
    /// </summary>
    private AddToDeviceAppGroupModalDialog? _addToGroupModal;

    [Parameter] public int? OrgItemId { get; set; }

    [Inject] public IJSRuntime Js { get; set; } = null!;
    [Inject] public AuthStateProvider AuthStateProvider { get; set; } = null!;
    [Inject] public IDevicesController DevicesController { get; set; } = null!;
    [CascadingParameter] public SimpleTable<ApplicationUi>? Table { get; set; }
    [CascadingParameter] public BackgroundActions? BackgroundActions { get; set; }

    protected override async Task OnInitializedAsync()
    {
        _actionItems = await GetActions();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// None is always the first item. Enable and disable each need the Write flag on their own
    /// permission, while add-to-group needs the Update flag on DeviceAppGroups. For example, a user
    /// holding only DeviceAppGroups Update gets None and AddToDeviceAppGroup.
    /// </summary>
    private async Task<DropdownItem<ApplicationActionTypes>[]> GetActions()
    {
        var user = await AuthStateProvider.GetCurrentUser();
        var result = new List<KeyValuePair<ApplicationActionTypes, string>>
        {
            new(ApplicationActionTypes.None,
                LocalizationHelper.Localize(ApplicationActionTypes.None))
        };

        if (user.GetPermission(TalleRex.Base.Access.PeerPerm.DisableApplicationUpdates).HasFlag(Dto.Auth.RoleAccessTypeUi.Write))
        {
            result.Add(new KeyValuePair<ApplicationActionTypes, string>(ApplicationActionTypes.DisableApplicationUpdates,
                LocalizationHelper.Localize(ApplicationActionTypes.DisableApplicationUpdates)));
        }

        if (user.GetPermission(TalleRex.Base.Access.PeerPerm.EnableApplicationUpdates).HasFlag(Dto.Auth.RoleAccessTypeUi.Write))
        {
            result.Add(new KeyValuePair<ApplicationActionTypes, string>(ApplicationActionTypes.EnableApplicationUpdates,
                LocalizationHelper.Localize(ApplicationActionTypes.EnableApplicationUpdates)));
        }

        if (user.GetPermission(TalleRex.Base.Access.PeerPerm.DeviceAppGroups).HasFlag(Dto.Auth.RoleAccessTypeUi.Update))
        {
            result.Add(new KeyValuePair<ApplicationActionTypes, string>(ApplicationActionTypes.AddToDeviceAppGroup,
                LocalizationHelper.Localize(ApplicationActionTypes.AddToDeviceAppGroup)));
        }

        return result.ToDropDownItems();
    }

    private async Task ApplyClick()
    {
        // Returning here also skips the reset at the end, so the dropdown keeps its selection when
        // no table is cascaded.
        if (Table == null) return;

        switch (_selectedAction)
        {
            case ApplicationActionTypes.DisableApplicationUpdates:
                await DisableUpdates();
                // The reload runs after the block-list call completes or its error is toasted,
                // because DisableUpdates catches every exception itself.
                await Table.Reload(false);
                break;
            case ApplicationActionTypes.EnableApplicationUpdates:
                await EnableUpdates();
                await Table.Reload(false);
                break;
            case ApplicationActionTypes.AddToDeviceAppGroup:
                await OpenAddToGroupModal();
                break;
        }
        _selectedAction = ApplicationActionTypes.None;
    }

    private async Task OpenAddToGroupModal()
    {
        if (Table == null || _addToGroupModal == null || !Table.Selected.Any()) return;
        // Null names become empty and are then dropped, and names differing only by case collapse
        // to the first one seen. For example, "Chrome", "chrome" and null give ["Chrome"].
        var names = Table.Selected.Select(a => a.Name ?? string.Empty)
            .Where(n => !string.IsNullOrWhiteSpace(n))
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .ToArray();
        if (names.Length == 0) return;
        await _addToGroupModal.OpenDialog(names);
    }

    private async Task OnAppsAddedToGroup()
    {
        if (Table != null) await Table.Reload(false);
    }

    /// <summary>
    /// This method and EnableUpdates differ only in the controller call and the localized action
    /// name. OrgItemId is passed as is, null included.
    /// </summary>
    private async Task DisableUpdates()
    {
        if (Table == null || !Table.Selected.Any()) return;
        try
        {
            // The spinner is disposed when the try block exits, including on an exception, so it
            // is gone before the error toast appears.
            await using var spinner = await JsHelper.ShowSpinner(Js);
            // BackgroundActions must be cascaded for this call. The two format strings take the
            // localized action name as their argument, for the start and success notices.
            await BackgroundActions!.RunActionAsync(async () =>
            {
                // The selection is read inside the lambda, so the ids are taken when the
                // background action runs.
                await DevicesController.AddApplicationsToBlockList(OrgItemId,
                    Table.Selected.Select(r => r.Id).ToArray());
            },
            string.Format(LocalizationHelper.Localize(this, "Init.Action"),
                LocalizationHelper.Localize(ApplicationActionTypes.DisableApplicationUpdates)),
            string.Format(LocalizationHelper.Localize(this, "Success.Action"),
                LocalizationHelper.Localize(ApplicationActionTypes.DisableApplicationUpdates)));
        }
        catch (Exception ex)
        {
            // Errors are toasted instead of propagated, so ApplyClick still reloads the table and
            // resets the selection.
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task EnableUpdates()
    {
        if (Table == null || !Table.Selected.Any()) return;
        try
        {
            await using var spinner = await JsHelper.ShowSpinner(Js);
            await BackgroundActions!.RunActionAsync(async () =>
            {
                await DevicesController.RemoveApplicationsFromBlockList(OrgItemId,
                    Table.Selected.Select(r => r.Id).ToArray());
            },
            string.Format(LocalizationHelper.Localize(this, "Init.Action"),
                LocalizationHelper.Localize(ApplicationActionTypes.EnableApplicationUpdates)),
            string.Format(LocalizationHelper.Localize(this, "Success.Action"),
                LocalizationHelper.Localize(ApplicationActionTypes.EnableApplicationUpdates)));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// The render tree is built by hand. Sequence numbers are fixed per call site so the renderer
    /// can match frames between renders, and the gaps at 5 and 13 are unused.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Dropdown<ApplicationActionTypes>>(0);
        builder.AddComponentParameter(1, "Class", "mr-1");
        builder.AddComponentParameter(2, "Items", (IEnumerable<DropdownItem<ApplicationActionTypes>>)_actionItems);
        builder.AddComponentParameter(3, "SelectedKey", _selectedAction);
        builder.AddComponentParameter(4, "SelectedKeyChanged",
            EventCallback.Factory.Create<ApplicationActionTypes>(this, value => _selectedAction = value));
        builder.CloseComponent();

        builder.OpenComponent<Button>(6);
        builder.AddComponentParameter(7, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, ApplyClick));
        // The button is disabled only when a table exists with nothing selected. With no table it
        // stays enabled, and ApplyClick returns at once.
        builder.AddComponentParameter(9, "Disabled", Table != null && !Table.Selected.Any());
        builder.AddComponentParameter(10, "Class", "mr-1");
        // ChildContent is a RenderFragment, so it is added as an attribute that writes the
        // localized Apply label into the button body.
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(content =>
            content.AddContent(12, LocalizationHelper.Localize(this, "Button.Apply"))));
        builder.CloseComponent();

        builder.OpenComponent<AddToDeviceAppGroupModalDialog>(14);
        builder.AddComponentParameter(15, "OnAppsAdded", EventCallback.Factory.Create(this, OnAppsAddedToGroup));
        builder.AddComponentReferenceCapture(16, reference => _addToGroupModal = (AddToDeviceAppGroupModalDialog)reference);
        builder.CloseComponent();
    }
}
