/*
 * Lets the user edit a parent-bound set of organization collections through the `RdsCollections`
 * and `RdsCollectionsChanged` pair. On initialization it fetches the organization's collections
 * once and keeps only the active ones in `_allCollections`, which feeds both the dropdown and the
 * lookup when adding. Adding takes the dropdown choice; removing works on the table's checked rows
 * or on a single row. Each change replaces `RdsCollections` with a new list, notifies the parent
 * if one is listening, rebuilds the dropdown and reloads the table.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Shared.Comparison;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public partial class RdsList
{
    [Inject]
    private IconsService I { get; set; } = null!;

    [Inject] protected IRdsController Controller { get; set; } = null!;

    [Parameter] public int OrgItemId { get; set; }

    [Parameter] public List<RdsCollectionUi> RdsCollections { get; set; } = [];

    [Parameter] public EventCallback<List<RdsCollectionUi>> RdsCollectionsChanged { get; set; }

    /// <summary>
    /// Active collections only, loaded once in `OnInitializedAsync`, so `AddSelection` can never
    /// add an inactive collection.
    /// </summary>
    private RdsCollectionUi[] _allCollections = [];
    private DropdownSelectorItem<int?>[] _availableItems = [];
    private int? _selectedCollectionId;
    /// <summary>
    /// Rows checked in the table, waiting for a bulk removal.
    /// </summary>
    private RdsCollectionUi[] _toBeRemoved = [];
    private ISimpleTable? _table;

    public void RefreshTable()
    {
        _table?.Reload(true);
    }

    protected override async Task OnInitializedAsync()
    {
        var all = await Controller.GetOrganizationRdsCollections(OrgItemId);
        _allCollections = all.Where(x => x.CollectionStatus == RdsCollectionStatusUi.Active).ToArray();
        UpdateAvailableItems();
        await base.OnInitializedAsync();
    }

    private void UpdateAvailableItems()
    {
        // Assignment is judged by `Id` alone; for example, with `Id`s {3} assigned and {1, 3, 5}
        // active, the dropdown offers 1 and 5. Labels fall back from display name to name to an
        // empty string.
        var assignedIds = RdsCollections.Select(x => x.Id).ToHashSet();
        _availableItems = _allCollections
            .Where(c => !assignedIds.Contains(c.Id))
            .Select(c => new DropdownSelectorItem<int?>(
                c.Id,
                c.DisplayName ?? c.Name ?? "",
                false))
            .ToArray();
    }

    private async Task AddSelection()
    {
        // With nothing chosen in the dropdown, adding does nothing.
        if (_selectedCollectionId is null) return;

        var found = _allCollections.FirstOrDefault(c => c.Id == _selectedCollectionId.Value);
        if (found is null) return;

        // Builds a new list instead of changing the parent's instance; `Union` drops duplicates
        // under the type's default equality.
        RdsCollections = RdsCollections.Union(new[] { found }).ToList();

        if (RdsCollectionsChanged.HasDelegate)
            await RdsCollectionsChanged.InvokeAsync(RdsCollections);

        // Clearing the choice and rebuilding the items removes the added collection from the
        // dropdown.
        _selectedCollectionId = null;
        UpdateAvailableItems();
        _table?.Reload(true);
    }

    private void OnTableSelectionChanged(RdsCollectionUi[] selectedItems)
    {
        _toBeRemoved = selectedItems;
    }

    private async Task RemoveSelection()
    {
        // Matches checked rows with `RdsCollectionUiComparer` rather than default equality.
        RdsCollections = RdsCollections.Where(x => !_toBeRemoved.Contains(x, new RdsCollectionUiComparer())).ToList();

        if (RdsCollectionsChanged.HasDelegate)
            await RdsCollectionsChanged.InvokeAsync(RdsCollections);

        // Clears the pending rows, which are no longer in the list.
        _toBeRemoved = [];
        UpdateAvailableItems();
        _table?.Reload(true);
    }

    private async Task RemoveSingle(RdsCollectionUi item)
    {
        RdsCollections = RdsCollections.Where(x => x.Id != item.Id).ToList();

        if (RdsCollectionsChanged.HasDelegate)
            await RdsCollectionsChanged.InvokeAsync(RdsCollections);

        // Also drops the item from the pending bulk removal so that set stays in step with the
        // list.
        _toBeRemoved = _toBeRemoved.Where(x => x.Id != item.Id).ToArray();
        UpdateAvailableItems();
        _table?.Reload(true);
    }
}
