/*
 * Blazor tab that lets a user edit the list of accounts attached to one RDS collection. On
 * initialization it works out the current user's access, then loads the collection's current
 * accounts and, only when access allows it, the candidate accounts for the picker. Adding and
 * removing only change the in-memory list _collectionUsers and redraw the table. DoSubmit sends
 * that whole list to the controller and then reloads it from the server.
 */
#region

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using TalleRex.Core.WebPortal.Shared.Helpers;

#endregion

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs;

[Route("/organizations/organization/rds/collections/edit/administrators")]
[Authorize]
[Layout(typeof(MainLayout))]
public partial class AdministratorsTab : ComponentBase
{
    /// <summary>
    /// Starts true so the markup can show a loading state until OnInitializedAsync has finished
    /// loading.
    /// </summary>
    private bool _isLoading = true;

    /// <summary>
    /// Working copy of the collection's accounts; add and remove change only this list, and the
    /// server sees it only when DoSubmit runs.
    /// </summary>
    private List<OrganizationUserUi> _collectionUsers = [];

    private SimpleTable<OrganizationUserUi> _table = null!;

    /// <summary>
    /// Candidate accounts for the dropdown; this stays empty unless the access check allows picking
    /// organization users.
    /// </summary>
    private OrganizationUserUi[] _organizationUsers = [];
    private RdsCollectionEditAccess _access = RdsCollectionEditAccess.None;
    /// <summary>
    /// Account IDs chosen in the dropdown that are waiting for AddUsersToCollection, which clears
    /// them after each add.
    /// </summary>
    private int[] _accountIdsToAdd = [];
    private SetupInstructionsModalDialog _setupInstructionsModal = null!;
    private EditCollectionAdministratorsUi Model { get; set; } = new();

    [Inject]
    private IconsService I { get; set; } = null!;

    [Inject]
    protected IRdsCollectionController Controller { get; set; } = null!;

    [Inject]
    protected IJSRuntime JS { get; set; } = null!;

    [Inject]
    protected AuthStateProvider AuthStateProvider { get; set; } = null!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "collectionId")]
    public int CollectionId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { get; set; }

    /// <summary>
    /// Each candidate becomes an item flagged with whether its AccountId is already in the working
    /// list.
    /// </summary>
    private TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItem<int>[] UserItems =>
        _organizationUsers.Select(x => new TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItem<int>(
            x.AccountId,
            x.DisplayName + " (" + x.UserPrincipalName + ")",
            _collectionUsers.Any(u => u.AccountId == x.AccountId))).ToArray();

    private Task OnUsersSelectionChanged(IReadOnlyList<int> values)
    {
        _accountIdsToAdd = values.ToArray();
        return Task.CompletedTask;
    }

    protected override async Task OnInitializedAsync()
    {
        _isLoading = true;
        // Access must be known before LoadData runs, because LoadData reads
        // CanPickOrganizationUsers.
        _access = RdsCollectionEditAccess.FromUser(await AuthStateProvider.GetCurrentUser());

        Model = new EditCollectionAdministratorsUi
        {
            OrgItemId = OrgItemId,
            CollectionId = CollectionId
        };

        await LoadData();
        _isLoading = false;

        await base.OnInitializedAsync();
    }

    private async Task LoadData()
    {
        var users = await Controller.GetRdsCollectionAdministrators(CollectionId);
        _collectionUsers = users.ToList();

        if (_access.CanPickOrganizationUsers)
        {
            // Reuses the users variable; the candidate list is fetched and replaced only when
            // picking is allowed.
            users =           await Controller.GetRdsCollectionUsers(CollectionId);
            _organizationUsers = users;
        }
    }

    private async Task DoSubmit()
    {
        try
        {
            await using (await JsHelper.ShowSpinner(JS))
            {
                // The whole current list of IDs is sent, so a removed account is expressed only by
                // its ID being absent.
                Model.CollectionAccountIds = _collectionUsers.Select(x => x.AccountId).ToList();
                await Controller.UpdateRdsCollectionAdministrators(Model);
                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "Message_SaveCollectionUsersSuccess"), timeout: 5000);
                // Reloading after a successful save brings the working list back in line with what
                // the server stored.
                await LoadData();
                await RefreshTable();
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "Message_SaveCollectionUsersFailed"), 5000);
            // Rethrown after the toast, so the failure still reaches the caller rather than being
            // swallowed.
            throw;
        }
    }

    private async Task OpenSetupInstructions(OrganizationUserUi user)
    {
        // The modal reference is null until the component has rendered, so the call is skipped
        // before then.
        if (_setupInstructionsModal != null) await _setupInstructionsModal.OpenDialog(user);
    }

    private async Task ConfirmRemoveSelectedUsersFromCollection()
    {
        if (await JsHelper.Confirm(JS, LocalizationHelper.Localize(this, "Message_ConfirmRemoveUsers")))
        {
            foreach (var u in _table.Selected)
                _collectionUsers.Remove(u);

            await RefreshTable();
        }
    }

    private async Task ConfirmRemoveUserFromCollection(OrganizationUserUi user)
    {
        if (await JsHelper.Confirm(JS, LocalizationHelper.Localize(this, "Message_ConfirmRemoveUser")))
        {
            _collectionUsers.Remove(user);

            await RefreshTable();
        }
    }

    private async Task AddUsersToCollection()
    {
        // IDs already in the working list are skipped, so no account is added twice; for example,
        // with account 5 present and [5, 7] selected, only 7 is added. First throws if a selected
        // ID is not among the candidates.
        var adding = _accountIdsToAdd
            .Where(x => !_collectionUsers.Any(c => c.AccountId == x))
            .Select(x => _organizationUsers.First(u => u.AccountId == x));

        // AddRange enumerates the lazy query before _accountIdsToAdd is cleared, so the order of
        // these two lines matters.
        _collectionUsers.AddRange(adding);
        _accountIdsToAdd = [];
        await RefreshTable();
    }

    private async Task RefreshTable()
    {
        // The table reference is null before the first render, so a refresh then does nothing.
        if (_table != null)
            await _table.Reload(true);
    }
}
