/*
 * Lets a user see and edit which organization users have remote access to one device.
 * OnInitializedAsync reads the current user's add and remove permissions, which enable or disable
 * the buttons. The table calls LoadData, which fetches the device's users into _collectionUsers
 * and derives _filteredOrgUsers for the add dropdown from a cached organization user list. The add
 * and remove handlers edit _collectionUsers in memory, then SaveChanges sends the whole list and
 * reloads the table, which runs LoadData again and rebuilds both lists.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;

/// <summary>
/// Remote Access Tab Page
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
public class RemoteAccess : ComponentBase
{
    /// <summary>
    /// List of Collection Users
    /// </summary>
    private List<OrganizationUserUi> _collectionUsers = new List<OrganizationUserUi>();

    /// <summary>
    /// All Organization Users
    /// </summary>
    private OrganizationUserUi[] _allOrgUsers;

    /// <summary>
    /// Organization Users not yet in the collection
    /// </summary>
    private OrganizationUserUi[] _filteredOrgUsers;

    /// <summary>
    /// Authorization Data
    /// </summary>
    private bool _allowAdd;

    /// <summary>
    /// Authorization Data
    /// </summary>
    private bool _allowRemove;

    /// <summary>
    /// Table
    /// </summary>
    private SimpleTable<OrganizationUserUi> _table;

    /// <summary>
    /// Account Ids of new users
    /// </summary>
    private int[] _accountIdsToAdd = Array.Empty<int>();

    /// <summary>
    /// Rds Collections API Client
    /// </summary>
    [Inject]
    protected IRdsCollectionController RdsController { get; set; }

    /// <summary>
    /// Devices API Client
    /// </summary>
    [Inject]
    protected IDevicesController Controller { get; set; }

    /// <summary>
    /// JS Interop
    /// </summary>
    [Inject]
    protected IJSRuntime JS { get; set; }

    /// <summary>
    /// Auth State Provider
    /// </summary>
    [Inject]
    public AuthStateProvider AuthStateProvider { get; set; }

    /// <summary>
    /// Icons Service
    /// </summary>
    [Inject]
    private IconsService Icons { get; set; }


    /// <summary>
    /// Organization Id
    /// </summary>
    [Parameter]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Device Id
    /// </summary>
    [Parameter]
    public int DeviceId { get; set; }

    /// <summary>
    /// List of Organization Users for Dropdown
    /// </summary>
    private DropdownSelectorItem<int>[] OrganizationUsers => _filteredOrgUsers?.Select(x =>
            new DropdownSelectorItem<int>(x.AccountId, $"{x.DisplayName} ({x.UserPrincipalName})",
                _collectionUsers.Any(u => u.AccountId == x.AccountId)))
        .ToArray();

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        // Both flags stay false until this finishes, so a render that happens while awaiting shows
        // the add and remove controls disabled.
        AuthUser user = await AuthStateProvider.GetCurrentUser();
        // The permission value is tested as flags, so any value that includes Allow grants the
        // action.
        _allowAdd = AuthHelper.GetPermission(user, PeerPerm.DevicesAddRemoteAccessUsers).HasFlag(RoleAccessTypeUi.Allow);
        _allowRemove = AuthHelper.GetPermission(user, PeerPerm.DevicesRemoveRemoteAccessUsers).HasFlag(RoleAccessTypeUi.Allow);
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Load Data for table
    /// </summary>
    private async Task<OrganizationUserUi[]> LoadData()
    {
        // The spinner is disposed in the finally block even when a fetch throws; the null check
        // covers ShowSpinner returning no spinner.
        GlobalSpinner spinner = await JsHelper.ShowSpinner(JS);
        try
        {
            OrganizationUserUi[] collectionUsers = await Controller.GetDeviceRemoteAccessUsers(DeviceId);
            _collectionUsers = collectionUsers.ToList();

            // The organization user list is fetched only on the first load and reused on every
            // reload, so users added to the organization later show up only after the component is
            // created again.
            OrganizationUserUi[] allOrgUsers = _allOrgUsers ??= await RdsController.GetOrganizationUsersSimple(OrgItemId);
            // Keeps only organization users whose AccountId is not already in the collection; for
            // example, with organization accounts 1, 2, 3 and collection account 2, the dropdown
            // offers 1 and 3.
            _filteredOrgUsers = allOrgUsers.Where(x => !_collectionUsers.Any(user => x.AccountId == user.AccountId))
                .ToArray();
            // Re-renders this component so the dropdown picks up the new filtered list, because
            // the load is triggered by the table.
            StateHasChanged();
            // Returns a copy so later in-memory edits to _collectionUsers do not change the rows
            // the table already holds.
            return _collectionUsers.ToArray();
        }
        finally
        {
            if (spinner is not null)
            {
                await spinner.DisposeAsync();
            }
        }
    }

    /// <summary>
    /// Save changes
    /// </summary>
    private async Task SaveChanges()
    {
        // The outer try turns any failure from the spinner, the save call, the toast or the reload
        // into an error toast instead of letting it escape the click handler.
        try
        {
            GlobalSpinner spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                // Sends the full current set of account ids rather than a list of changes, so the
                // server receives the collection exactly as it stands after the local edit.
                int[] accountIds = _collectionUsers.Select(x => x.AccountId).ToArray();
                await Controller.SetDeviceRemoteAccessUsers(DeviceId, accountIds);
                await JsHelper.ToastSuccess(JS);
                // Reloading reruns LoadData, which replaces _collectionUsers and _filteredOrgUsers
                // with the server's state after the save.
                await RefreshTable();
            }
            finally
            {
                if (spinner is not null)
                {
                    await spinner.DisposeAsync();
                }
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
            // _collectionUsers keeps the local edit until the next reload.
        }
    }

    /// <summary>
    /// Remove selected users from collection
    /// </summary>
    private async Task RemoveSelectedUsersFromCollection()
    {
        // If the user cancels, nothing is removed and nothing is sent.
        bool isConfirmed = await JsHelper.Confirm(JS, LocalizationHelper.Localize<RemoteAccess>(this, "Message_ConfirmRemoveUsers"));
        if (isConfirmed)
        {
            // Remove matches by Equals; the rows come from the array LoadData builds from
            // _collectionUsers, which holds the same instances, so selected rows are found in the
            // list.
            foreach (OrganizationUserUi user in _table.Selected)
            {
                _collectionUsers.Remove(user);
            }

            await SaveChanges();
        }
    }

    /// <summary>
    /// Remove User From Collection
    /// </summary>
    private async Task RemoveUserFromCollection(OrganizationUserUi user)
    {
        // Same confirm-then-save flow as the bulk removal, but for the single row whose delete
        // button was clicked.
        bool isConfirmed = await JsHelper.Confirm(JS, LocalizationHelper.Localize<RemoteAccess>(this, "Message_ConfirmRemoveUser"));
        if (isConfirmed)
        {
            _collectionUsers.Remove(user);
            await SaveChanges();
        }
    }

    /// <summary>
    /// Add Users To Collection
    /// </summary>
    private async Task AddUsersToCollection()
    {
        // Each selected id is looked up in the cached organization list; the dropdown is built
        // from _filteredOrgUsers, a subset of that list, so each id is expected to be present.
        IEnumerable<OrganizationUserUi> users = _accountIdsToAdd.Select(x => _allOrgUsers.First(u => u.AccountId == x));
        // Users whose AccountId is already in the collection are skipped, so adding the same
        // account twice does not duplicate it.
        _collectionUsers.AddRange(users.Where(x => !_collectionUsers.Any(user => user.AccountId == x.AccountId)));
        // The selection is cleared before saving, so the dropdown resets even when the save fails.
        _accountIdsToAdd = Array.Empty<int>();
        await SaveChanges();
    }

    /// <summary>
    /// On AccountIdsToAdd Changed
    /// </summary>
    private Task OnAccountIdsToAddChanged(IReadOnlyList<int> selectedValues)
    {
        // Copies the values so later changes to the list passed by the dropdown cannot alter the
        // pending selection.
        _accountIdsToAdd = selectedValues.ToArray();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Refresh Table
    /// </summary>
    private async Task RefreshTable()
    {
        // The table reference is set only by the reference capture during rendering, so a call
        // made before then does nothing.
        if (_table is not null)
        {
            await _table.Reload();
        }
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The numbers passed to the builder are fixed sequence numbers that Blazor uses to diff
        // renders; they must stay constant and unique within this method.
        builder.OpenComponent<FormGroup>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(groupBuilder =>
        {
            groupBuilder.OpenComponent<TrailingContentWrapper>(2);
            groupBuilder.AddAttribute(3, "Body", (RenderFragment)(bodyBuilder =>
            {
                bodyBuilder.OpenComponent<DropdownSelector<int>>(4);
                // The cast makes the attribute value match the dropdown's IReadOnlyList parameter
                // type.
                bodyBuilder.AddAttribute(5, "SelectedValues", (IReadOnlyList<int>)_accountIdsToAdd);
                bodyBuilder.AddAttribute(6, "SelectedValuesChanged", EventCallback.Factory.Create<IReadOnlyList<int>>(this, OnAccountIdsToAddChanged));
                // Recomputed on every render from _filteredOrgUsers; it is null until LoadData has
                // run once.
                bodyBuilder.AddAttribute(7, "Items", (IReadOnlyList<DropdownSelectorItem<int>>)OrganizationUsers);
                bodyBuilder.AddAttribute(8, "DefaultLabel", LocalizationHelper.Localize<RemoteAccess>(this, "Placeholder_SelectUsers"));
                bodyBuilder.AddAttribute(9, "ShowSearch", true);
                bodyBuilder.AddAttribute(10, "AllowClear", true);
                bodyBuilder.AddAttribute(11, "Multiple", true);
                bodyBuilder.CloseComponent();
            }));
            groupBuilder.AddAttribute(12, "TrailingContent", (RenderFragment)(trailingBuilder =>
            {
                trailingBuilder.OpenComponent<Button>(13);
                // Disabled unless the current user holds the add permission.
                trailingBuilder.AddAttribute(14, "Disabled", !_allowAdd);
                trailingBuilder.AddAttribute(15, "OnClick", EventCallback.Factory.Create(this, AddUsersToCollection));
                trailingBuilder.AddAttribute(16, "Style", ButtonStyle.Primary);
                trailingBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(contentBuilder =>
                    contentBuilder.AddContent(18, LocalizationHelper.Localize<RemoteAccess>(this, "Button_Add"))));
                trailingBuilder.CloseComponent();
            }));
            groupBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleTable<OrganizationUserUi>>(20);
        builder.AddAttribute(21, "ShowInPanel", false);
        builder.AddAttribute(22, "Data", new Func<Task<OrganizationUserUi[]>>(LoadData));
        builder.AddAttribute(23, "DefaultOrderByAsc", (Expression<Func<OrganizationUserUi, object>>)(x => x.DisplayName));
        builder.AddAttribute(24, "Selectable", true);
        builder.AddAttribute(25, "ActionsBar", (RenderFragment)(actionsBuilder =>
        {
            actionsBuilder.OpenComponent<Button>(26);
            actionsBuilder.AddAttribute(27, "OnClick", EventCallback.Factory.Create(this, RemoveSelectedUsersFromCollection));
            // Enabled only when at least one row is selected and the user holds the remove
            // permission.
            actionsBuilder.AddAttribute(28, "Disabled", !_table.Selected.Any() || !_allowRemove);
            actionsBuilder.AddAttribute(29, "ChildContent", (RenderFragment)(contentBuilder =>
                contentBuilder.AddContent(30, LocalizationHelper.Localize<RemoteAccess>(this, "Button_DeleteUsers"))));
            actionsBuilder.CloseComponent();
        }));
        builder.AddAttribute(31, "Columns", (RenderFragment)(columnsBuilder =>
        {
            columnsBuilder.OpenComponent<SimpleColumn<OrganizationUserUi>>(32);
            columnsBuilder.AddAttribute(33, "Field", (Expression<Func<OrganizationUserUi, object>>)(x => x.DisplayName));
            columnsBuilder.AddAttribute(34, "Sortable", true);
            columnsBuilder.AddAttribute(35, "Filterable", true);
            columnsBuilder.AddAttribute(36, "Template", (RenderFragment<OrganizationUserUi>)(context => cellBuilder =>
            {
                cellBuilder.AddContent(37, context.DisplayName);
                // IsAdmin is compared with true, so a null value is treated as not admin and no
                // icon is drawn.
                if (context.IsAdmin == true)
                {
                    cellBuilder.OpenElement(38, "i");
                    cellBuilder.AddAttribute(39, "class", Icons.Class(IconUi.Admin, IconSize.Small) + " ml-1");
                    cellBuilder.CloseElement();
                }
            }));
            columnsBuilder.CloseComponent();

            columnsBuilder.OpenComponent<SimpleColumn<OrganizationUserUi>>(41);
            columnsBuilder.AddAttribute(42, "Field", (Expression<Func<OrganizationUserUi, object>>)(x => x.UserPrincipalName));
            columnsBuilder.AddAttribute(43, "Sortable", false);
            columnsBuilder.AddAttribute(44, "Filterable", false);
            columnsBuilder.CloseComponent();

            columnsBuilder.OpenComponent<SimpleColumn<OrganizationUserUi>>(46);
            columnsBuilder.AddAttribute(47, "Title", LocalizationHelper.Localize<RemoteAccess>(this, "Column_Remove"));
            columnsBuilder.AddAttribute(48, "Template", (RenderFragment<OrganizationUserUi>)(context => cellBuilder =>
            {
                cellBuilder.OpenComponent<IconButton>(49);
                cellBuilder.AddAttribute(50, "Icon", (IconUi?)IconUi.Delete);
                // The lambda captures this row's user, so the click removes exactly that entry.
                cellBuilder.AddAttribute(51, "OnClick", EventCallback.Factory.Create(this, () => RemoveUserFromCollection(context)));
                cellBuilder.AddAttribute(52, "Title", LocalizationHelper.Localize<RemoteAccess>(this, "Label_Remove"));
                cellBuilder.AddAttribute(53, "Disabled", !_allowRemove);
                cellBuilder.CloseComponent();
            }));
            columnsBuilder.CloseComponent();
        }));
        // The captured reference is what RefreshTable reloads and what the remove-selected handler
        // reads the selected rows from.
        builder.AddComponentReferenceCapture(54, value => _table = (SimpleTable<OrganizationUserUi>)value);
        builder.CloseComponent();
    }
}
