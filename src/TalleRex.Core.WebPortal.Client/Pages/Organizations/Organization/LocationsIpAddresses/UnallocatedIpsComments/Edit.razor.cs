/*
 * Edits the comment attached to one unallocated IP address of an organization item, with the item,
 * record and address taken from the query string. On initialization it requests the IP geolocation
 * setting and the existing comment at the same time. If no comment comes back, it starts a fresh
 * one that holds only the address. Submitting stamps the item id onto the model, saves it, shows a
 * success toast and returns to the comment list. Failures are shown as an error toast and leave
 * the user on the page.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.LocationsIpAddresses.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.LocationsIpAddresses.UnallocatedIpsComments;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/all-locations-unallocated-ips-comment/edit")]
public partial class Edit
{
    [Inject]
    public IJSRuntime Js { get; set; } = default!;

    [Inject]
    public IconsService IconsService { get; set; } = default!;

    [Inject]
    public ILocationIpAddressesController LocationIpAddressesController { get; set; } = default!;

    [Inject]
    public ISystemSettingsController SystemSettingsController { get; set; } = default!;

    [Inject]
    public NavigationManager NavigationManager { get; set; } = default!;

    /// <summary>
    /// A query value that is absent leaves these ints at 0; PackageId is used only to build the
    /// back link.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "addressValue")]
    public string AddressValue { get; set; } = default!;

    private UnallocatedIPAddressCommentUi _model = default!;
    private bool _loadFailed = false;
    /// <summary>
    /// Blocks a second submit while a save is in flight; HandleSubmit returns early while this is
    /// true.
    /// </summary>
    private bool _isSubmitting = false;
    private bool _apiGeolocationEnabled = false;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await LoadAsync();
    }

    private async Task LoadAsync()
    {
        // Clears the flag and the model first so the page reflects only this load's outcome.
        _loadFailed = false;
        _model = default!;

        try
        {
            var geolocationTask = SystemSettingsController.CheckIfIpGeolocationApiEnabled();
            var modelTask = LocationIpAddressesController.GetUnallocatedIPAddressesComment(OrgItemId, Id, AddressValue);

            // Both requests run concurrently, and if either one throws, the whole load is marked
            // as failed.
            await Task.WhenAll([geolocationTask, modelTask]);

            // Both tasks have finished at this point, so reading Result does not block.
            _apiGeolocationEnabled = geolocationTask.Result;
            // A null response means there is no comment yet, so the form starts with the address
            // from the query filled in.
            _model = modelTask.Result ?? new UnallocatedIPAddressCommentUi
            {
                ExternalIp = AddressValue
            };
        }
        catch
        {
            // The exception is swallowed: _model stays null and only this flag records the
            // failure.
            _loadFailed = true;
        }
    }

    private string GetBackUrl()
        => UrlInfo.BuildUrl(
            control: Control.SpaceExchangeServer_AllLocationsUnallocatedIpsComments,
            packageId: PackageId,
            orgItemId: OrgItemId);

    private void BackToList() => NavigationManager.NavigateTo(GetBackUrl());

    private async Task HandleSubmit()
    {
        // Does nothing when loading produced no model or when a save is already running.
        if (_model is null || _isSubmitting) return;

        _isSubmitting = true;
        try
        {
            // The item id always comes from the query and overwrites whatever the loaded comment
            // held.
            _model.ItemId = OrgItemId;
            await LocationIpAddressesController.SaveUnallocatedIPAddressComment(_model);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.LocalizeFormat<Edit>(this, "Success_Updated", _model.ExternalIp ?? string.Empty));
            // Navigation happens only after the save and the toast both succeed; on an error the
            // form keeps its edits.
            BackToList();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Reset in finally so the form can be submitted again after either success or failure.
            _isSubmitting = false;
        }
    }
}
