/*
 * Loads security scores and Microsoft Defender incident counts for a widget tab concurrently when
 * the component initializes. Each loader sets its own loading flag, calls the reports controller
 * only when the needed ids are present, toasts any exception, and always clears its flag and
 * re-renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Reports;
using TalleRex.Core.WebPortal.Dto.Reports;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs;

public partial class SecurityTab
{
    [Inject]
    private IReportsController ReportsController { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    private bool _isScoresLoading = true;
    private bool _isIncidentDataLoading = true;
    private CustomerSnapshotReportScoresModelUi? _data;
    private IncidentsCountModelUi? _incidentsCountData;

    protected override async Task OnInitializedAsync()
    {
        // Both loaders start before awaiting, so the requests run concurrently; each catches its
        // own exceptions, so one failing never stops the other.
        var tasks = new[]
        {
            LoadScoresData(), LoadIncidentsData()
        };
        await Task.WhenAll(tasks);
        await base.OnInitializedAsync();
    }

    private async Task LoadScoresData()
    {
        try
        {
            _isScoresLoading = true;

            // Without OrgItemId no request is made and _data stays null.
            if (OrgItemId != null)
            {
                _data = await ReportsController.GetSecurityScoresForWidget(OrgItemId.Value);    
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Runs on success, failure or skip, so the indicator never sticks; StateHasChanged
            // re-renders this half without waiting for the other.
            _isScoresLoading = false;
            StateHasChanged();
        }
    }

    private async Task LoadIncidentsData()
    {
        try
        {
            _isIncidentDataLoading = true;
            
            // Both ids are required; if either is null, the count stays null.
            if (PackageId != null && OrgItemId != null)
            {
                _incidentsCountData = await ReportsController.GetMicrosoftDefenderIncidentsCount(PackageId.Value,OrgItemId.Value);    }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isIncidentDataLoading = false;
            StateHasChanged();
        }
    }
}
