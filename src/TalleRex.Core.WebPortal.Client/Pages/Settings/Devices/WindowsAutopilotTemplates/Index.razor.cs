/*
 * Lists Windows Autopilot templates in a table and turns each row action into either navigation or
 * a server call. Creating and copying both open the Add page, and copying also passes the source
 * id as a query parameter. Editing opens the Edit page with the id in the path. Deleting and
 * resetting first ask the user to confirm, then call the devices controller and report the outcome
 * in a toast.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Devices.WindowsAutopilotTemplates;

[Authorize]
[Route("/settings/windows-autopilot-templates/index")]
[Layout(typeof(MainLayout))]
public partial class Index
{
    [Inject] IconsService I { get; set; } = default!;
    [Inject] IStringLocalizer<Index> L { get; set; } = default!;
    /// <summary>
    /// Supplies the confirm, warning and success texts used by the delete and reset actions.
    /// </summary>
    [Inject] IStringLocalizer<Index> Loc { get; set; } = default!;
    [Inject] IJSRuntime Js { get; set; } = default!;
    [Inject] IDevicesController DevicesController { get; set; } = default!;
    [Inject] NavigationManager NavigationManager { get; set; } = default!;

    /// <summary>
    /// Starts as null; DeleteTemplate checks it before reloading, so deleting still works while no
    /// table is attached.
    /// </summary>
    SimpleTable<WindowsAutopilotTemplateUi> _table = null!;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
    }

    void CreateTemplate()
    {
        // Builds the Add URL with no query parameters, which is the only difference from
        // CopyTemplate.
        var url = UrlInfo.BuildUrl(Control.WindowsAutopilotTemplates_Add);
        NavigationManager.NavigateTo(url);
    }

    /// <summary>
    /// Builds the Edit page link for the Name column, passing the template id in the path, where the
    /// Edit page's route takes it.
    /// </summary>
    static string BuildEditTemplateUrl(int id)
    {
        return UrlInfo.BuildUrl(Control.WindowsAutopilotTemplates_Edit) + "/" + id.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    void CopyTemplate(int id)
    {
        // The source id goes into the CopyFromId query parameter, so copying reuses the Add page
        // rather than a separate route.
        var qparam = new QueryParams
        {
            { QueryParam.CopyFromId, id.ToString() }
        };
        var url = UrlInfo.BuildUrl(Control.WindowsAutopilotTemplates_Add, queryParams: qparam);
        NavigationManager.NavigateTo(url);
    }

    async Task DeleteTemplate(int id)
    {
        // If the user cancels the browser confirm, the method returns without calling the server.
        if (!await JsHelper.Confirm(Js, Loc["ConfirmMessage.Delete"]))
            return;

        try
        {
            var success = await DevicesController.RemoveWindowsAutopilotTemplate(null, id);
            // A false result shows a warning and leaves the table unchanged; the table is reloaded
            // only after a successful removal.
            if (!success)
            {
                await JsHelper.ToastWarning(Js, Loc["WarningMessage.Delete"], timeout: 5000);
                return;
            }
            if (_table is not null)
                await _table.Reload(true);
            await JsHelper.ToastSuccess(Js, Loc["SuccessMessage.Delete"], timeout: 5000);
        }
        catch (Exception ex)
        {
            // Any exception from the removal, the reload or the toasts is shown as an error toast
            // instead of escaping the event handler.
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    async Task ResetTemplateToDefault(int id)
    {
        if (!await JsHelper.Confirm(Js, Loc["ConfirmMessage.ResetToDefault"]))
            return;

        try
        {
            // The call returns no result to check, so any call that does not throw is reported as
            // a success.
            await DevicesController.ResetWindowsAutopilotTemplateToDefault(null, id);
            await JsHelper.ToastSuccess(Js, Loc["SuccessMessage.ResetToDefault"], timeout: 5000);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }
}
