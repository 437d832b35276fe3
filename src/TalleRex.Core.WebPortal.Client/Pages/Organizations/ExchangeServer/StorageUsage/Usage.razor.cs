/*
 * Blazor page that shows an organization's Exchange disk usage and lets the user start a
 * recalculation. On initialization it fetches the statistics for the orgItemId query value.
 * GetDiskUsage turns the used space into display text, and GetBreakdownPage builds a link to the
 * breakdown page for the same organization. RecalculateClicked asks for confirmation, requests the
 * recalculation and then calls OnInitializedAsync again to reload the statistics, with
 * _isRecalculating set while this runs.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.StorageUsage;

[Authorize]
[Route("/organizations/exchange-server/mailboxes/storage-usage")]
[Layout(typeof(MainLayout))]
public partial class Usage
{
    /// <summary>
    /// True while the recalculation request and the reload that follows are running; it is set back
    /// to false on both the success and the failure path.
    /// </summary>
    private bool _isRecalculating;
    /// <summary>
    /// Null until the first fetch succeeds. A failed reload leaves the previous value in place.
    /// </summary>
    private OrganizationStatisticsUi _statistics;

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Inject]
    private IOrganizationSharedController SharedController { get; set; }

    [Inject]
    private IMailboxesController Controller { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _statistics = await SharedController.GetExchangeStatisticsByOrganization(OrgItemId);
        }
        catch (Exception exc)
        {
            await ErrorHelper.ToastError(Js, exc);
        }

        await base.OnInitializedAsync();
    }

    private string GetDiskUsage()
    {
        if (_statistics == null)
        {
            return string.Empty;
        }

        // A negative value means unlimited. For example, -1 shows the localized "Unlimited" text,
        // while 0 shows "0".
        return _statistics.UsedDiskSpace >= 0
            ? _statistics.UsedDiskSpace.ToString()
            : LocalizationHelper.Localize(this, "Unlimited.Text");
    }

    private string GetBreakdownPage()
    {
        // Passing the current OrgItemId gives the breakdown page the same organization.
        return UrlInfo.BuildUrl(
            Control.SpaceExchangeServer_StorageUsageDetails,
            orgItemId: OrgItemId
        );
    }

    private async Task RecalculateClicked()
    {
        // If the user declines, the method returns before any state changes or requests are made.
        if (!await JsHelper.Confirm(Js, LocalizationHelper.Localize(this, "Warning.Recalculate")))
        {
            return;
        }

        try
        {
            _isRecalculating = true;

            await Controller.CalculateOrganizationDiskspace(OrgItemId);
            // Reloads the statistics by running initialization again. Fetch errors are shown as
            // toasts inside OnInitializedAsync and do not reach the catch below.
            await OnInitializedAsync();

            _isRecalculating = false;
        }
        catch (Exception exc)
        {
            // The flag is cleared before the toast is awaited, so the busy state ends even while
            // the error is being shown.
            _isRecalculating = false;
            await ErrorHelper.ToastError(Js, exc);
        }
    }
}
