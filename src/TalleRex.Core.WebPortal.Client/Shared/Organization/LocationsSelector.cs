/*
 * Blazor Select2 dropdown that lists organization locations as selectable items, optionally
 * grouped under each organization's name. Both OnInitializedAsync and OnParametersSetAsync call
 * Reload, which skips work when the key parameters are unchanged. Otherwise it picks a source: one
 * organization by item id, the organizations of a user, or a single request made with id 0. Each
 * organization's locations are filtered and extended by ApplyLocationsDefaults, then mapped to
 * items and sorted. The result is stored in InnerItems, with an optional leading placeholder item.
 */
using Microsoft.AspNetCore.Components;

using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared.Organization;

public class LocationsSelector<T> : Select2Base<Select2ItemBase, T>
{
    /// <summary>
    /// Key of the parameters used by the last Reload, so repeated parameter sets with the same
    /// values do not fetch again.
    /// </summary>
    private string _renderedParameters;

    [Parameter]
    public bool GroupByOrg { get; set; } = true;

    [Inject]
    private IOrganizationSharedController OrganizationShared { get; set; }

    [Parameter]
    public int? OrgItemId { get; set; }

    [Parameter]
    public int? UserId { get; set; }

    [Parameter]
    public bool IncludeDefaultLocation { get; set; }

    [Parameter]
    public bool IncludeAllLocation { get; set; }

    [Parameter]
    public bool IncludeSelectLocationItem { get; set; }
    [Parameter]
    public bool SortOrganizations { get; set; }
    [Parameter]
    public bool SortLocationsByLabel { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await Reload();

        await base.OnInitializedAsync();
    }

    private async Task Reload()
    {
        // Only these five values form the key; a change to GroupByOrg or either sort flag alone
        // does not trigger a reload.
        var parametersString = $"{OrgItemId}_{UserId}_{Multiple}_{InnerPlaceHolder}_{IncludeSelectLocationItem}";

        if (parametersString == _renderedParameters)
            return;

        _renderedParameters = parametersString;
        
        InnerPlaceHolder = Multiple
            ? LocalizationHelper.Localize<LocationsSelector<T>>(this, "PlaceHolder.Multiple")
            : LocalizationHelper.Localize<LocationsSelector<T>>(this, "PlaceHolder.One");

        // Clearing the items and re-rendering before the awaits shows an empty list while
        // locations load.
        InnerItems = null;
        this.StateHasChanged();



        var items = new List<Select2ItemBase>();

        // A positive OrgItemId wins over UserId; null, zero or a negative id falls through to the
        // user or the request with id 0.
        if (OrgItemId is > 0)
        {
            var org = await OrganizationShared.GetOrgByItemId(OrgItemId.Value);
            items.AddRange(await GetSelect2Items(org));
        }
        else
        {
            if (UserId.HasValue)
            {
                var orgs = (await OrganizationShared.GetOrgsByUserId(UserId)).Where(org => org.OrgItemId != OrgItemId);
                items.AddRange(await GetSelect2Items(orgs.ToArray()));
            }
            else
            {
                items.AddRange(await GetSelect2ItemsFoAllOrganizations());
            }
        }

        // The optional first item has value "0" and shows the localized placeholder text.
        InnerItems = (IncludeSelectLocationItem ? new Select2ItemBase[] { new Select2Item("0", InnerPlaceHolder) } : []).Union(items)
            .ToArray();

        this.StateHasChanged();
    }

    protected override async Task OnParametersSetAsync()
    {
        await Reload();

        await base.OnParametersSetAsync();
    }

    private async Task<Select2ItemBase[]> GetSelect2Items(params OrgUi[] organizations)
    {
        var result = new List<Select2ItemBase>();
        // With SortOrganizations off, every key is null, and LINQ's stable OrderBy keeps the
        // original organization order.
        foreach (var organization in organizations.OrderBy(x => SortOrganizations ? x.Name : null))
        {
            var locations = await GetLocations(organization);
            locations = ApplyLocationsDefaults(locations);

            var source = locations.Select(loc => new Select2Item
            {
                Text = loc.LocationName ?? string.Empty,
                Value = loc.Id.ToString()
            });
            // Sorting by Value compares the id text, so id 10 sorts before id 9.
            source = SortLocationsByLabel ? source.OrderBy(x => x.Text) : source.OrderBy(x => x.Value);

            if (!GroupByOrg)
            {
                result.AddRange(source.ToArray());
                continue;
            }

            var items = source.ToArray();
            // Organizations left with no locations get no group header at all.
            if (items.Any())
                result.AddRange([new Select2Group { Text = organization.Name, Items = items }]);
        }

        return result.ToArray();
    }

    private async Task<Select2ItemBase[]> GetSelect2ItemsFoAllOrganizations()
    {
        var locations = await GetLocations(new OrgUi
        {
            OrgItemId = 0
        });

        var items = ApplyLocationsDefaults(locations).Select(loc => new Select2Item
            {
                Text = loc.LocationName ?? string.Empty,
                Value = loc.Id.ToString()
            })
            .OrderBy(z => SortLocationsByLabel ? z.Text : z.Value);

        items = SortLocationsByLabel ? items.OrderBy(x => x.Text) : items.OrderBy(x => x.Value);

        return items.ToArray();
    }

    /// <summary>
    /// Locations with an id of zero or below are dropped unless IncludeDefaultLocation is set. The
    /// localized "All" entry with id -1 is added after this filter, so it is not removed by it.
    /// </summary>
    private OrganizationLocationUi[] ApplyLocationsDefaults(OrganizationLocationUi[] locations) =>
        locations
            .Where(o => IncludeDefaultLocation || o.Id > 0)
            .Union(IncludeAllLocation
            ? [
                new ()
                {
                    Id = -1,
                    LocationName = LocalizationHelper.Localize<LocationsSelector<T>>(this, "All")
                }]
            : [])
            .ToArray();

    private async Task<OrganizationLocationUi[]> GetLocations(OrgUi org)
    {
        // A null result from the controller becomes an empty array, so callers never see null.
        return (await OrganizationShared.GetOrganizationLocationsFromDb(org.OrgItemId))?.ToArray() ?? [];
    }
}
