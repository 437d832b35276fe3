/*
 * Lets a user's system album policies be listed, added, renamed, retyped and deleted through a
 * table built in code rather than markup. BuildRenderTree draws a SimpleTable whose rows come from
 * PoliciesController.GetSystemAlbums for UserId, then a form for a new album. Row buttons call
 * StartEditAlbum, UpdateAlbum, StopEditAlbum and DeleteAlbum, and the form button calls
 * AddNewAlbum. Two pieces of state are shared. CurrentUpdateValue marks the edited row by Key and
 * receives its inputs, and CurrentAddValue collects the new album's inputs. Each server call shows
 * a spinner, reloads the table through the captured _table reference and turns a failure into a
 * localized toast.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;

public class SystemAlbumsEditor : ComponentBase
{
    /// <summary>
    /// The controller used for managing system albums.
    /// </summary>
    [Inject]
    protected IDocumentationPoliciesController PoliciesController { get; set; } = null!;

    /// <inheritdoc cref="IconsService"/>
    [Inject]
    protected IconsService Icons { get; set; } = null!;

    [Inject]
    protected IJSRuntime JS { get; set; } = null!;

    /// <inheritdoc cref="ISimpleTable"/>
    private ISimpleTable _table = null!;

    /// <summary>
    /// User id.
    /// </summary>
    [Parameter]
    public int UserId { get; set; }

    /// <summary>
    /// Values for creation of new system album.
    /// </summary>
    protected SystemAlbumPolicyUi CurrentAddValue { get; set; } = new();

    /// <summary>
    /// Values for editing of selected system album.
    /// </summary>
    protected SystemAlbumPolicyUi? CurrentUpdateValue { get; set; }

    /// <summary>
    /// Starts editing value.
    /// </summary>
    private void StartEditAlbum(SystemAlbumPolicyUi value)
    {
        // Keeps a reference to the row object rather than a copy, so the name and type inputs
        // write straight into it. Only one row is editable at a time, because starting another
        // edit replaces this reference.
        CurrentUpdateValue = value;
    }

    /// <summary>
    /// Stops editing value
    /// </summary>
    private void StopEditAlbum()
    {
        CurrentUpdateValue = null;
    }

    /// <summary>
    /// Update value
    /// </summary>
    private async Task UpdateAlbum()
    {
        if (CurrentUpdateValue == null)
            return;

        try
        {
            // The spinner is disposed when the try block is left, whether normally or by an
            // exception, so it is already gone when the error toast is raised.
            await using var spinner = await JsHelper.ShowSpinner(JS);
            await PoliciesController.UpdateSystemAlbum(UserId, CurrentUpdateValue);
            // Reloading brings the rows back through the Data loader, so the table shows what the
            // server now holds instead of the locally edited object.
            await _table.Reload(true);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e, LocalizationHelper.Localize<SystemAlbumsEditor>(this,
                @"Message_AlbumUpdateFailed"), 5000);
        }

        // Runs after the catch as well, so edit mode ends even when the update fails.
        StopEditAlbum();
    }

    /// <summary>
    /// Adds new value
    /// </summary>
    private async Task AddNewAlbum()
    {
        try
        {
            await using var spinner = await JsHelper.ShowSpinner(JS);
            await PoliciesController.AddSystemAlbum(UserId, CurrentAddValue);
            // Reset only after AddSystemAlbum returns without throwing. On failure the form keeps
            // what the user typed, so they can retry.
            CurrentAddValue = new SystemAlbumPolicyUi();
            await _table.Reload(true);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e, LocalizationHelper.Localize<SystemAlbumsEditor>(this,
                @"Message_AlbumCreateFailed"), 5000);
        }
    }

    /// <summary>
    /// Deletes album.
    /// </summary>
    private async Task DeleteAlbum(string key)
    {
        // Continues only if the browser confirmation returns true. Cancelling returns before any
        // reload or server call.
        if (!await JS.Confirm(LocalizationHelper.Localize<SystemAlbumsEditor>(this,
            @"Message_ConfirmDeleteAlbum")))
            return;

        await _table.Reload(true);

        try
        {
            await using var spinner = await JsHelper.ShowSpinner(JS);
            await PoliciesController.DeleteSystemAlbum(UserId, key);
            await _table.Reload(true);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e, LocalizationHelper.Localize<SystemAlbumsEditor>(this,
                @"Message_AlbumDeleteFailed"), 5000);
        }

        // Clears edit mode whatever the outcome, which also drops an edit that was left open on
        // the deleted row.
        StopEditAlbum();
    }

    private bool IsLineInEditMode(string key)
    {
        // Rows are matched by Key. With no row in edit mode the right side is null, so only a row
        // with a null key could match.
        return key == CurrentUpdateValue?.Key;
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals, each used once in this method, so Blazor's diffing
        // can pair frames across renders. A new frame needs a number that is not already used
        // here.
        builder.OpenComponent<SimpleTable<SystemAlbumPolicyUi>>(0);
        // The table receives a loader rather than data, so its rows always come from
        // GetSystemAlbums for UserId as it is when the table invokes the loader.
        builder.AddComponentParameter(1, "Data",
            new Func<Task<SystemAlbumPolicyUi[]>>(async () => await PoliciesController.GetSystemAlbums(UserId)));
        builder.AddComponentParameter(2, "DefaultOrderByAsc",
            (Expression<Func<SystemAlbumPolicyUi, object>>)(x => x.Name));
        builder.AddComponentParameter(3, "ShowColumnVisibility", false);
        builder.AddComponentParameter(4, "ShowInPanel", false);
        builder.AddComponentParameter(5, "ShowPager", false);
        builder.AddComponentParameter(6, "ShowPageSize", false);
        // Builds four columns: edit controls, name, type and delete. The name and type cells
        // switch to inputs only for the row in edit mode.
        builder.AddAttribute(7, "Columns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<SimpleColumn<SystemAlbumPolicyUi>>(8);
            columns.AddComponentParameter(9, "Title",
                LocalizationHelper.Localize<SystemAlbumsEditor>(this, @"Column_Edit"));
            columns.AddComponentParameter(10, "ChildContent", (RenderFragment<SystemAlbumPolicyUi>)(context => row =>
            {
                // The row being edited gets Cancel and Save buttons. Every other row gets an Edit
                // button that passes its own row object to StartEditAlbum.
                if (IsLineInEditMode(context.Key))
                {
                    row.OpenComponent<Button>(11);
                    row.AddComponentParameter(12, "IconClass", Icons.Class(IconUi.Cancel, IconSize.Normal));
                    row.AddComponentParameter(13, "Style", ButtonStyle.Default);
                    row.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create(this, StopEditAlbum));
                    row.CloseComponent();

                    row.OpenComponent<Button>(15);
                    row.AddComponentParameter(16, "IconClass", Icons.Class(IconUi.Save, IconSize.Normal));
                    row.AddComponentParameter(17, "Style", ButtonStyle.Primary);
                    row.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create(this, UpdateAlbum));
                    row.AddComponentParameter(19, "Disabled", CurrentUpdateValue == null);
                    row.CloseComponent();
                    return;
                }

                row.OpenComponent<Button>(20);
                row.AddComponentParameter(21, "IconClass", Icons.Class(IconUi.Edit, IconSize.Normal));
                row.AddComponentParameter(22, "OnClick",
                    EventCallback.Factory.Create(this, () => StartEditAlbum(context)));
                row.CloseComponent();
            }));
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<SystemAlbumPolicyUi>>(23);
            columns.AddComponentParameter(24, "Title",
                LocalizationHelper.Localize<SystemAlbumsEditor>(this, @"Column_SystemAlbumName"));
            columns.AddComponentParameter(25, "ChildContent", (RenderFragment<SystemAlbumPolicyUi>)(context => row =>
            {
                // CurrentUpdateValue is tested first so that it can be dereferenced below. The
                // test also stops a row with a null Key from being treated as edited when no edit
                // is open.
                if (CurrentUpdateValue != null && IsLineInEditMode(context.Key))
                {
                    // Held in a local, so the ValueChanged lambda keeps writing to the object that
                    // was being edited at render time even if CurrentUpdateValue is reassigned
                    // later.
                    var editedValue = CurrentUpdateValue;
                    row.OpenComponent<TextInput<string>>(26);
                    row.AddComponentParameter(27, "Immediate", true);
                    row.AddComponentParameter(28, "Value", editedValue.Name);
                    row.AddComponentParameter(29, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, value => editedValue.Name = value));
                    row.CloseComponent();
                    return;
                }

                row.AddContent(30, context.Name);
            }));
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<SystemAlbumPolicyUi>>(31);
            columns.AddComponentParameter(32, "Title",
                LocalizationHelper.Localize<SystemAlbumsEditor>(this, @"Column_SystemAlbumType"));
            columns.AddComponentParameter(33, "ChildContent", (RenderFragment<SystemAlbumPolicyUi>)(context => row =>
            {
                if (CurrentUpdateValue != null && IsLineInEditMode(context.Key))
                {
                    var editedValue = CurrentUpdateValue;
                    row.OpenComponent<DropdownEnum<SystemAlbumType>>(34);
                    row.AddComponentParameter(35, "Value", editedValue.Type);
                    row.AddComponentParameter(36, "ValueChanged",
                        EventCallback.Factory.Create<SystemAlbumType?>(this, value => editedValue.Type = value));
                    row.CloseComponent();
                    return;
                }

                // Outside edit mode the cell shows the enum value's own text, not a localized
                // label.
                row.AddContent(37, context.Type);
            }));
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<SystemAlbumPolicyUi>>(38);
            columns.AddComponentParameter(39, "ChildContent", (RenderFragment<SystemAlbumPolicyUi>)(context => row =>
            {
                row.OpenComponent<Button>(40);
                row.AddComponentParameter(41, "IconClass", Icons.Class(IconUi.Delete, IconSize.Normal));
                row.AddComponentParameter(42, "Style", ButtonStyle.Danger);
                row.AddComponentParameter(43, "OnClick",
                    EventCallback.Factory.Create(this, () => DeleteAlbum(context.Key)));
                row.CloseComponent();
            }));
            columns.CloseComponent();
        }));
        // Casts the rendered SimpleTable to ISimpleTable and stores it in _table, which the add,
        // update and delete handlers use for Reload.
        builder.AddComponentReferenceCapture(44, value => _table = (ISimpleTable)value);
        builder.CloseComponent();

        // The new-album form sits below the table. Its two inputs write into CurrentAddValue,
        // which AddNewAlbum sends exactly as it stands.
        builder.OpenElement(45, "div");

        builder.OpenComponent<EditorWithLabel>(46);
        builder.AddComponentParameter(47, "ForAttr", "new-album-input");
        builder.AddComponentParameter(48, "Label",
            LocalizationHelper.Localize<SystemAlbumsEditor>(this, @"Label_NewAlbumName"));
        builder.AddAttribute(49, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TextInput<string>>(50);
            content.AddComponentParameter(51, "Immediate", true);
            content.AddComponentParameter(52, "Id", "new-album-input");
            content.AddComponentParameter(53, "Value", CurrentAddValue.Name);
            content.AddComponentParameter(54, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => CurrentAddValue.Name = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabel>(55);
        builder.AddComponentParameter(56, "ForAttr", "new-album-input");
        builder.AddComponentParameter(57, "Label",
            LocalizationHelper.Localize<SystemAlbumsEditor>(this, @"Label_NewAlbumType"));
        builder.AddAttribute(58, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<DropdownEnum<SystemAlbumType>>(59);
            content.AddComponentParameter(60, "Value", CurrentAddValue.Type);
            content.AddComponentParameter(61, "ValueChanged",
                EventCallback.Factory.Create<SystemAlbumType?>(this, value => CurrentAddValue.Type = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<Button>(62);
        builder.AddComponentParameter(63, "IconClass", Icons.Class(IconUi.Add, IconSize.Normal));
        builder.AddComponentParameter(64, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(65, "OnClick", EventCallback.Factory.Create(this, AddNewAlbum));
        builder.AddAttribute(66, "ChildContent", (RenderFragment)(content =>
            content.AddContent(67, LocalizationHelper.Localize<SystemAlbumsEditor>(this, @"Button_Add"))));
        builder.CloseComponent();

        builder.CloseElement();
    }
}
