/*
 * Blazor page that loads a remote AD user edit model for the device and account in the query
 * string, saves changes to it, and returns to the device's remote user list. Saving first
 * validates the form, then sends the model and shows a success or error toast. Save-and-exit
 * navigates away only after a successful save.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Address;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.RemoteAd;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ADSyncUsers;

[Route("/organizations/organization/adsync-users/edit")]
[Layout(typeof(MainLayout))]
public partial class Edit : ComponentBase
{
    private EditForm? _form;

    /// <summary>
    /// Stays null until the load in OnInitializedAsync returns.
    /// </summary>
    private RemoteAdUserEditModelUi? _model;
    /// <summary>
    /// True only while SaveAsync runs, and reset in its finally block even when saving fails.
    /// </summary>
    private bool _isSaving;

    [Inject] private IRemoteAdController RemoteAdController { get; set; }
    [Inject] private IJSRuntime Js { get; set; }
    [Parameter] [SupplyParameterFromQuery(Name = "accountId")] public int AccountId { get; set; }
    [Parameter] [SupplyParameterFromQuery(Name = "deviceId")] public int DeviceId { get; set; }
    [Parameter] [SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
    [Parameter] [SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }

    [Inject] private NavigationManager Nav { get; set; }

    [Inject] private TalleRex.Core.WebPortal.Client.Services.IconsService I { get; set; }
    protected override async Task OnInitializedAsync()
    {
        // The load uses only DeviceId and AccountId, while PackageId and OrgItemId are kept for
        // the return URL.
        _model = await RemoteAdController.GetRemoteAdUserEditModel(DeviceId, AccountId);

        StateHasChanged();
        await base.OnInitializedAsync();
    }

    private async Task<bool> SaveAsync()
    {
        _isSaving = true;

        try
        {
            // If the form reference is not yet bound, validation counts as failed and nothing is
            // sent.
            var validateOk = _form != null && await _form.Validate();

            if (!validateOk) return false;

            await RemoteAdController.UpdateRemoteAdUser(DeviceId, _model);

            await JsHelper.ToastSuccess(Js);

            return true;
        }
        catch (Exception ex)
        {
            // Any exception from validation, the update or the success toast ends up here, so the
            // caller gets false.
            await ErrorHelper.ToastError(Js, ex);

            return false;
        }
        finally
        {
            _isSaving = false;
        }
    }

    private async Task SaveClick() => await SaveAsync();

    private void ExitClick()
    {
        // Builds the list URL from PackageId and OrgItemId taken from the query string.
        Nav.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_DevicesRemoteUsers, packageId: PackageId, orgItemId: OrgItemId));
    }

    private async Task SaveExitClick()
    {
        var saveOk = await SaveAsync();

        // Stays on the page when validation or saving fails.
        if (saveOk) ExitClick();
    }
}
