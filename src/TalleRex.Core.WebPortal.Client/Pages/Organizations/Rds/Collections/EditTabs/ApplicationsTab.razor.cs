/*
 * Shows which remote applications are assigned to one RDS collection and lets the user add, remove
 * or edit them against the full catalog. OnInitializedAsync calls LoadData, which calls
 * ReloadApplications; that fills _collectionApps and _allApps from the controller and marks
 * IsInCollection by alias. Add and remove build a new complete list and pass it to
 * SaveApplications, which sends it and then updates local state and the table. A failed save
 * triggers a background refresh. The _isSaving flag and the two failure flags feed
 * CanChangeApplications, which gates the editing actions. Aliases are compared case-insensitively
 * throughout.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormControls;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/rds/collections/edit/applications")]
public partial class ApplicationsTab : ComponentBase
{
    /// <summary>
    /// OrgItemId and CollectionId identify the collection for every controller call; an absent
    /// query key leaves the value at 0.
    /// </summary>
    [Parameter][SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }
    [Parameter][SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
    [Parameter][SupplyParameterFromQuery(Name = "collectionId")] public int CollectionId { get; set; }
    [Parameter][SupplyParameterFromQuery(Name = "accountId")] public int AccountId { get; set; }

    [Inject] protected IRdsCollectionController CollectionController { get; set; }
    [Inject] protected IJSRuntime JS { get; set; }
    [Inject] protected AuthStateProvider AuthStateProvider { get; set; }
    [Inject] private IconsService Icons { get; set; }

    /// <summary>
    /// Starts true so CanChangeApplications is false until the first load finishes.
    /// </summary>
    private bool _isLoading = true;
    private bool _loadFailed;
    private bool _refreshFailed;
    private bool _isSaving;
    /// <summary>
    /// Stays None until OnInitializedAsync derives it from the current user.
    /// </summary>
    private RdsCollectionEditAccess _access = RdsCollectionEditAccess.None;

    private List<RemoteApplicationUi> _collectionApps = new();
    private List<RemoteApplicationUi> _allApps = new();
    /// <summary>
    /// Pending dropdown selection; every successful reload and save resets it to empty.
    /// </summary>
    private string[] _aliasesToAdd = Array.Empty<string>();

    /// <summary>
    /// Set to null during a full reload, so each ReplaceData call first checks for null.
    /// </summary>
    private SimpleTable<RemoteApplicationUi>? _table;
    private EditRemoteApplicationModalDialog? _editAppModal;

    private EditCollectionAppsUi Model { get; set; } = new();

    /// <summary>
    /// Rebuilt on every access from the catalog; the third argument is true when the alias is
    /// already assigned, matched case-insensitively.
    /// </summary>
    private DropdownSelectorItem<string>[] AvailableApplications =>
        _allApps.Select(x => new DropdownSelectorItem<string>(
            x.Alias,
            x.DisplayName,
            _collectionApps.Any(y => string.Equals(y.Alias, x.Alias, StringComparison.OrdinalIgnoreCase)))).ToArray();

    /// <summary>
    /// False while loading or saving, or after a failed load or refresh, which blocks add, remove,
    /// edit and selection changes.
    /// </summary>
    private bool CanChangeApplications =>
        !_isLoading &&
        !_loadFailed &&
        !_refreshFailed &&
        !_isSaving;

    private Task OnAppsSelectionChanged(IReadOnlyList<string> values)
    {
        // Selection changes that arrive while busy or failed are ignored, so the previous pending
        // list is kept.
        if (CanChangeApplications)
        {
            _aliasesToAdd = values.ToArray();
        }

        return Task.CompletedTask;
    }

    protected override async Task OnInitializedAsync()
    {
        _isLoading = true;
        _access = RdsCollectionEditAccess.FromUser(await AuthStateProvider.GetCurrentUser());
        // The model carries only the identifiers at this point.
        Model = new()
        {
            OrgItemId = OrgItemId,
            CollectionId = CollectionId,
        };
        await LoadData();
        _isLoading = false;
        await base.OnInitializedAsync();
    }

    private async Task LoadData()
    {
        await ReloadApplications(false);
    }

    /// <summary>
    /// With keepVisible false, this shows the loading state and drops the table before fetching.
    /// With true, the current data stays on screen and the result is pushed into the existing
    /// table. Returns true on success.
    /// </summary>
    private async Task<bool> ReloadApplications(bool keepVisible = false)
    {
        if (!keepVisible)
        {
            _isLoading = true;
            _table = null;
            StateHasChanged();
        }

        try
        {
            RdsCollectionRemoteApplicationsResponse data = await CollectionController
                .GetCollectionRemoteApplications(OrgItemId, CollectionId);
            _collectionApps = data.Assigned.ToList();
            _allApps = data.All.ToList();
            _aliasesToAdd = Array.Empty<string>();
            _loadFailed = false;
            _refreshFailed = false;
            _collectionApps.ForEach(x => x.IsInCollection = true);
            // Example: if the assigned list holds "calc", the catalog entries "Calc" and "calc"
            // are both marked true and "paint" is marked false.
            _allApps.ForEach(x => x.IsInCollection = _collectionApps.Any(y => string.Equals(y.Alias, x.Alias, StringComparison.OrdinalIgnoreCase)));

            // Skipped on a full reload because _table was cleared above.
            if (keepVisible && _table != null)
            {
                await _table.ReplaceData(_collectionApps.ToArray());
            }

            return true;
        }
        catch (Exception ex)
        {
            (keepVisible ? ref _refreshFailed : ref _loadFailed) = true;
            if (!keepVisible)
            {
                _collectionApps.Clear();
                _allApps.Clear();
            }

            _aliasesToAdd = Array.Empty<string>();
            await ErrorHelper.ToastError(JS, ex);
            return false;
        }
        finally
        {
            // Runs on success and failure alike, so the loading state never sticks.
            _isLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Sends the complete assignment list, not a delta. On success the local list becomes this
    /// exact list. It does not touch _isSaving; its callers set it.
    /// </summary>
    private async Task SaveApplications(List<RemoteApplicationUi> applications)
    {
        try
        {
            await CollectionController.UpdateRdsCollectionRemoteApplications(new()
            {
                OrgItemId = OrgItemId,
                CollectionId = CollectionId,
                CollectionApps = applications,
            });
            _collectionApps = applications;
            _aliasesToAdd = Array.Empty<string>();
            foreach (RemoteApplicationUi item in _collectionApps)
            {
                item.IsInCollection = true;
            }

            foreach (RemoteApplicationUi app in _allApps)
            {
                // Recomputes catalog membership from the saved list so the dropdown reflects
                // additions and removals.
                app.IsInCollection = _collectionApps.Any(x =>
                    string.Equals(x.Alias, app.Alias, StringComparison.OrdinalIgnoreCase));
            }

            if (_table != null)
            {
                await _table.ReplaceData(_collectionApps.ToArray());
            }

            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<ApplicationsTab>(this, "Message_SaveCollectionApplicationsSuccess"));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(
                JS,
                ex,
                LocalizationHelper.Localize<ApplicationsTab>(this, "Message_SaveCollectionApplicationsFailed"));
            // After a failed save the server state is reloaded. If that refresh also fails,
            // _refreshFailed stays set until RetryRefresh succeeds.
            await ReloadApplications(true);
        }
    }

    private async Task RemoveApplication(RemoteApplicationUi app)
    {
        // Does nothing for an app whose alias is not currently assigned.
        if (!CanChangeApplications || !_collectionApps.Any(x => string.Equals(x.Alias, app.Alias, StringComparison.OrdinalIgnoreCase)))
        {
            return;
        }

        // Set before the confirmation prompt, so other actions stay disabled while the prompt is
        // open. Declining returns through the finally block and clears the flag.
        _isSaving = true;

        try
        {
            if (!await JsHelper.ConfirmYesNo(JS, string.Format(LocalizationHelper.Localize<ApplicationsTab>(this, "Message_ConfirmRemoveApplication"), app.DisplayName)))
            {
                return;
            }

            await SaveApplications(_collectionApps
                .Where(x => !string.Equals(x.Alias, app.Alias, StringComparison.OrdinalIgnoreCase))
                .ToList());
        }
        finally
        {
            _isSaving = false;
        }
    }

    private async Task AddSelectedAppsToCollection()
    {
        if (!CanChangeApplications)
        {
            return;
        }

        // assignedAliases.Add returns false for aliases already assigned or already taken in this
        // pass, so each alias is added once. Example: assigned {calc}, selected {Calc, paint},
        // catalog [calc, paint, Paint] gives only the first paint.
        var assignedAliases = _collectionApps
            .Select(x => x.Alias)
            .ToHashSet(StringComparer.OrdinalIgnoreCase);
        var selectedAliases = _aliasesToAdd.ToHashSet(StringComparer.OrdinalIgnoreCase);
        var appsToAdd = _allApps
            .Where(x => selectedAliases.Contains(x.Alias) && assignedAliases.Add(x.Alias))
            .ToList();

        // With nothing new, no save happens and the pending selection is kept.
        if (appsToAdd.Count == 0)
        {
            return;
        }

        _isSaving = true;

        try
        {
            // Existing apps come first and new ones follow in catalog order.
            await SaveApplications([.. _collectionApps, .. appsToAdd]);
        }
        finally
        {
            _isSaving = false;
        }
    }

    private async Task OpenEditAppModal(RemoteApplicationUi app)
    {
        if (CanChangeApplications && _editAppModal != null)
        {
            // Blocks other actions while the dialog is being opened.
            _isSaving = true;

            try
            {
                var spinner = await JsHelper.ShowSpinner(JS);
                try
                {
                    await _editAppModal.OpenDialog(app.Alias);
                }
                finally
                {
                    // The spinner may be null, and it is disposed even if OpenDialog throws.
                    if (spinner != null)
                    {
                        await spinner.DisposeAsync();
                    }
                }
            }
            finally
            {
                _isSaving = false;
            }
        }
    }

    /// <summary>
    /// Only _isSaving is checked, not the failure flags, so this still runs after a failed refresh
    /// and can clear those flags.
    /// </summary>
    private async Task RetryRefresh()
    {
        if (_isSaving)
        {
            return;
        }

        _isSaving = true;

        try
        {
            await ReloadApplications(true);
        }
        finally
        {
            _isSaving = false;
        }
    }

    /// <summary>
    /// Makes no server call. It swaps the edited object into both lists by alias, and ignores an
    /// app that is no longer assigned.
    /// </summary>
    private async Task OnApplicationSaved(RemoteApplicationUi application)
    {
        var collectionAppIndex = _collectionApps.FindIndex(x =>
            string.Equals(x.Alias, application.Alias, StringComparison.OrdinalIgnoreCase));

        if (collectionAppIndex < 0)
        {
            return;
        }

        application.IsInCollection = true;
        _collectionApps[collectionAppIndex] = application;

        var catalogIndex = _allApps.FindIndex(x => string.Equals(x.Alias, application.Alias, StringComparison.OrdinalIgnoreCase));

        if (catalogIndex >= 0)
        {
            // The catalog keeps the same instance as the assigned list, so later edits through
            // either list stay consistent.
            _allApps[catalogIndex] = application;
        }

        if (_table != null)
        {
            await _table.ReplaceData(_collectionApps.ToArray());
        }
    }
}
