/*
 * Blazor component that lists a device's local groups in a paged, sortable table and lets the user
 * delete a group or open a modal to edit it. The modal shows the group's fields read-only except
 * the description, plus a nested table of member users with add and remove actions. Model is the
 * shared state: ShowUpdateGroupDialog loads it before opening the dialog, and the edit form,
 * LoadData, AddUserToGroup, the member-delete buttons and UpdateLocalGroup all read its Id or
 * fields. LoadData also fills _localUsers as a side effect, and the add-user dropdown reads that
 * list. The table and dialog references are captured during rendering, so every handler reaches
 * them through null-conditional calls.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;
using NodaTime;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;

/// <summary>
/// The markup is built by hand in BuildRenderTree instead of a Razor template, so every element and
/// parameter is added through RenderTreeBuilder calls.
/// </summary>
public class LocalGroups : ComponentBase
{
    [Inject]
    public required IDevicesController DevicesController { get; set; }

    [Inject]
    public required IJSRuntime Js { get; set; }

    [Inject]
    public required IClock Clock { get; set; }

    [Parameter]
    public int DeviceId { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Set by the reference capture in BuildRenderTree; it stays null until the first render, which
    /// is why DeleteGroupClick falls back to a completed task.
    /// </summary>
    private SimpleTable<DeviceLocalGroupRow>? _table;

    /// <summary>
    /// Captured inside the dialog's form content, so it is null until that content has rendered.
    /// </summary>
    private SimpleTable<DeviceLocalUserListItem>? _usersInGroupTable;

    private ModalDialog? _updateGroupDialog;

    /// <summary>
    /// Bound to IsSaveLoading on the dialog's submit panel while UpdateLocalGroup runs.
    /// </summary>
    private bool _isLoading;

    /// <summary>
    /// Replaced as a whole by ShowUpdateGroupDialog; until then it is a default instance whose Id
    /// is the empty Guid.
    /// </summary>
    private DeviceLocalGroupUi Model { get; set; } = new();

    /// <summary>
    /// Device users not yet in the current group. It stays null until LoadData first runs, and the
    /// dropdown accepts it as a nullable list.
    /// </summary>
    private DropdownSelectorItem<string>[]? _localUsers;

    /// <summary>
    /// Holds the chosen user's Guid as a string, because the dropdown items use x.Id.ToString() as
    /// their value; it is cleared after a successful add.
    /// </summary>
    private string? _selectedUser;

    private bool _addingUserToGroup;

    /// <summary>
    /// Built fresh on each access, so a paging request always carries the current DeviceId
    /// parameter even after it changes.
    /// </summary>
    private DeviceLocalGroupsPagedFilter Filter => new()
    {
        DeviceId = DeviceId
    };

    /// <summary>
    /// Confirms before deleting, formatting the group name into the localized message with
    /// invariant culture; declining returns without any server call.
    /// </summary>
    private async Task DeleteGroupClick(Guid id, string name)
    {
        var confirm = await Js.Confirm(string.Format(CultureInfo.InvariantCulture,
            LocalizationHelper.Localize<LocalGroups>(this, "DeleteGroupMessage"), name));

        if (!confirm) return;

        try
        {
            // Because of await using, the spinner is disposed before the catch block runs, even
            // when the delete throws, so a failure never leaves it visible.
            var spinner = await Js.ShowSpinner();
            await using (spinner)
            {
                await DevicesController.DeleteLocalGroupCommand(id);
                await Js.ToastSuccess(LocalizationHelper.Localize<LocalGroups>(this, "GroupSuccessfullyDeleted"));
                // Reloads the group grid so the deleted row disappears; if the table was never
                // captured, the fallback task completes at once.
                await (_table?.Reload(true) ?? Task.CompletedTask);
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e,
                LocalizationHelper.Localize<LocalGroups>(this, "ErrorDeletingGroup"));
        }
    }

    /// <summary>
    /// Loads the group first and only then opens the dialog, so the form and LoadData see the new
    /// Model.Id; if the fetch fails, the dialog stays closed and the previous Model is kept.
    /// </summary>
    private async Task ShowUpdateGroupDialog(Guid groupId)
    {
        try
        {
            Model = await DevicesController.GetDeviceLocalGroup(groupId);
            await (_updateGroupDialog?.OpenDialog() ?? Task.CompletedTask);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<LocalGroups>(this, "GetLocalGroupError"));
        }
    }

    /// <summary>
    /// Data source for the members table: it fetches the group's members and every local user of
    /// the device, then keeps only users whose Id matches no member. For example, device users A, B
    /// and C with member B leave A and C in the dropdown; with no members at all, TrueForAll
    /// returns true and every user is offered.
    /// </summary>
    private async Task<DeviceLocalUserListItem[]> LoadData()
    {
        var usersInGroup = await DevicesController.GetDeviceLocalUserNamesForGroup(Model.Id);

        var allUsers = await DevicesController.GetDeviceLocalUsers(DeviceId);

        _localUsers = allUsers
            .Where(x => Array.TrueForAll(usersInGroup, y => y.Id != x.Id))
            .Select(x => new DropdownSelectorItem<string>(x.Id.ToString(), x.Name ?? string.Empty))
            .ToArray();

        // Only the members are returned to the table; the filtered candidates reach the dropdown
        // through _localUsers on the next render.
        return usersInGroup;
    }

    /// <summary>
    /// Submit handler of the edit form: it stamps LastUpdate, sends the whole Model and reports the
    /// result as a toast.
    /// </summary>
    private async Task UpdateLocalGroup()
    {
        try
        {
            _isLoading = true;

            // The time comes from the injected IClock, and LocalDateTime converts the UTC instant
            // into the local time zone of the running app before it is stored.
            Model.LastUpdate = Clock.GetCurrentInstant().ToDateTimeOffset().LocalDateTime;
            await DevicesController.UpdateLocalGroupCommand(Model);
            await Js.ToastSuccess(LocalizationHelper.Localize<LocalGroups>(this, "UpdateGroupSuccess"));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<LocalGroups>(this, "UpdateGroupError"));
        }
        finally
        {
            _isLoading = false;
            // Closing happens in finally, so the dialog closes after a failed save too; the edited
            // Model stays in memory until another group is opened.
            await (_updateGroupDialog?.Close() ?? Task.CompletedTask);
        }
    }

    /// <summary>
    /// Removes one user from the group after confirmation, then reloads only the nested member
    /// table, not the group grid.
    /// </summary>
    private async Task DeleteUserFromGroupClick(Guid groupId, Guid userId)
    {
        var confirm = await Js.Confirm(LocalizationHelper.Localize<LocalGroups>(this, "DeleteUserFromGroupMessage"));

        if (!confirm) return;

        try
        {
            var spinner = await Js.ShowSpinner();
            await using (spinner)
            {
                // The device id is sent along with the group and user ids.
                await DevicesController.DeleteUserFromGroupCommand(DeviceId, groupId, userId);
                await Js.ToastSuccess(LocalizationHelper.Localize<LocalGroups>(this,
                    "UserFromGroupSuccessfullyDeleted"));
                await (_usersInGroupTable?.Reload(true) ?? Task.CompletedTask);
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<LocalGroups>(this,
                "ErrorDeletingUserFromGroup"));
        }
    }

    /// <summary>
    /// Adds the user picked in the dropdown to the group whose Id is passed in, which is Model.Id
    /// at click time.
    /// </summary>
    private async Task AddUserToGroup(Guid groupId)
    {
        try
        {
            // With nothing selected, this returns inside the try, so finally still resets
            // _addingUserToGroup, which is harmless because it was never set.
            if (string.IsNullOrEmpty(_selectedUser)) return;
            _addingUserToGroup = true;

            var spinner = await Js.ShowSpinner();
            await using (spinner)
            {
                // Guid.Parse turns the dropdown value back into the user id; a value that is not a
                // Guid throws FormatException, which the catch shows as a toast.
                await DevicesController.AddUserToLocalGroupCommand(DeviceId, groupId, Guid.Parse(_selectedUser, CultureInfo.InvariantCulture));
                await Js.ToastSuccess(LocalizationHelper.Localize<LocalGroups>(this,
                    "UserSuccessfullyAddedToGroup"));
                await (_usersInGroupTable?.Reload(true) ?? Task.CompletedTask);

                // Cleared only after the add and reload succeed, so on failure the selection
                // remains for a retry.
                _selectedUser = null;
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e,
                LocalizationHelper.Localize<LocalGroups>(this, "ErrorAddingUserToGroup"));
        }
        finally
        {
            _addingUserToGroup = false;
        }
    }

    /// <summary>
    /// Sequence numbers are literal constants that Blazor's diffing uses to match frames between
    /// renders, so each must stay unique and fixed to its code position; gaps between them are
    /// allowed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<DeviceLocalGroupRow>>(0);
        builder.AddComponentParameter(1, "ShowInPanel", false);
        builder.AddComponentParameter(2, "FilterValueFormat", "{0}");
        builder.AddComponentParameter(3, "DefaultOrderByAsc", (Expression<Func<DeviceLocalGroupRow, object>>)(x => x.Name));
        // For each page request, the table's paging, sorting and filter state is merged with
        // Filter into a DeviceLocalGroupsPagedFilter, sent to the controller, and the result is
        // converted back into the table's paged data shape.
        builder.AddComponentParameter(4, "PagedData",
            new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<DeviceLocalGroupRow>>>(filter =>
                TableDataHelper.ForSimpleTable<DeviceLocalGroupRow>(
                    DevicesController.DeviceLocalGroupsPaged(TableDataHelper.ToDto<DeviceLocalGroupsPagedFilter>(filter, Filter)))));
        // Five columns: name as a link that opens the edit dialog, then description, last update,
        // status, and a delete action.
        builder.AddAttribute(5, "Columns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<SimpleColumn<DeviceLocalGroupRow>>(6);
            columns.AddComponentParameter(7, "Field", (Expression<Func<DeviceLocalGroupRow, object>>)(x => x.Name));
            columns.AddComponentParameter(8, "Sortable", true);
            columns.AddComponentParameter(9, "Filterable", true);
            columns.AddAttribute(10, "ChildContent", (RenderFragment<DeviceLocalGroupRow>)(context => cell =>
            {
                cell.OpenComponent<LinkButton>(11);
                // The lambda captures this row's context, so each link opens the dialog for its
                // own group Id.
                cell.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create(this, () => ShowUpdateGroupDialog(context.Id)));
                cell.AddAttribute(13, "ChildContent", (RenderFragment)(link => link.AddContent(14, context.Name)));
                cell.CloseComponent();
            }));
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<DeviceLocalGroupRow>>(16);
            columns.AddComponentParameter(17, "Field", (Expression<Func<DeviceLocalGroupRow, object>>)(x => x.Description));
            columns.AddComponentParameter(18, "Sortable", true);
            columns.AddComponentParameter(19, "Filterable", true);
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<DeviceLocalGroupRow>>(21);
            // Last update can be sorted but, unlike the text columns, has no Filterable flag set.
            columns.AddComponentParameter(22, "Field", (Expression<Func<DeviceLocalGroupRow, object>>)(x => x.LastUpdate));
            columns.AddComponentParameter(23, "Sortable", true);
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<DeviceLocalGroupRow>>(25);
            columns.AddComponentParameter(26, "Field", (Expression<Func<DeviceLocalGroupRow, object>>)(x => x.Status));
            columns.AddComponentParameter(27, "Sortable", true);
            columns.AddComponentParameter(28, "Filterable", true);
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<DeviceLocalGroupRow>>(30);
            columns.AddComponentParameter(31, "Title", LocalizationHelper.Localize<LocalGroups>(this, "Actions"));
            columns.AddAttribute(32, "ChildContent", (RenderFragment<DeviceLocalGroupRow>)(context => cell =>
            {
                cell.OpenComponent<LinkButton>(33);
                cell.AddComponentParameter(34, "IconClass", "far fa-trash-alt has-tooltip");
                cell.AddComponentParameter(35, "Title", LocalizationHelper.Localize<LocalGroups>(this, "Delete"));
                // The row name is passed along only so the confirmation message can show which
                // group will be deleted.
                cell.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create(this, () => DeleteGroupClick(context.Id, context.Name)));
                cell.CloseComponent();
            }));
            columns.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(37, value => _table = (SimpleTable<DeviceLocalGroupRow>)value);
        builder.CloseComponent();

        // The dialog's own OK and Cancel buttons are hidden; saving and closing go through the
        // SubmitButtonsPanel inside the form.
        builder.OpenComponent<ModalDialog>(39);
        builder.AddComponentParameter(40, "Title", LocalizationHelper.Localize<LocalGroups>(this, "EditLocalGroupModalTitle"));
        builder.AddComponentParameter(41, "ShowCloseButton", true);
        builder.AddComponentParameter(42, "ShowMessageBox", true);
        builder.AddComponentParameter(43, "ShowCancelButton", false);
        builder.AddComponentParameter(44, "ShowOkButton", false);
        builder.AddComponentParameter(45, "Width", "800px");
        builder.AddAttribute(46, "ChildContent", (RenderFragment)(dialog =>
        {
            dialog.OpenComponent<EditForm>(47);
            // Because ShowUpdateGroupDialog replaces the Model object, the next render hands
            // EditForm the newly loaded group.
            dialog.AddComponentParameter(48, "Model", Model);
            dialog.AddComponentParameter(49, "OnValidSubmit",
                EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, UpdateLocalGroup));
            // Only the description can be edited here; name, domain, security identifier, last
            // update and status are read-only text inputs.
            dialog.AddAttribute(50, "ChildContent", (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => form =>
            {
                form.OpenComponent<EditorWithLabelFor<string>>(51);
                form.AddComponentParameter(52, "For", (Expression<Func<string>>)(() => Model.Name));
                form.AddAttribute(53, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextInput<string>>(54);
                    editor.AddComponentParameter(55, "ReadOnly", true);
                    editor.AddComponentParameter(56, "Value", Model.Name);
                    editor.CloseComponent();
                }));
                form.CloseComponent();

                form.OpenComponent<EditorWithLabelFor<string>>(58);
                form.AddComponentParameter(59, "For", (Expression<Func<string>>)(() => Model.Domain));
                form.AddAttribute(60, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextInput<string>>(61);
                    editor.AddComponentParameter(62, "ReadOnly", true);
                    editor.AddComponentParameter(63, "Value", Model.Domain);
                    editor.CloseComponent();
                }));
                form.CloseComponent();

                form.OpenComponent<EditorWithLabelFor<string>>(65);
                form.AddComponentParameter(66, "For", (Expression<Func<string>>)(() => Model.Description));
                form.AddAttribute(67, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextAreaInput>(68);
                    editor.AddComponentParameter(69, "Value", Model.Description);
                    // Writes straight into Model.Description, which UpdateLocalGroup later sends
                    // to the server.
                    editor.AddComponentParameter(70, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, value => Model.Description = value));
                    editor.CloseComponent();
                }));
                form.CloseComponent();

                form.OpenComponent<EditorWithLabelFor<string>>(72);
                form.AddComponentParameter(73, "For", (Expression<Func<string>>)(() => Model.SecurityIdentifier));
                form.AddAttribute(74, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextInput<string>>(75);
                    editor.AddComponentParameter(76, "ReadOnly", true);
                    editor.AddComponentParameter(77, "Value", Model.SecurityIdentifier);
                    editor.CloseComponent();
                }));
                form.CloseComponent();

                form.OpenComponent<EditorWithLabelFor<DateTime>>(79);
                form.AddComponentParameter(80, "For", (Expression<Func<DateTime>>)(() => Model.LastUpdate));
                form.AddAttribute(81, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextInput<DateTime>>(82);
                    editor.AddComponentParameter(83, "ReadOnly", true);
                    // Shows the value loaded from the server; UpdateLocalGroup overwrites it with
                    // the current time just before saving.
                    editor.AddComponentParameter(84, "Value", Model.LastUpdate);
                    editor.CloseComponent();
                }));
                form.CloseComponent();

                form.OpenComponent<EditorWithLabelFor<string>>(86);
                form.AddComponentParameter(87, "For", (Expression<Func<string>>)(() => Model.Status));
                form.AddAttribute(88, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<TextInput<string>>(89);
                    editor.AddComponentParameter(90, "ReadOnly", true);
                    editor.AddComponentParameter(91, "Value", Model.Status);
                    editor.CloseComponent();
                }));
                form.CloseComponent();

                // Unlike the group grid, this table gets its rows from a Data delegate that
                // returns the full member array, not a paged callback.
                form.OpenComponent<SimpleTable<DeviceLocalUserListItem>>(93);
                form.AddComponentParameter(94, "ShowColumnVisibility", false);
                form.AddComponentParameter(95, "Title", LocalizationHelper.Localize<LocalGroups>(this, "UsersInGroupTableTitle"));
                form.AddComponentParameter(96, "IconClass", "fa fa-users");
                form.AddComponentParameter(97, "Data", new Func<Task<DeviceLocalUserListItem[]>>(LoadData));
                form.AddAttribute(98, "ActionsBar", (RenderFragment)(actions =>
                {
                    actions.OpenComponent<DropdownSelector<string>>(99);
                    // Cast to a nullable read-only list because _localUsers is null until LoadData
                    // has run.
                    actions.AddComponentParameter(100, "Items", (IReadOnlyList<DropdownSelectorItem<string>>?)_localUsers);
                    actions.AddComponentParameter(101, "ShowSearch", true);
                    actions.AddComponentParameter(102, "Class", "styled-as-input w-50");
                    actions.AddComponentParameter(103, "SelectedValue", _selectedUser);
                    actions.AddComponentParameter(104, "SelectedValueChanged",
                        EventCallback.Factory.Create<string>(this, value => _selectedUser = value));
                    actions.CloseComponent();

                    actions.OpenComponent<Button>(106);
                    actions.AddComponentParameter(107, "IconClass", "fas fa-plus");
                    // Model.Id is read when the button is clicked, so it targets whichever group
                    // the dialog currently holds.
                    actions.AddComponentParameter(108, "OnClick", EventCallback.Factory.Create(this, () => AddUserToGroup(Model.Id)));
                    // Shows the button's loading state while AddUserToGroup is running.
                    actions.AddComponentParameter(109, "IsLoading", _addingUserToGroup);
                    actions.AddAttribute(110, "ChildContent", (RenderFragment)(button =>
                        button.AddContent(111, LocalizationHelper.Localize<LocalGroups>(this, "AddUserToGroup"))));
                    actions.CloseComponent();
                }));
                form.AddAttribute(112, "Columns", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<SimpleColumn<DeviceLocalUserListItem>>(113);
                    columns.AddComponentParameter(114, "Field", (Expression<Func<DeviceLocalUserListItem, object>>)(x => x.Name));
                    columns.AddComponentParameter(115, "Sortable", true);
                    columns.AddComponentParameter(116, "Filterable", true);
                    columns.CloseComponent();

                    columns.OpenComponent<SimpleColumn<DeviceLocalUserListItem>>(118);
                    columns.AddComponentParameter(119, "Title", LocalizationHelper.Localize<LocalGroups>(this, "Actions"));
                    columns.AddAttribute(120, "ChildContent", (RenderFragment<DeviceLocalUserListItem>)(usersContext => cell =>
                    {
                        cell.OpenComponent<LinkButton>(121);
                        cell.AddComponentParameter(122, "IconClass", "far fa-trash-alt has-tooltip");
                        cell.AddComponentParameter(123, "Title", LocalizationHelper.Localize<LocalGroups>(this, "Delete"));
                        cell.AddComponentParameter(124, "OnClick",
                            EventCallback.Factory.Create(this, () => DeleteUserFromGroupClick(Model.Id, usersContext.Id)));
                        cell.CloseComponent();
                    }));
                    columns.CloseComponent();
                }));
                // This captured reference lets the add and remove handlers reload the member list.
                form.AddComponentReferenceCapture(125, value => _usersInGroupTable = (SimpleTable<DeviceLocalUserListItem>)value);
                form.CloseComponent();

                form.OpenComponent<SubmitButtonsPanel>(127);
                form.AddComponentParameter(128, "ShowSaveButton", true);
                form.AddComponentParameter(129, "ShowCancelAndExitButton", true);
                form.AddComponentParameter(130, "IsSaveLoading", _isLoading);
                // Closes without saving; any description edits stay in Model until another group
                // is loaded.
                form.AddComponentParameter(131, "OnCancelAndExitClick",
                    EventCallback.Factory.Create(this, () => _updateGroupDialog?.Close() ?? Task.CompletedTask));
                form.CloseComponent();
            }));
            dialog.CloseComponent();
        }));
        // Captures the dialog so ShowUpdateGroupDialog can open it and the save and cancel paths
        // can close it.
        builder.AddComponentReferenceCapture(132, value => _updateGroupDialog = (ModalDialog)value);
        builder.CloseComponent();
    }
}
