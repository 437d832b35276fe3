/*
 * Blazor page for editing one location IP address entry, identified by query-string ids. On
 * initialization it checks whether the current user may edit, then loads the geolocation setting,
 * the location dropdown items and the IP address record in parallel. Afterwards it asks the server
 * for a location matched by the record's IP address, which replaces the record's location when
 * positive. Submitting sends the model with the package address id and shows a success or error
 * toast, returning to the list only on success.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.LocationsIpAddresses.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.LocationsIpAddresses;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/all-locations-ip-address/edit")]
public partial class Edit : ComponentBase
{
    [Inject] public IJSRuntime Js { get; set; } = null!;
    [Inject] public IconsService IconsService { get; set; } = null!;
    [Inject] public NavigationManager NavigationManager { get; set; } = null!;
    [Inject] public ILocationIpAddressesController LocationIpAddressesController { get; set; } = null!;
    [Inject] public IOrganizationSharedController OrganizationShared { get; set; } = null!;
    [Inject] public ISystemSettingsController SystemSettingsController { get; set; } = null!;
    [Inject] public AuthStateProvider AuthStateProvider { get; set; } = null!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageAddressId")]
    public int PackageAddressId { get; set; }

    /// <summary>
    /// Null while loading or after a failed load; HandleSubmit does nothing while it is null.
    /// </summary>
    private TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations.LocationIpAddressUi? _model;
    /// <summary>
    /// These two copy the model's values at load time, so they keep the loaded values even if the
    /// form later changes _model's properties.
    /// </summary>
    private string? _loadedIpAddress;
    private int _loadedLocationId;
    private bool _loadFailed;
    private bool _isSubmitting;
    private bool _apiGeolocationEnabled;
    private bool _canEdit;
    private DropdownSelectorItem<int>[] _locationItems = Array.Empty<DropdownSelectorItem<int>>();
    /// <summary>
    /// Null when no dropdown item has the loaded location id as its key.
    /// </summary>
    private string? LocationName =>
        _locationItems.FirstOrDefault(item => item.Key == _loadedLocationId)?.Label;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        var currentUser = await AuthStateProvider.GetCurrentUser();
        _canEdit = AuthHelper.HasPermission(currentUser, PeerPerm.SpaceExchangeServerAllLocationsIpAddresses, RoleAccessTypeUi.Edit);
        await LoadAsync();
    }

    private async Task LoadAsync()
    {
        // Reset first so a repeated load never shows stale data or a stale failure flag.
        _loadFailed = false;
        _model = null;

        try
        {
            var geolocationTask = SystemSettingsController.CheckIfIpGeolocationApiEnabled();
            var locationsTask = LocationIpAddressFormHelper.LoadLocationItems(OrganizationShared, OrgItemId, Js);
            var modelTask = LocationIpAddressesController.GetIpAddress(Id);

            // If any of the three calls throws, WhenAll rethrows and the catch below marks the
            // load as failed; the Result reads that follow never block because every task has
            // completed.
            await Task.WhenAll(geolocationTask, locationsTask, modelTask);
            var model = modelTask.Result;
            // Runs only after the record arrives, because it needs the record's IP address.
            var locationByIpLocationId = await LocationIpAddressesController.GetLocationByIpAddress(model.IpAddress, OrgItemId);
            // For example, a returned 7 sets LocationId and _loadedLocationId to 7, while 0 or a
            // negative value keeps the record's own location.
            if (locationByIpLocationId > 0)
            {
                model.LocationId = locationByIpLocationId;
            }

            // Fields are set only after every call succeeds, so a failure leaves _model null.
            _apiGeolocationEnabled = geolocationTask.Result;
            _locationItems = locationsTask.Result;
            _loadedIpAddress = model.IpAddress;
            _loadedLocationId = model.LocationId;
            _model = model;
        }
        catch
        {
            // The exception is discarded; only the flag records the failure.
            _loadFailed = true;
        }
    }

    /// <summary>
    /// Carries the package and organization ids so the list reopens in the same context.
    /// </summary>
    private string GetBackUrl() => UrlInfo.BuildUrl(
        Control.SpaceExchangeServer_AllLocationsIpAddresses,
        packageId: PackageId,
        orgItemId: OrgItemId);

    private void BackToList() => NavigationManager.NavigateTo(GetBackUrl(), false);

    private async Task HandleSubmit()
    {
        // Blocks a second submit while an update is still pending.
        if (_model is null || _isSubmitting)
        {
            return;
        }

        _isSubmitting = true;
        try
        {
            // Copies the package address id from the query string onto the model, overwriting any
            // value it held.
            _model.PackageAddressId = PackageAddressId;
            await LocationIpAddressesController.UpdateLocationIpAddress(PackageId, OrgItemId, _model);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.LocalizeFormat(this, "Success_Updated", _model.IpAddress ?? string.Empty));
            // Reached only after a successful update; on error the user stays on the page.
            BackToList();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Cleared in finally so the form can be submitted again after an error.
            _isSubmitting = false;
        }
    }
}
