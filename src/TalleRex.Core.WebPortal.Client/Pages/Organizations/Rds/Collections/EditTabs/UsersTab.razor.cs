/*
 * Edits which organization users belong to one RDS collection, with the collection, organization
 * item, package and account ids taken from the query string. Initialization resolves the current
 * user's access first, then LoadStats fetches the collection's members, optionally the
 * organization's users, package quota stats and every RDS account id in the package. Adding and
 * removing users change only the local _collectionUsers list and recompute quota figures in place.
 * DoSubmit sends the full list and then reloads, and the saved-id snapshot lets quota counts
 * replace this collection's stored members with its edited ones.
 */
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using TalleRex.Core.WebPortal.Dto.Packages.Quotas;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/rds/collections/edit/users")]
public partial class UsersTab : ComponentBase
{
    [Inject] protected IRdsCollectionController Controller { get; set; } = default!;
    [Inject] protected IJSRuntime JS { get; set; } = default!;
    [Inject] protected AuthStateProvider AuthStateProvider { get; set; } = default!;

    [Inject] private IconsService I { get; set; } = default!;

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

    private bool _isLoading = true;

    private SimpleTable<OrganizationUserUi> _table = default!;

    private SetupInstructionsModalDialog _setupInstructionsModal = default!;

    private QuotaStatsUi? _stats;

    private EditCollectionUsersUi Model { get; set; } = new();

    private List<OrganizationUserUi> _collectionUsers = [];

    private OrganizationUserUi[] _organizationUsers = [];

    /// <summary>
    /// Each organization user becomes a dropdown item keyed by AccountId and labelled "DisplayName
    /// (UserPrincipalName)", with the third argument true when that account is already in the
    /// working collection list.
    /// </summary>
    private DropdownSelectorItem<int>[] UserItems =>
        _organizationUsers.Select(x => new DropdownSelectorItem<int>(
            x.AccountId,
            x.DisplayName + " (" + x.UserPrincipalName + ")",
            _collectionUsers.Any(u => u.AccountId == x.AccountId))).ToArray();

    /// <summary>
    /// Replaces rather than merges the pending selection, which AddUsersToCollection later
    /// consumes.
    /// </summary>
    private Task OnUsersSelectionChanged(IReadOnlyList<int> values)
    {
        _accountIdsToAdd = values.ToArray();

        return Task.CompletedTask;
    }

    private RdsCollectionEditAccess _access = RdsCollectionEditAccess.None;

    private int[] _accountIdsToAdd = [];

    /// <summary>
    /// Collection membership as last loaded from the server, while the next field holds RDS
    /// accounts across the whole package.
    /// </summary>
    private int[] _savedAccountIds = [];
    private int[] _allRdsAccountIds = [];

    /// <summary>
    /// False until stats load, and true for a quota of -1. Otherwise the projected count is package
    /// RDS accounts outside this collection's saved members, plus working and pending members,
    /// deduplicated; for example, all {1,2,3,4}, saved {3,4}, working {3} and pending {5} give
    /// {1,2,3,5}, so quota must be at least 4.
    /// </summary>
    private bool CanAddUsers
    {
        get
        {
            if (_stats == null)
            {
                return false;
            }

            if (_stats.QuotaValue == -1)
            {
                return true;
            }

            var total = _allRdsAccountIds
                .Except(_savedAccountIds)
                .Union(_collectionUsers.Select(x => x.AccountId))
                .Union(_accountIdsToAdd)
                .Distinct()
                .Count();

            return _stats.QuotaValue >= total;
        }
    }

    protected override async Task OnInitializedAsync()
    {
        _isLoading = true;

        // Must precede LoadStats, which reads CanPickOrganizationUsers.
        _access = RdsCollectionEditAccess.FromUser(await AuthStateProvider.GetCurrentUser());

        Model = new EditCollectionUsersUi
        {
            OrgItemId = OrgItemId,
            PackageId = PackageId,
            CollectionId = CollectionId,
        };

        // Load collection data
        await LoadStats();

        _isLoading = false;

        await base.OnInitializedAsync();
    }

    private async Task LoadStats()
    {
        var data = await Controller.GetRdsCollectionUsers(CollectionId);

        _collectionUsers = data.ToList();

        if (_access.CanPickOrganizationUsers)
        {
            // Without this permission _organizationUsers stays empty, so the dropdown lists
            // nobody.
            _organizationUsers = await Controller.GetOrganizationUsersSimple(OrgItemId);
        }

        _stats = await Controller.GetQuotaInformation(PackageId);

        _allRdsAccountIds = await Controller.GetAllRdsAccountIds(PackageId);

        // Re-taken on every load, so after a save the snapshot matches the list just sent.
        _savedAccountIds = _collectionUsers.Select(x => x.AccountId).Distinct().ToArray();

        // A null result also keeps CanAddUsers false and TryUpdateQuotaStats idle.
        if (_stats == null)
        {
            await JsHelper.ToastError(JS, this.Localize("Message_ErrorLoadingStats"), this.Localize("MessageCaption_ErrorLoadingStats"));
        }
    }

    private async Task DoSubmit()
    {
        try
        {
            await using var spinner = await JsHelper.ShowSpinner(JS);

            // The whole working list is sent, so removed users are conveyed only by their absence.
            Model.CollectionAccountIds = _collectionUsers.Select(x => x.AccountId).ToList();

            await Controller.UpdateRdsCollectionUsers(Model);

            await JsHelper.ToastSuccess(JS, this.Localize("Message_SaveCollectionUsersSuccess"));
            await LoadStats();
            await RefreshTable();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, this.Localize("Message_SaveCollectionUsersFailed"));

            // Rethrown after the toast so the failure still reaches the caller.
            throw;
        }
    }

    private async Task OpenSetupInstructions(OrganizationUserUi user)
    {
        if (_setupInstructionsModal is not null)
        {
            await _setupInstructionsModal.OpenDialog(user);
        }
    }

    private async Task ConfirmRemoveSelectedUsersFromCollection()
    {
        var confirm = await JsHelper.Confirm(JS, this.Localize("Message_ConfirmRemoveUsers"));

        if (confirm)
        {
            // Remove ignores entries that are not in the list.
            foreach (var u in _table.Selected)
            {
                _collectionUsers.Remove(u);
            }

            TryUpdateQuotaStats();
            await RefreshTable();
        }
    }

    private async Task ConfirmRemoveUserFromCollection(OrganizationUserUi user)
    {
        var confirm = await JsHelper.Confirm(JS, this.Localize("Message_ConfirmRemoveUser"));

        if (confirm)
        {
            _collectionUsers.Remove(user);

            TryUpdateQuotaStats();
            await RefreshTable();
        }
    }

    private async Task AddUsersToCollection()
    {
        // Ids already in the collection are skipped; First throws if a pending id has no matching
        // organization user.
        var toAdd = _accountIdsToAdd
            .Where(x => !_collectionUsers.Any(c => c.AccountId == x))
            .Select(x => _organizationUsers.First(u => u.AccountId == x));

        // AddRange enumerates the deferred query here, before the selection is cleared below.
        _collectionUsers.AddRange(toAdd);

        _accountIdsToAdd = [];

        TryUpdateQuotaStats();
        await RefreshTable();
    }

    private async Task RefreshTable()
    {
        // The table reference is null until the component has rendered.
        if (_table != null)
        {
            await _table.Reload(true);
        }
    }

    private void TryUpdateQuotaStats()
    {
        if (_stats != null)
        {
            // Same union as CanAddUsers but without pending selections.
            _stats.QuotaUsedValue = _allRdsAccountIds
                .Except(_savedAccountIds)
                .Union(_collectionUsers.Select(x => x.AccountId))
                .Distinct()
                .Count();

            // A quota of -1 is kept as -1 for available, otherwise available is quota minus used,
            // e.g. 10 - 4 = 6.
            _stats.QuotaAvailable = _stats.QuotaValue == -1
                ? _stats.QuotaValue
                : _stats.QuotaValue - _stats.QuotaUsedValue;
        }
    }
}
