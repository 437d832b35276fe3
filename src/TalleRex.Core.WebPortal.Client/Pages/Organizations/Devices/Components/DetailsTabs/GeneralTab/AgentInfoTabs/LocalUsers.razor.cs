/*
 * Renders a device's local user accounts as a paged, sortable table, plus a modal dialog for
 * editing one account, all built in C# through RenderTreeBuilder instead of markup. The table
 * pulls each page from DevicesController.DeviceLocalUsersPaged with a filter scoped to DeviceId.
 * Clicking a local account's name loads its group names and record into the shared Model, then
 * opens the dialog, whose form fields read from and write to that Model. Saving, setting a
 * password and deleting all send commands through the controller and report the outcome as toasts.
 * The captured _table and _updateUserDialog references are assigned only during rendering, so
 * every handler that uses them depends on the first render having completed.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;

/// <summary>
/// Derives from ComponentBase and overrides BuildRenderTree directly, so every sequence number
/// below is a hard-coded constant that the renderer uses to diff successive renders.
/// </summary>
public class LocalUsers : ComponentBase
{
    /// <summary>
    /// Every data load and every command in this component goes through this service.
    /// </summary>
    [Inject]
    public IDevicesController DevicesController { get; set; }
    /// <summary>
    /// Used for the confirm prompt, the spinner and the success and error toasts.
    /// </summary>
    [Inject]
    public IJSRuntime Js { get; set; }

    /// <summary>
    /// Copied into Filter, so it limits the table to this device's users.
    /// </summary>
    [Parameter]
    public int DeviceId { get; set; }
    /// <summary>
    /// Used only as the UserId handed to the password component.
    /// </summary>
    [Parameter]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Assigned by the table's reference capture during render and null before then; Reload and
    /// ToggleDetailsRow are called on it.
    /// </summary>
    private SimpleTable<DeviceLocalUserUi> _table;
    private SimpleTable<DeviceLocalUserUi> Table => _table;
    /// <summary>
    /// Starts as an empty instance so the edit form can render before any user is chosen.
    /// ShowUpdateUserDialog replaces the whole object, and the next render binds the form to the
    /// new instance.
    /// </summary>
    private DeviceLocalUserUi Model { get; set; } = new();
    private ModalDialog _updateUserDialog;
    /// <summary>
    /// Stays null until a dialog has been opened; while it is null the member-of panel renders
    /// nothing.
    /// </summary>
    private string[]? _userMemberOf;

    /// <summary>
    /// A new filter is built on every access, so it always carries the current DeviceId; paging and
    /// sorting values are merged in later by ToDto.
    /// </summary>
    private DeviceLocalUsersPagedFilter Filter => new()
    {
        DeviceId = DeviceId,
    };


    /// <summary>
    /// The user's name is inserted into the localized confirmation template with string.Format; if
    /// the prompt is declined, nothing is sent.
    /// </summary>
    private async Task DeleteUserClick(Guid id, string name)
    {
        if (await JsHelper.Confirm(Js, string.Format(LocalizationHelper.Localize<LocalUsers>(this, "DeleteUserMessage"), name)))
        {
            try
            {
                // The await using disposes the spinner when the try block exits, including when
                // the delete throws, before the catch shows its toast.
                await using var spinner = await JsHelper.ShowSpinner(Js);
                await DevicesController.DeleteLocalUserCommand(id);
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<LocalUsers>(this, "UserSuccessfullyDeleted"));
                // Reloads the table so the deleted row disappears; this runs only after the delete
                // and the success toast have completed.
                await Table.Reload(true);
            }
            catch (Exception e)
            {
                // A failure in the delete, the toast or the reload is shown as a toast and is not
                // rethrown.
                await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<LocalUsers>(this, "ErrorDeletingUser"));
            }
        }
    }

    /// <summary>
    /// Loads group names before the user record. If the second call throws, _userMemberOf already
    /// holds the new groups while Model keeps the previous user, and the dialog is not opened.
    /// </summary>
    private async Task ShowUpdateUserDialog(Guid userId)
    {
        try
        {
            _userMemberOf = await DevicesController.GetDeviceLocalGroupNamesForUser(userId);
            Model = await DevicesController.GetDeviceLocalUser(userId);
            // Opens only after both fields are assigned, so the dialog's first render shows the
            // loaded data.
            await _updateUserDialog.OpenDialog();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<LocalUsers>(this, "GetLocalUserError"));
        }
    }


    /// <summary>
    /// Passed to the submit panel as IsSaveLoading so the save button shows progress while the
    /// update runs.
    /// </summary>
    private bool _isLoading;
    /// <summary>
    /// Wired as the edit form's OnValidSubmit, so it runs only when form validation passes.
    /// </summary>
    private async Task UpdateLocalUser()
    {
        try
        {
            _isLoading = true;
            // LastUpdate is stamped with local time here, while SetUserPassword stamps
            // LastPasswordSet with UTC.
            Model.LastUpdate = DateTime.Now;
            await DevicesController.UpdateLocalUserCommand(Model);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<LocalUsers>(this, "UpdateUserSuccess"));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<LocalUsers>(this, "UpdateUserError"));
        }
        finally
        {
            _isLoading = false;
            // The finally block clears the loading flag and closes the dialog whether the update
            // succeeded or failed.
            await _updateUserDialog.Close();
        }
    }

    /// <summary>
    /// Called from the password panel's button with Model.Id. It does not close the dialog, so the
    /// user can keep editing afterwards.
    /// </summary>
    private async Task SetUserPassword(Guid userId)
    {
        try
        {
            // The reset command is sent only when a password has been entered. With a null
            // password the reset is skipped, but LastPasswordSet is still stamped and the update
            // is still sent.
            if (Model.Password != null)
            {
                await DevicesController.ResetPasswordLocalUserCommand(userId, Model.Password);
            }

            Model.LastPasswordSet = DateTime.UtcNow;
            Model.LastUpdate = DateTime.Now;

            // Sends the whole Model, so any unsaved field edits in the form are saved along with
            // the password timestamps.
            await DevicesController.UpdateLocalUserCommand(Model);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<LocalUsers>(this, "UpdatePasswordSuccess"));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<LocalUsers>(this, "UpdatePasswordError"));
        }
    }

    /// <summary>
    /// Emits two sibling components: the table, using sequence numbers 0 to 5, and the edit dialog,
    /// using 6 to 14.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<DeviceLocalUserUi>>(0);
        builder.AddComponentParameter(1, "ShowInPanel", false);
        // The table passes in its own paging filter. ToDto merges it into a
        // DeviceLocalUsersPagedFilter seeded from Filter, and ForSimpleTable converts the
        // controller's result into the table's paged data type.
        builder.AddComponentParameter(2, "PagedData", new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<DeviceLocalUserUi>>>(filter =>
            TableDataHelper.ForSimpleTable<DeviceLocalUserUi>(
                DevicesController.DeviceLocalUsersPaged(TableDataHelper.ToDto<DeviceLocalUsersPagedFilter>(filter, Filter)))));
        builder.AddAttribute(3, "Columns", (RenderFragment)BuildColumns);
        // The details row renders LocalUsersDetails for that row's Id; LastLoginTemplate toggles
        // it open and closed.
        builder.AddAttribute(4, "Details", (RenderFragment<DeviceLocalUserUi>)(user => details =>
        {
            details.OpenComponent<LocalUsersDetails>(0);
            details.AddComponentParameter(1, "LocalUserId", user.Id);
            details.CloseComponent();
        }));
        // This capture is the only place _table is assigned.
        builder.AddComponentReferenceCapture(5, value => _table = (SimpleTable<DeviceLocalUserUi>)value);
        builder.CloseComponent();

        builder.OpenComponent<ModalDialog>(6);
        builder.AddComponentParameter(7, "Title", LocalizationHelper.Localize<LocalUsers>(this, "EditLocalUserModalTitle"));
        builder.AddComponentParameter(8, "ShowCloseButton", true);
        builder.AddComponentParameter(9, "ShowMessageBox", true);
        // The dialog's own Cancel and OK buttons are hidden because the form renders its own save
        // and cancel buttons through SubmitButtonsPanel.
        builder.AddComponentParameter(10, "ShowCancelButton", false);
        builder.AddComponentParameter(11, "ShowOkButton", false);
        builder.AddComponentParameter(12, "Width", "800px");
        builder.AddAttribute(13, "ChildContent", (RenderFragment)BuildEditForm);
        builder.AddComponentReferenceCapture(14, value => _updateUserDialog = (ModalDialog)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Every column added through AddColumn reuses sequence numbers 10 to 14, and the renderer
    /// treats this the same way as output from a loop. The Actions column uses 20 to 22. All seven
    /// field columns are sortable; only LastLogin and LastPasswordSet are not filterable.
    /// </summary>
    private void BuildColumns(RenderTreeBuilder builder)
    {
        AddColumn(builder, x => x.Name, true, NameTemplate);
        AddColumn(builder, x => x.FullName, true);
        AddColumn(builder, x => x.Description, true);
        AddColumn(builder, x => x.LastLogin, false, LastLoginTemplate);
        AddColumn(builder, x => x.LastPasswordSet, false);
        AddColumn(builder, x => x.Status, true);
        AddColumn(builder, x => x.LocalAccount, true);

        builder.OpenComponent<SimpleColumn<DeviceLocalUserUi>>(20);
        builder.AddComponentParameter(21, "Title", LocalizationHelper.Localize<LocalUsers>(this, "Actions"));
        builder.AddComponentParameter(22, "Template", (RenderFragment<DeviceLocalUserUi>)ActionsTemplate);
        builder.CloseComponent();
    }

    /// <summary>
    /// Filterable and Template are added only when requested, so columns that omit them keep
    /// SimpleColumn's defaults for those parameters.
    /// </summary>
    private static void AddColumn(RenderTreeBuilder builder, Expression<Func<DeviceLocalUserUi, object>> field, bool filterable,
        RenderFragment<DeviceLocalUserUi> template = null)
    {
        builder.OpenComponent<SimpleColumn<DeviceLocalUserUi>>(10);
        builder.AddComponentParameter(11, "Field", field);
        builder.AddComponentParameter(12, "Sortable", true);
        if (filterable)
        {
            builder.AddComponentParameter(13, "Filterable", true);
        }
        if (template != null)
        {
            builder.AddComponentParameter(14, "Template", template);
        }
        builder.CloseComponent();
    }

    /// <summary>
    /// For a local account, the name is a link that opens the edit dialog for that user's Id; any
    /// other account shows its Caption as plain text. Online users also get a green circle icon
    /// after the name.
    /// </summary>
    private RenderFragment NameTemplate(DeviceLocalUserUi user) => builder =>
    {
        if (user.LocalAccount)
        {
            builder.OpenComponent<LinkButton>(0);
            builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create(this, () => ShowUpdateUserDialog(user.Id)));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, user.Name)));
            builder.CloseComponent();
        }
        else
        {
            builder.AddContent(3, user.Caption);
        }

        if (user.IsOnline)
        {
            builder.AddMarkupContent(4, "<i class=\"fas fa-circle fa-lg text-success ml-2\"></i>");
        }
    };

    /// <summary>
    /// The link text is LastLogin, or the localized "Unknown" when LastLogin is null; clicking the
    /// link toggles the row's details.
    /// </summary>
    private RenderFragment LastLoginTemplate(DeviceLocalUserUi user) => builder =>
    {
        builder.OpenComponent<LinkButton>(0);
        builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create(this, () => _table.ToggleDetailsRow(user)));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, user?.LastLogin?.ToString() ?? LocalizationHelper.Localize<LocalUsers>(this, "Unknown"))));
        builder.CloseComponent();
    };

    /// <summary>
    /// Only local accounts get a delete button; for other accounts this cell is empty.
    /// </summary>
    private RenderFragment ActionsTemplate(DeviceLocalUserUi user) => builder =>
    {
        if (user.LocalAccount)
        {
            builder.OpenComponent<LinkButton>(0);
            builder.AddComponentParameter(1, "IconClass", "far fa-trash-alt has-tooltip");
            builder.AddComponentParameter(2, "Title", LocalizationHelper.Localize<LocalUsers>(this, "Delete"));
            builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create(this, () => DeleteUserClick(user.Id, user.Name)));
            builder.CloseComponent();
        }
    };

    /// <summary>
    /// Model is passed again on each render, so the form follows the instance that
    /// ShowUpdateUserDialog assigned. The child content ignores the EditContext it is given.
    /// </summary>
    private void BuildEditForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "Model", Model);
        builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, UpdateLocalUser));
        builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormFields));
        builder.CloseComponent();
    }

    /// <summary>
    /// Name, Domain, LastLogin, LastPasswordSet and Status are read-only. ReadOnlyInput captures
    /// each value when the fragment is built, so the displayed text reflects Model as it was at
    /// that render.
    /// </summary>
    private void BuildFormFields(RenderTreeBuilder builder)
    {
        AddEditor(builder, () => Model.Name, ReadOnlyInput(Model.Name));
        AddEditor(builder, () => Model.Domain, ReadOnlyInput(Model.Domain));
        AddEditor(builder, () => Model.FullName, input =>
        {
            input.OpenComponent<TextInput<string>>(0);
            input.AddComponentParameter(1, "Value", Model.FullName);
            // Binding is written out by hand: Value reads from Model, and ValueChanged writes the
            // edited text straight back into Model.
            input.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.FullName = value));
            input.CloseComponent();
        });
        AddEditor(builder, () => Model.Description, input =>
        {
            input.OpenComponent<TextAreaInput>(0);
            input.AddComponentParameter(1, "Value", Model.Description);
            input.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Description = value));
            input.CloseComponent();
        });
        // Each checkbox gets the field expression, the current value and a setter that writes back
        // into Model.
        AddCheckBox(builder, () => Model.PasswordExpired, Model.PasswordExpired, value => Model.PasswordExpired = value);
        AddCheckBox(builder, () => Model.UseCannotChangePassword, Model.UseCannotChangePassword, value => Model.UseCannotChangePassword = value);
        AddCheckBox(builder, () => Model.PasswordNeverExpires, Model.PasswordNeverExpires, value => Model.PasswordNeverExpires = value);
        AddCheckBox(builder, () => Model.Disabled, Model.Disabled, value => Model.Disabled = value);
        AddCheckBox(builder, () => Model.Lockout, Model.Lockout, value => Model.Lockout = value);
        AddEditor(builder, () => Model.LastLogin, ReadOnlyInput(Model.LastLogin));
        AddEditor(builder, () => Model.LastPasswordSet, ReadOnlyInput(Model.LastPasswordSet));
        AddEditor(builder, () => Model.Status, ReadOnlyInput(Model.Status));

        builder.OpenComponent<CollapsedPanel>(10);
        builder.AddAttribute(11, "Header", (RenderFragment)(header =>
            header.AddContent(0, LocalizationHelper.Localize<LocalUsers>(this, "PasswordPanelHeader"))));
        builder.AddAttribute(12, "Body", (RenderFragment)BuildPasswordPanel);
        builder.CloseComponent();

        builder.OpenComponent<CollapsedPanel>(13);
        builder.AddAttribute(14, "Header", (RenderFragment)(header =>
            header.AddContent(0, LocalizationHelper.Localize<LocalUsers>(this, "MemberOfPanelHeader"))));
        builder.AddAttribute(15, "Body", (RenderFragment)BuildMemberOfPanel);
        builder.CloseComponent();

        // Cancel closes the dialog without reverting Model, so unsaved edits remain in Model until
        // the next ShowUpdateUserDialog replaces it.
        builder.OpenComponent<SubmitButtonsPanel>(16);
        builder.AddComponentParameter(17, "ShowSaveButton", true);
        builder.AddComponentParameter(18, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(19, "IsSaveLoading", _isLoading);
        builder.AddComponentParameter(20, "OnCancelAndExitClick", EventCallback.Factory.Create(this, () => _updateUserDialog.Close()));
        builder.CloseComponent();
    }

    /// <summary>
    /// The Password and ConfirmPassword expressions give the password component access to the Model
    /// properties it binds to, alongside their values and change callbacks.
    /// </summary>
    private void BuildPasswordPanel(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PasswordComponentFor>(0);
        builder.AddComponentParameter(1, "UserId", (int?)OrgItemId);
        builder.AddComponentParameter(2, "PasswordPolicyType", PasswordPolicyType.OrganizationUser);
        builder.AddComponentParameter(3, "IsPasswordGenerate", true);
        builder.AddComponentParameter(4, "Password", Model.Password);
        builder.AddComponentParameter(5, "PasswordChanged", EventCallback.Factory.Create<string>(this, value => Model.Password = value));
        builder.AddComponentParameter(6, "PasswordExpression", (Expression<Func<string>>)(() => Model.Password));
        builder.AddComponentParameter(7, "ConfirmPassword", Model.ConfirmPassword);
        builder.AddComponentParameter(8, "ConfirmPasswordChanged", EventCallback.Factory.Create<string>(this, value => Model.ConfirmPassword = value));
        builder.AddComponentParameter(9, "ConfirmPasswordExpression", (Expression<Func<string>>)(() => Model.ConfirmPassword));
        builder.CloseComponent();

        // Type Button keeps this click from submitting the edit form, so setting a password runs
        // separately from the form's save.
        builder.OpenComponent<Button>(10);
        builder.AddComponentParameter(11, "Type", ButtonType.Button);
        builder.AddComponentParameter(12, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(13, "IconClass", "fas fa-sync");
        builder.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create(this, () => SetUserPassword(Model.Id)));
        builder.AddAttribute(15, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize<LocalUsers>(this, "SetUserPasswordButton"))));
        builder.CloseComponent();
    }

    /// <summary>
    /// Each group name becomes one list item; an empty array renders an empty list inside the
    /// label.
    /// </summary>
    private void BuildMemberOfPanel(RenderTreeBuilder builder)
    {
        if (_userMemberOf != null)
        {
            builder.OpenComponent<EditorWithLabel>(0);
            builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<LocalUsers>(this, "MemberOfLabel"));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(0, "ul");
                foreach (string group in _userMemberOf)
                {
                    content.OpenElement(1, "li");
                    content.AddContent(2, group);
                    content.CloseElement();
                }
                content.CloseElement();
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Wraps the given input fragment in EditorWithLabelFor and passes the field expression as its
    /// For parameter.
    /// </summary>
    private static void AddEditor<T>(RenderTreeBuilder builder, Expression<Func<T>> field, RenderFragment input)
    {
        builder.OpenComponent<EditorWithLabelFor<T>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddAttribute(2, "ChildContent", input);
        builder.CloseComponent();
    }

    private static RenderFragment ReadOnlyInput<T>(T value) => builder =>
    {
        builder.OpenComponent<TextInput<T>>(0);
        builder.AddComponentParameter(1, "ReadOnly", true);
        builder.AddComponentParameter(2, "Value", value);
        builder.CloseComponent();
    };

    /// <summary>
    /// Instance rather than static because EventCallback.Factory.Create uses this component as the
    /// callback's receiver.
    /// </summary>
    private void AddCheckBox(RenderTreeBuilder builder, Expression<Func<bool>> field, bool value, Action<bool> changed)
    {
        builder.OpenComponent<CheckBoxFor<bool>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "Value", value);
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create(this, changed));
        builder.CloseComponent();
    }
}
