/*
 * Builds a location dropdown grouped by organization and keeps its selection in step with a bound
 * array of Select2 items. LoadAsync picks the organizations, queries each one's locations into
 * Groups, then syncs SelectedValues from SelectedItems. OnParametersSet repeats that sync, and an
 * applied selection is turned back into labelled Select2 items sent through SelectedItemsChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Shared.Organization;

public class LocationsDropdownSelector : DropdownSelectorBase<int>
{
    [Parameter]
    public Select2Item[] SelectedItems { get; set; } = [];

    [Inject]
    protected IOrganizationSharedController OrganizationShared { get; set; } = default!;

    [Inject]
    protected IMemoryCache MemoryCache { get; set; } = default!;

    [Parameter]
    public int? UserId { get; set; }

    [Parameter]
    public OrgUi[]? Organizations { get; set; }

    [Parameter]
    public EventCallback<Select2Item[]> SelectedItemsChanged { get; set; }

    protected override bool ShowSpinnerWhileLoading => true;

    protected override string? ResolveCssClass() => Class ?? string.Empty;

    protected override async Task LoadAsync()
    {
        // An explicit Organizations array is used first; only when it is null or empty are the
        // user's organizations looked up through the memory cache under a key built from the user
        // id.
        var orgs = Organizations;

        if (orgs == null || orgs.Length == 0)
        {
            if (UserId.HasValue)
            {
                orgs = await MemoryCache.GetOrCreateLookupAsync($"OrgsByUserId_{UserId}", () => OrganizationShared.GetOrgsByUserId(UserId));
            }
        }

        // With no organizations Groups is emptied and the method returns before syncing, leaving
        // the sync to OnParametersSet.
        if (orgs == null || orgs.Length == 0)
        {
            Groups = [];
            return;
        }

        var groups = new List<DropdownSelectorGroup<int>>();

        foreach (var org in orgs)
        {
            // Locations are fetched one organization at a time, each awaited in turn, and a null
            // result counts as no locations.
            var locations = await OrganizationShared.GetOrganizationLocationsFromDb(org.OrgItemId)
                            ?? [];

            // Locations with an Id of zero or below are dropped, and a null name becomes an empty
            // label.
            var items = locations
                .Where(l => l.Id > 0)
                .Select(l => new DropdownSelectorItem<int>(l.Id, l.LocationName ?? string.Empty))
                .ToArray();

            // An organization left with no locations gets no group.
            if (items.Length > 0)
            {
                groups.Add(new DropdownSelectorGroup<int>(org.Name, items));
            }
        }

        Groups = [.. groups];

        SyncFromSelectedItems();
    }

    protected override void OnParametersSet()
    {
        SyncFromSelectedItems();
    }

    protected override Task OnSelectionAppliedAsync(int[] values)
    {
        return SelectedItemsChanged.InvokeAsync(BuildSelectedItems(values));
    }

    private void SyncFromSelectedItems()
    {
        if (!SelectedItemsChanged.HasDelegate)
        {
            return;
        }

        // Each Value must parse as an int or int.Parse throws; values are reassigned only when the
        // order-sensitive sequence differs.
        var values = SelectedItems.Select(item => int.Parse(item.Value)).ToArray();
        if (!values.SequenceEqual(SelectedValues))
        {
            SelectedValues = values;
        }
    }

    private Select2Item[] BuildSelectedItems(int[] values)
    {
        var items = Groups?.SelectMany(group => group.Items).ToArray() ?? [];

        return values.Select(value =>
        {
            // The first matching key supplies the label; value 7 with no match gets Text "7".
            var match = items.FirstOrDefault(candidate => candidate.Key == value);

            return new Select2Item
            {
                Value = value.ToString(),
                Text = match?.Label ?? value.ToString()
            };
        }).ToArray();
    }
}
