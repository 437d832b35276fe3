/*
 * Blazor page that loads mailbox storage statistics for the organization item given by the
 * orgItemId query value when it first initializes. A failed load is shown as a toast error and
 * leaves the model null. DateToString formats dates for display and turns the default DateTime
 * into a blank value.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.StorageUsage;

[Authorize]
[Route("/organizations/exchange-server/mailboxes/storage-usage-breakdown")]
[Layout(typeof(MainLayout))]
public partial class Breakdown
{
    /// <summary>
    /// Stays null until the fetch succeeds, and stays null if it throws, so rendering has to handle
    /// a missing model.
    /// </summary>
    private StorageUsageBreakdown _model;

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Inject]
    private IMailboxesController Controller { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _model = await Controller.GetMailboxesStatistics(OrgItemId);
        }
        catch (Exception exc)
        {
            // The error is shown as a toast and not rethrown, so initialization still runs to its
            // end.
            await ErrorHelper.ToastError(Js, exc);
        }

        await base.OnInitializedAsync();
    }

    private static string DateToString(DateTime date)
    {
        // default(DateTime), 0001-01-01 00:00:00, means no value and renders as an empty string;
        // any other date uses the current culture's general format.
        return date != default ? date.ToString(CultureInfo.CurrentCulture) : string.Empty;
    }
}
