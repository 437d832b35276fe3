/*
 * A routed, authorized Blazor page for allocating IP addresses to locations, for the package and
 * organization item ids taken from the query string. On initialization it fetches the allocatable
 * addresses and the location choices at the same time and turns them into grouped and flat
 * dropdown data. Any load failure only sets a flag. Submitting copies the query ids into the bound
 * model and posts it. On success it shows a toast with the number of chosen addresses and
 * navigates back to the list. On error it shows a toast and stays on the page.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.LocationsIpAddresses.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.LocationsIpAddresses;

[Layout(typeof(MainLayout))]
[Route("/organizations/organization/all-locations-ip-address/allocate")]
[Authorize]
public partial class Allocate : ComponentBase
{
    /// <summary>
    /// Form-bound model. Its PackageId and OrgItemId are overwritten from the query parameters at
    /// submit time, so only the form's other fields come from user input.
    /// </summary>
    private readonly LocationAllocateIpAddressModel _model = new();
    private DropdownSelectorGroup<string>[] _ipGroups = [];
    private DropdownSelectorItem<int>[] _locationItems = [];
    /// <summary>
    /// Starts true so the first render shows the loading state before LoadAsync completes.
    /// </summary>
    private bool _isLoading = true;
    private bool _loadFailed;
    private bool _isSubmitting;

    [Inject] public IJSRuntime Js { get; set; } = null!;
    [Inject] public IconsService IconsService { get; set; } = null!;
    [Inject] public NavigationManager NavigationManager { get; set; } = null!;
    [Inject] public ILocationIpAddressesController LocationIpAddressesController { get; set; } = null!;
    [Inject] public IOrganizationSharedController OrganizationShared { get; set; } = null!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await LoadAsync();
    }

    private async Task LoadAsync()
    {
        _isLoading = true;
        _loadFailed = false;

        try
        {
            // Both requests are started before awaiting so they run concurrently; WhenAll rethrows
            // a failure from either, which the catch below handles.
            var addressesTask = LocationIpAddressesController.GetLocationIpAddressesForAllocation(PackageId, OrgItemId);
            var locationsTask = LocationIpAddressFormHelper.LoadLocationItems(OrganizationShared, OrgItemId, Js);
            await Task.WhenAll(addressesTask, locationsTask);
            // Reading Result does not block here because WhenAll has already completed both tasks.
            _ipGroups = LocationIpAddressFormHelper.BuildAllocationGroups(addressesTask.Result);
            _locationItems = locationsTask.Result;
        }
        catch
        {
            // The exception is not rethrown. The dropdown arrays keep their earlier values, which
            // are empty on the first load.
            _loadFailed = true;
        }
        finally
        {
            _isLoading = false;
        }
    }

    private string GetBackUrl() =>
        UrlInfo.BuildUrl(Control.SpaceExchangeServer_AllLocationsIpAddresses, packageId: PackageId, orgItemId: OrgItemId);

    private void BackToList()
    {
        NavigationManager.NavigateTo(GetBackUrl());
    }

    private async Task HandleSubmit()
    {
        // Ignores a second submit, such as a double click, while the allocate request is still
        // pending.
        if (_isSubmitting)
            return;

        _isSubmitting = true;

        try
        {
            _model.PackageId = PackageId;
            _model.OrgItemId = OrgItemId;

            await LocationIpAddressesController.AllocateLocationIpAddresses(_model);
            // The count in the message is the length of the model's address array at submit time.
            await JsHelper.ToastSuccess(Js,
                LocalizationHelper.LocalizeFormat<Allocate>(this, "Success_Allocated", _model.IpAddresses.Length));
            BackToList();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Resetting in finally lets the form be submitted again after an error.
            _isSubmitting = false;
        }
    }
}
