/*
 * Fills a clearable dropdown with an organization's locations. The items are loaded from the
 * shared controller for the OrgItemId parameter.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public class OrganizationLocationsSelector : DropdownSelectorBase<int>
{
    [Inject] protected IOrganizationSharedController Controller { get; set; } = null!;

    [Parameter] public int OrgItemId { get; set; }

    public OrganizationLocationsSelector()
    {
        // Set in the constructor, so clearing is enabled before any parameters are applied.
        AllowClear = true;
    }

    protected override async Task LoadAsync()
    {
        var orgLocations = await Controller.GetOrganizationLocationsFromDb(OrgItemId);

        // A null result becomes an empty list. A location without a name shows the localized
        // default label, while the item keeps its Id as the value.
        Items = orgLocations?
            .Select(x => new DropdownSelectorItem<int>(
                x.Id,
                x.LocationName ?? this.Localize("Label.Default")
            )).ToArray() ?? [];
    }
}
