/*
 * Shows the last update log in a collapsible panel and fetches it only while the panel is
 * expanded. Refresh clears the held logs, then loads them from the update dashboard controller
 * behind a global spinner if the panel is open, and shows any error as a toast. Both the first
 * initialization and every collapse toggle go through Refresh. Because _collapsed starts true,
 * nothing is fetched on first load.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog;
using TalleRex.Core.WebPortal.Components.Attributes;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Routing;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.UpdateDashboard.Components;

/// <summary>
/// internal implementation of <see cref="LogsPanel"/>
/// </summary>
[Layout(typeof(Shared.MainLayout))]
[Authorize]
public partial class LogsPanel : ComponentBase
{
    private TaskLogDetailsUi[]? _logs;
    private bool _collapsed = true;

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        await Refresh();
        await base.OnInitializedAsync();
    }

    public async Task Refresh()
    {
        // Clearing first means a collapsed panel or a failed fetch leaves _logs null rather than
        // stale.
        _logs = null;
        if (!_collapsed)
        {
            GlobalSpinner? spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                _logs = await UpdateDashboardProxy.GetLastUpdateLog();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                // ShowSpinner may return null. Disposing in finally removes the spinner on failure
                // too.
                if (spinner!=null)
                    await spinner.DisposeAsync();
            }
        }
    }

    /// <summary>
    /// Stores the new state before refreshing, so expanding loads the log and collapsing drops it.
    /// </summary>
    private async Task OnCollapsedChanged(bool value)
    {
        _collapsed = value;
        await Refresh();
    }

    [Inject]
    private IStringLocalizer<TaskActivityLocalization> LocTaskActivityLocalization { get; set; } = null!;
    
    [Inject]
    private IUpdateDashboardController UpdateDashboardProxy { get; set; } = null!;

    [Inject]
    private IJSRuntime JS { get; set; } = null!;
}
