using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components;

/// <summary>
/// Location picker for Azure Security settings.
/// Groups the locations stored in the database by organization name.
/// Supports reading from a single organization or from all organizations owned by a user.
/// </summary>
public class LocationsPicker : ComponentBase
{
    /// <summary>
    /// Forwarded as the input ID for label association and ARIA hints.
    /// </summary>
    [Parameter]
    public string? Id { get; set; }

    /// <summary>
    /// When set, loads locations for this organization.
    /// </summary>
    [Parameter]
    public int? OrgItemId { get; set; }

    /// <summary>
    /// When set and OrgItemId is not set, loads locations from all organizations owned by this user.
    /// </summary>
    [Parameter]
    public int? UserId { get; set; }

    /// <summary>
    /// Whether the picker is disabled.
    /// </summary>
    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// Currently selected location identifiers.
    /// </summary>
    [Parameter]
    public int[] SelectedValues { get; set; } = Array.Empty<int>();

    /// <summary>
    /// Occurs when the selected location identifiers change.
    /// </summary>
    [Parameter]
    public EventCallback<int[]> SelectedValuesChanged { get; set; }

    /// <summary>
    /// Rebuilt on every load; an organization with no valid locations adds no group, so the array
    /// can be empty.
    /// </summary>
    private DropdownSelectorGroup<int>[] _groups = Array.Empty<DropdownSelectorGroup<int>>();
    private bool _isLoading = true;
    /// <summary>
    /// Key of the OrgItemId/UserId pair last loaded, so a re-render with the same pair skips the
    /// fetch.
    /// </summary>
    private string? _loadedFor;
    /// <summary>
    /// Incremented per load, so only the latest load updates the groups and loading state.
    /// </summary>
    private int _loadVersion;
    
    [Inject]
    private IStringLocalizer<LocationsPicker> L { get; set; } = null!;

    [Inject]
    private IOrganizationSharedController OrganizationShared { get; set; } = null!;

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DropdownSelector<int>>(0);
        builder.AddComponentParameter(1, "Id", Id);
        builder.AddComponentParameter(2, "Class", "styled-as-input");
        builder.AddComponentParameter(3, "Groups", (IReadOnlyList<DropdownSelectorGroup<int>>)_groups);
        builder.AddComponentParameter(4, "Multiple", true);
        builder.AddComponentParameter(5, "ShowSearch", true);
        builder.AddComponentParameter(6, "ShowTags", true);
        builder.AddComponentParameter(7, "ShowTagsBelow", true);
        builder.AddComponentParameter(8, "AllowClear", true);
        builder.AddComponentParameter(9, "IsLoading", _isLoading);
        builder.AddComponentParameter(10, "Disabled", Disabled);
        builder.AddComponentParameter(11, "SelectedValues", (IReadOnlyList<int>)SelectedValues);
        builder.AddComponentParameter(12, "SelectedValuesChanged",
                                      EventCallback.Factory.Create<IReadOnlyList<int>>(this, OnSelectedValuesChanged));
        builder.AddComponentParameter(13, "DefaultLabel", L["PlaceHolder.Multiple"].Value);
        builder.AddComponentParameter(14, "SearchPlaceholder", L["Search"].Value);
        builder.AddComponentParameter(15, "EmptyItemsText", L["NoLocations"].Value);
        builder.AddComponentParameter(16, "NoItemsText", L["NoMatchingLocations"].Value);
        builder.CloseComponent();
    }

    /// <inheritdoc />
    protected override async Task OnParametersSetAsync()
    {
        // Example: OrgItemId 5 with no UserId gives "5_", and no OrgItemId with UserId 3 gives
        // "_3"; both null gives "_".
        string cacheKey = $"{OrgItemId}_{UserId}";
        if (cacheKey == _loadedFor)
        {
            return;
        }

        // Stored before the load, so a parameter set arriving mid-load with the same pair does not
        // start a second fetch, and a failed load is not retried until the pair changes.
        _loadedFor = cacheKey;
        await LoadAsync();
    }

    private async Task LoadAsync()
    {
        int version = ++_loadVersion;
        _isLoading = true;
        try
        {
            OrgUi[] orgs;

            // Zero and negative values fall through to the user or default mode, so OrgItemId 0
            // with a UserId reads the user's organizations.
            if (OrgItemId is > 0)
            {
                // Single organization mode
                OrgUi org = await OrganizationShared.GetOrgByItemId(OrgItemId.Value);
                orgs = [org];
            }
            else if (UserId is not null)
            {
                // User mode — fetch all organizations for the user
                OrgUi[] allOrgs = await OrganizationShared.GetOrgsByUserId(UserId);
                // Exclude the organization matching OrgItemId if it's in the list
                orgs = allOrgs.Where(org => org.OrgItemId != OrgItemId).ToArray();
            }
            else
            {
                // No organization or user specified — use organization item 0
                orgs = [new OrgUi { OrgItemId = 0 }];
            }

            // Group locations by organization
            List<DropdownSelectorGroup<int>> groups = new List<DropdownSelectorGroup<int>>();

            // One fetch per organization, awaited in turn, so load time grows with the number of
            // organizations.
            foreach (OrgUi organization in orgs)
            {
                // A null result is treated as no locations rather than failing the whole load.
                OrganizationLocationUi[] locations = await OrganizationShared.GetOrganizationLocationsFromDb(organization.OrgItemId)
                                                    ?? Array.Empty<OrganizationLocationUi>();

                // Valid location entries only.
                OrganizationLocationUi[] validLocations = locations.Where(location => location.Id > 0)
                    .OrderBy(location => location.LocationName)
                    .ToArray();

                // Every item is enabled; the location Id is the selected value, so Ids are
                // expected to be unique across groups.
                DropdownSelectorItem<int>[] items = validLocations.Select(location => new DropdownSelectorItem<int>(location.Id,
                                                                           location.LocationName ?? string.Empty,
                                                                           disabled: false)).ToArray();

                // Organizations with no valid locations get no empty heading.
                if (items.Length > 0)
                {
                    groups.Add(new DropdownSelectorGroup<int>(organization.Name ?? string.Empty, items));
                }
            }

            if (version == _loadVersion)
            {
                _groups = groups.ToArray();
            }
        }
        finally
        {
            // Cleared even when a fetch throws, so the dropdown stops showing its loading state;
            // the exception still reaches the caller.
            if (version == _loadVersion)
            {
                _isLoading = false;
            }
        }
    }
    
    private async Task OnSelectedValuesChanged(IReadOnlyList<int> values)
    {
        // Kept locally so the next render passes the new selection down even when the parent does
        // not bind it back.
        SelectedValues = values.ToArray();
        if (SelectedValuesChanged.HasDelegate)
        {
            await SelectedValuesChanged.InvokeAsync(SelectedValues);
        }
    }
}
