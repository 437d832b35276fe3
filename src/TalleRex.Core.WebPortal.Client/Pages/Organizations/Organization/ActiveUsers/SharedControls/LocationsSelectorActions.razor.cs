/*
 * Renders a searchable dropdown of locations for one organization, for the organizations returned
 * for a user, or for all organizations, and loads that list once when the component initializes.
 * Reload picks the source. GetLocations fetches each organization's locations.
 * ApplyLocationsDefaults filters them and adds the optional "All" entry. ConvertValue turns each
 * integer id into T. A selection coming back through OnItemSelectedInternal updates SelectedValue,
 * then raises SelectedValueChanged and OnItemSelected in that order.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public class LocationsSelectorActions<T> : ComponentBase
{
    [Parameter] public int? OrgItemId { get; set; }
    [Parameter] public int? UserId { get; set; }

    [Parameter] public bool IncludeDefaultLocation { get; set; }

    [Parameter] public bool IncludeAllLocation { get; set; }
    [Parameter] public bool IncludeSelectLocationItem { get; set; }
    [Parameter] public bool SortOrganizations { get; set; }
    [Parameter] public bool SortLocationsByLabel { get; set; }
    [Parameter] public bool Multiple { get; set; }

    [Parameter] public string Class { get; set; } = "";
    [Parameter] public bool AllowClear { get; set; }
    [Parameter] public string DefaultLabelText { get; set; }
    [Parameter] public string NoItemsText { get; set; }
    [Parameter] public T SelectedValue { get; set; }
    [Parameter] public bool GroupByOrg { get; set; } = true;
    [Parameter] public EventCallback<T> SelectedValueChanged { get; set; }
    [Parameter] public EventCallback<T> OnItemSelected { get; set; }

    [Inject] IOrganizationSharedController OrganizationShared { get; set; }
    [Inject] IStringLocalizer<LocationsSelectorActions<T>> Localize { get; set; }

    /// <summary>
    /// Filled only by Reload and handed to the dropdown as a read-only list; the same instance is
    /// cleared and refilled rather than replaced.
    /// </summary>
    private List<DropdownSelectorItem<T>> _items = new();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed constants so the renderer can diff parameters between
        // renders.
        builder.OpenComponent<DropdownSelector<T>>(0);
        builder.AddComponentParameter(1, "Class", Class);
        builder.AddComponentParameter(2, "Items", (IReadOnlyList<DropdownSelectorItem<T>>)_items);
        builder.AddComponentParameter(3, "OnItemSelected", EventCallback.Factory.Create<T>(this, OnItemSelectedInternal));
        builder.AddComponentParameter(4, "ShowSearch", true);
        builder.AddComponentParameter(5, "SearchPlaceholder", $"{Localize["Search"]}...");
        builder.AddComponentParameter(6, "DefaultLabel", DefaultLabelText ?? (string)Localize["All"]);
        builder.AddComponentParameter(7, "NoItemsText", NoItemsText ?? (string)Localize["NoItemsFound"]);
        builder.AddComponentParameter(8, "SelectedValue", SelectedValue);
        // A value pushed back by the dropdown through this callback only updates the local
        // SelectedValue; the parent callbacks are raised only from OnItemSelectedInternal.
        builder.AddComponentParameter(9, "SelectedValueChanged", EventCallback.Factory.Create<T>(this, value => { SelectedValue = value; }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // Items are loaded only here, so later parameter changes do not reload them.
        await Reload();
    }

    private async Task Reload()
    {
        _items.Clear();

        var items = new List<DropdownSelectorItem<T>>();

        // A positive OrgItemId takes precedence over UserId. In the user branch OrgItemId is null
        // or not positive, and only organizations whose id equals that value are filtered out.
        // With neither set, locations are requested for organization id 0.
        if (OrgItemId > 0)
            items.AddRange(await GetDropdownItems(new OrgUi { OrgItemId = OrgItemId.Value }));
        else if (UserId.HasValue)
            items.AddRange(await GetDropdownItems((await OrganizationShared.GetOrgsByUserId(UserId))
                .Where(org => org.OrgItemId != OrgItemId).ToArray()));
        else
            items.AddRange(await GetDropdownItemsForAllOrganizations());
        
        // The placeholder with value 0 goes into the just-emptied _items before the loaded items
        // are appended, so it is always first.
        if (IncludeSelectLocationItem)
            _items.Insert(0, new DropdownSelectorItem<T>(ConvertValue(0), Localize["PlaceHolder.One"]
            ));

        _items.AddRange(items);
    }

    private async Task<List<DropdownSelectorItem<T>>> GetDropdownItems(params OrgUi[] organizations)
    {
        var result = new List<DropdownSelectorItem<T>>();
        var allAdded = false;
        // When SortOrganizations is false every key is null, and the stable OrderBy keeps the
        // incoming order.
        foreach (var org in organizations.OrderBy(x => SortOrganizations ? x.Name : null))
        {
            var locations = await GetLocations(org);
            locations = ApplyLocationsDefaults(locations);
            // Keeps a single "All" entry. After the first organization, entries with Id -1 are
            // removed when IncludeAllLocation is set, so three organizations yield one -1 item,
            // from the first.
            if (allAdded)
                locations = locations.Where(l => l.Id != -1).ToArray();
            allAdded = IncludeAllLocation;

            var items = locations.Select(loc => new DropdownSelectorItem<T>(
                ConvertValue(loc.Id),
                loc.LocationName ?? string.Empty
            ));

            // Sorting is done per organization, so groups stay in organization order. Key sorting
            // compares text, so ids 2 and 10 come out as 10 then 2, and the -1 entry is sorted
            // with the rest rather than placed first.
            items = SortLocationsByLabel ? items.OrderBy(x => x.Label) : items.OrderBy(x => x.Key?.ToString());

            result.AddRange(items);
        }

        return result;
    }

    private async Task<List<DropdownSelectorItem<T>>> GetDropdownItemsForAllOrganizations()
    {
        var locations = await GetLocations(new OrgUi { OrgItemId = 0 });
        locations = ApplyLocationsDefaults(locations);

        var items = locations.Select(loc => new DropdownSelectorItem<T>(
            ConvertValue(loc.Id),
            loc.LocationName ?? string.Empty
        ));

        items = SortLocationsByLabel ? items.OrderBy(x => x.Label) : items.OrderBy(x => x.Key?.ToString());

        return items.ToList();
    }

    /// <summary>
    /// Ids of zero or less are dropped unless IncludeDefaultLocation is set. The "All" item with Id
    /// -1 is then added when IncludeAllLocation is set.
    /// </summary>
    private OrganizationLocationUi[] ApplyLocationsDefaults(OrganizationLocationUi[] locations)
        => locations.Where(o => IncludeDefaultLocation || o.Id > 0)
            .Union(IncludeAllLocation
                ? [new OrganizationLocationUi { Id = -1, LocationName = Localize["All"] }]
                : Array.Empty<OrganizationLocationUi>()).ToArray();

    /// <summary>
    /// A null result from the controller becomes an empty array; otherwise the returned sequence is
    /// spread into a new array.
    /// </summary>
    private async Task<OrganizationLocationUi[]> GetLocations(OrgUi org) =>
        await OrganizationShared.GetOrganizationLocationsFromDb(org.OrgItemId) is { } i
            ? [.. i]
            : Array.Empty<OrganizationLocationUi>();

    /// <summary>
    /// Both int and int? come from the boxed int, and string gets the decimal text, so 5 becomes
    /// "5". Any other T gets its default, so every item then shares one value.
    /// </summary>
    private T ConvertValue(int value)
    {
        if (typeof(T) == typeof(int) || typeof(T) == typeof(int?))
            return (T)(object)value;
        if (typeof(T) == typeof(string))
            return (T)(object)value.ToString();
        return default;
    }

    private async Task OnItemSelectedInternal(T value)
    {
        SelectedValue = value;
        // SelectedValueChanged is awaited before OnItemSelected, so a two-way bound parent has the
        // new value before the selection handler runs.
        await SelectedValueChanged.InvokeAsync(value);
        await OnItemSelected.InvokeAsync(value);
    }
}
