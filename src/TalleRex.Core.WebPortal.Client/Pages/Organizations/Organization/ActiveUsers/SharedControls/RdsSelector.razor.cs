/*
 * Fills a dropdown with the organization's active collections, sorted by
 * `RdsCollectionUiComparer`. `LoadAsync` fetches and caches them. `OnParametersSet` rebuilds the
 * items from that cache, so a new `DisabledCollections` value updates the disabled flags without a
 * refetch. Before loading finishes, the cache is empty, so `Items` is empty.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Shared.Comparison;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public class RdsSelector : DropdownSelectorBase<int>
{
    [Inject] protected IRdsController Controller { get; set; } = null!;

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter] public IEnumerable<RdsCollectionUi>? DisabledCollections { get; set; }

    /// <summary>
    /// Filled by `LoadAsync` and exposed through `GetAllCollections`.
    /// </summary>
    private RdsCollectionUi[] _collections = [];

    public IEnumerable<RdsCollectionUi> GetAllCollections()
    {
        return _collections;
    }

    protected override async Task LoadAsync()
    {
        var all = await Controller.GetOrganizationRdsCollections(OrgItemId);
        var filtered = all.Where(x => x.CollectionStatus == RdsCollectionStatusUi.Active).ToArray();
        // Ordering comes solely from the comparer.
        Array.Sort(filtered, new RdsCollectionUiComparer());
        _collections = filtered;
        RebuildItems();
    }

    protected override void OnParametersSet()
    {
        RebuildItems();
    }

    private void RebuildItems()
    {
        // A null `DisabledCollections` means no item is disabled.
        var disabled = DisabledCollections ?? [];
        var comparer = new RdsCollectionUiComparer();
        // Matches disabled collections with the same comparer, not by reference.
        Items = _collections
            .Select(x => new DropdownSelectorItem<int>
            {
                Key = x.Id,
                Label = x.DisplayName,
                Disabled = disabled.Contains(x, comparer)
            })
            .ToArray();
    }
}
