/*
 * Routed, login-protected page that lists and deletes the ESP profiles of one organization item in
 * a SimpleTable. GetProfiles turns the table's filter into a page of rows by passing it and
 * OrgItemId to the injected Intune controller. DeleteItem asks for confirmation, calls the
 * controller and then reloads the table so the removed row drops out. Failures in either path are
 * shown as toasts through the JS runtime rather than passed on.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.EspProfiles;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/devices/esp-profiles")]
public partial class Index : ComponentBase
{
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Inject]
    private IIntuneController Controller { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    private SimpleTable<IntuneEspProfileUi> _table = null!;

    private async Task<SimpleTablePagedData<IntuneEspProfileUi>> GetProfiles(
        SimpleTablePagedFilter filter)
    {
        try
        {
            return await TableDataHelper.ForSimpleTable(
                Controller.GetEspProfiles(filter.ToDto(), OrgItemId));
        }
        catch (Exception ex)
        {
            // After the toast, control falls through to return an empty page, so the table shows
            // no rows instead of receiving the exception.
            await ErrorHelper.ToastError(Js, ex);
        }

        return new SimpleTablePagedData<IntuneEspProfileUi>();
    }

    private async Task DeleteItem(int id)
    {
        // Nothing is deleted unless the user accepts the localized prompt; declining returns
        // before any controller call.
        if (!await JsHelper.Confirm(
            Js,
            LocalizationHelper.Localize<Index>(
                this,
                "Confirm.Delete"),
            null,
            false))
        {
            return;
        }

        try
        {
            await Controller.DeleteEspProfile(id);

            // Reload runs only after a successful delete, and the null check skips it if the table
            // reference is unset.
            if (_table is not null)
            {
                await _table.Reload(true);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }
}
