/*
 * Offers a dropdown of organization users, with one group per organization and each user's integer
 * key as the item value. LoadAsync works out which organizations to query, fetches their users,
 * builds the groups and then maps SelectedItems into SelectedValues. That mapping also runs on
 * every parameter update, but only when SelectedItemsChanged is bound. Applied selections go back
 * to the parent as Select2Item arrays, with labels taken from the loaded groups.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Caching.Memory;

namespace TalleRex.Core.WebPortal.Client.Shared.Organization;

public class OrgUsersSelector : DropdownSelectorBase<int>
{
    [Inject]
    protected IOrganizationSharedController OrganizationShared { get; set; } = null!;

    [Inject]
    protected IMemoryCache MemoryCache { get; set; } = null!;

    [Parameter]
    public int? UserId { get; set; }

    [Parameter]
    public int? OrgItemId { get; set; }

    [Parameter]
    public OrgUi[] Organizations { get; set; }

    [Parameter]
    public EventCallback<Select2Item[]> SelectedItemsChanged { get; set; }

    [Parameter]
    public Select2Item[] SelectedItems { get; set; } = [];

    protected override bool ShowSpinnerWhileLoading => true;

    protected override string ResolveCssClass() => Class ?? string.Empty;

    protected override async Task LoadAsync()
    {
        var orgIds = await GetOrgItemIds();

        // An empty id list is sent as null instead of an empty array.
        var orgEntities = await OrganizationShared.GetAllOrgUsers(orgIds.Count > 0 ? [.. orgIds] : null);

        Groups = [.. orgEntities.Select(item => new DropdownSelectorGroup<int>(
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
        if (!SelectedItemsChanged.HasDelegate)
            return;

        // int.Parse throws if any SelectedItems value is not an integer string.
        var selection = SelectedItems.Select(i => int.Parse(i.Value)).ToArray();

        // SequenceEqual compares order as well as content. So [1,2] against [2,1] still reassigns,
        // while an identical sequence leaves SelectedValues alone.
        if (!selection.SequenceEqual(SelectedValues))
            SelectedValues = selection;
    }

    protected override Task OnSelectionAppliedAsync(int[] values) =>
        SelectedItemsChanged.InvokeAsync(BuildSelectedItems(values));

    private async Task<List<int>> GetOrgItemIds()
    {
        // A non-empty Organizations array takes precedence, and OrgItemId and UserId are then
        // ignored.
        if (Organizations is { Length: > 0 })
            return [.. Organizations.Select(o => o.OrgItemId).Distinct()];

        var result = new List<int>();

        if (OrgItemId != null)
            result.Add(OrgItemId.Value);

        if (UserId != null)
        {
            // The user's organizations are cached under a key built from the user id, so each user
            // is fetched at most once per cache entry.
            var orgsByUser = await MemoryCache.GetOrCreateLookupAsync($"OrgsByUserId_{UserId}", () => OrganizationShared.GetOrgsByUserId(UserId));

            // Entries equal to OrgItemId are skipped because that id was already added.
            result.AddRange(orgsByUser.Where(o => o.OrgItemId != OrgItemId).Select(o => o.OrgItemId));
        }

        return [.. result.Distinct()];
    }

    private Select2Item[] BuildSelectedItems(int[] ids)
    {
        var allItems = Groups?.SelectMany(g => g.Items)?.ToArray() ?? [];

        return ids.Select(id =>
        {
            var item = allItems.FirstOrDefault(x => x.Key == id);
            // An id missing from the loaded groups gets its number as its text, for example id 42
            // gets "42".
            return new Select2Item { Value = id.ToString(), Text = item?.Label ?? id.ToString() };
        }).ToArray();
    }
}
