/*
 * Builds a grouped device dropdown for a set of organizations and keeps its selection in step with
 * a bound array of Select2 items. LoadAsync resolves organization ids, fetches devices grouped by
 * organization into Groups, then syncs SelectedValues from SelectedItems. OnParametersSet repeats
 * that sync, and an applied selection is turned back into labelled Select2 items sent through
 * SelectedItemsChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Shared.Organization;

public class DevicesSelector : DropdownSelectorBase<int>
{
    [Parameter]
    public Select2Item[] SelectedItems { get; set; } = [];

    [Inject]
    protected IOrganizationSharedController OrganizationShared { get; set; } = default!;

    [Inject]
    protected IDevicesController Devices { get; set; } = default!;

    [Inject]
    protected IMemoryCache MemoryCache { get; set; } = default!;

    [Parameter]
    public int? UserId { get; set; }

    [Parameter]
    public int? OrgItemId { get; set; }

    [Parameter]
    public OrgUi[]? Organizations { get; set; }

    [Parameter]
    public EventCallback<Select2Item[]> SelectedItemsChanged { get; set; }

    protected override bool ShowSpinnerWhileLoading => true;

    protected override string? ResolveCssClass() => Class ?? string.Empty;

    protected override async Task LoadAsync()
    {
        var orgItemIds = await GetOrgItemIds();
        // When no organization ids were resolved, null is passed instead of an empty array.
        var groups = await Devices.GetAllOrgDevices(orgItemIds.Count > 0 ? [.. orgItemIds] : null);

        Groups = [.. groups.Select(item => new DropdownSelectorGroup<int>(
            item.OrgItemName,
            [.. item.Entities.Select(ent => new DropdownSelectorItem<int>(ent.Key, ent.Value))]))];

        SyncFromSelectedItems();
    }

    protected override void OnParametersSet()
    {
        SyncFromSelectedItems();
    }

    private void SyncFromSelectedItems()
    {
        // Only a parent bound through SelectedItemsChanged drives the selection; without a
        // delegate SelectedValues is left as it is.
        if (!SelectedItemsChanged.HasDelegate)
        {
            return;
        }

        // Each Value must parse as an int or int.Parse throws; SequenceEqual is order sensitive,
        // so the same ids in another order are still reassigned.
        var values = SelectedItems.Select(i => int.Parse(i.Value)).ToArray();
        if (!values.SequenceEqual(SelectedValues))
        {
            SelectedValues = values;
        }
    }

    protected override Task OnSelectionAppliedAsync(int[] values)
    {
        return SelectedItemsChanged.InvokeAsync(BuildSelectedItems(values));
    }

    private async Task<List<int>> GetOrgItemIds()
    {
        // A non-empty Organizations array wins outright, and OrgItemId and UserId are then
        // ignored.
        if (Organizations is { Length: > 0 })
        {
            return [.. Organizations.Select(o => o.OrgItemId).Distinct()];
        }

        var orgItemIds = new List<int>();

        if (OrgItemId.HasValue)
        {
            orgItemIds.Add(OrgItemId.Value);
        }

        if (UserId.HasValue)
        {
            var orgsByUserId = await MemoryCache.GetOrCreateLookupAsync($"OrgsByUserId_{UserId}", () => OrganizationShared.GetOrgsByUserId(UserId));

            // OrgItemId was already added and is skipped here; when OrgItemId is null the
            // comparison is true for every organization, so all are added.
            orgItemIds.AddRange(orgsByUserId.Where(o => o.OrgItemId != OrgItemId).Select(o => o.OrgItemId));
        }

        return [.. orgItemIds.Distinct()];
    }

    private Select2Item[] BuildSelectedItems(int[] ids)
    {
        // A null Groups gives an empty lookup, so every id then falls back to its own text.
        var allItems = (Groups?.SelectMany(g => g.Items).ToArray()) ?? [];

        return ids.Select(id =>
        {
            // The first item with a matching key supplies the label; id 42 with no match yields
            // Value "42" and Text "42".
            var match = allItems.FirstOrDefault(x => x.Key == id);

            return new Select2Item
            {
                Value = id.ToString(),
                Text = match?.Label ?? id.ToString()
            };
        }).ToArray();
    }
}
