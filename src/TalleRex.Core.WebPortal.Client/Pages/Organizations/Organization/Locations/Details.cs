/*
 * Blazor page that shows one organization location, or a create view when the "id" query value is
 * absent, with its query values bound from the URL. Initialization runs first: it reads the menu
 * defaults for the user and package and fetches the tabs to offer. Each parameter set then reloads
 * the location's basic info. Failures in either step are shown as toast errors instead of being
 * rethrown, so the page still renders with whatever state it already had. The header properties
 * derive their text from the loaded location, and the back action builds the list URL from the
 * query values.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Certificates.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Documents.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.PhotoGallery.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Locations.Components.DetailsTabs;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Tabs;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Locations;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/locations/details")]
public partial class Details : ComponentBase
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// A null Id means create mode: the titles switch to create text and no location is fetched.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int? Id { get; set; }

    [Inject]
    private TalleRex.Core.WebPortal.Client.Services.IconsService Icons { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private IViewTabsController ViewTabsController { get; set; }

    [Inject]
    private MenuSingleton Menu { get; set; }

    [Inject]
    private ILocationsController LocationsController { get; set; }

    [Inject]
    private IStringLocalizer<Details> Localize { get; set; }

    /// <summary>
    /// Starts true and is set true again for each reload; it is cleared even when the load fails,
    /// because that exception is caught.
    /// </summary>
    private bool _isLoading = true;
    private int? UserId { get; set; }
    private OrganizationLocationUi? Location { get; set; }
    private LocationViewTabs _selectedTab = LocationViewTabs.General;
    /// <summary>
    /// Defaults to General alone, so a failed tab fetch still leaves one tab to show.
    /// </summary>
    private List<LocationViewTabs> _allTabs = [LocationViewTabs.General];

    private string GetPageTitle(string title)
    {
        if (Id.HasValue == false)
            return Localize["PageTitle_AddLocation"];

        return title;
    }

    private string HeaderTitle
    {
        get
        {
            if (Id.HasValue == false)
                return Localize["PageTitle_CreateLocation"];

            // Shows the placeholder while Location is null, either before the load or after a
            // failed one.
            return Location?.LocationName ?? Localize["PageTitle_Placeholder"];
        }
    }

    /// <summary>
    /// Joins the non-blank city and state; for example, City "Austin" with a blank State gives
    /// "Austin", and two blank values give an empty string, not null.
    /// </summary>
    private string? HeaderPlace => Location is null
        ? null
        : string.Join(", ", new[] { Location.City, Location.State }.Where(x => string.IsNullOrWhiteSpace(x) == false));

    private bool HasHeaderMeta => string.IsNullOrWhiteSpace(Location?.LocationCode) == false
        || string.IsNullOrWhiteSpace(HeaderPlace) == false;

    /// <summary>
    /// Rebuilt on each access, pairing every available tab with its localized label.
    /// </summary>
    private IReadOnlyList<DropdownSelectorItem<LocationViewTabs>> MobileTabs => _allTabs
        .Select(x => new DropdownSelectorItem<LocationViewTabs>(x, LocalizationHelper.Localize(x)))
        .ToArray();

    protected override async Task OnInitializedAsync()
    {
        var menu = await Menu.Defaults.Value;

        // Only fills UserId from the menu when it is still unset or zero.
        if (UserId is null or 0)
            UserId = menu.UserId;

        try
        {
            // Uses the menu's package, not the PackageId query value; a null package becomes 0.
            _allTabs = await ViewTabsController.GetLocationViewTabs(Id, menu.PackageId.GetValueOrDefault());
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }

        await base.OnInitializedAsync();
    }

    protected override async Task OnParametersSetAsync()
    {
        _isLoading = true;

        try
        {
            // If this throws, Location keeps its previous value.
            Location = await LoadBasicLocationInfo();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }

        await base.OnParametersSetAsync();
        _isLoading = false;
    }

    private async Task<OrganizationLocationUi?> LoadBasicLocationInfo()
    {
        // A null result from the controller becomes an exception, which the caller catches and
        // shows as a toast.
        if (Id.HasValue)
            return await LocationsController.GetOrganizationLocationFast(Id.Value)
                ?? throw new Exception("Location not found");

        return null;
    }

    private void OnMobileTabSelected(LocationViewTabs tab) =>
        _selectedTab = tab;

    private void BackToList()
    {
        // Returns to the locations list, keeping the current package and organization item from
        // the query.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(
            Control.SpaceExchangeServer_Locations,
            packageId: PackageId,
            orgItemId: OrgItemId));
    }
}
