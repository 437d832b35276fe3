/*
 * Shows system alerts fetched from the alerts controller and keeps them current. Initialization
 * loads once and, only when the response says alerts are enabled, starts a timer that reloads
 * every five minutes. Opening the panel also reloads. All three paths share LoadAlertsAsync, whose
 * _isLoading and _disposed flags skip a load while another is running or after disposal. Any load
 * failure replaces the response with an empty one.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.SystemAlerts;

namespace TalleRex.Core.WebPortal.Client.Shared.SystemAlerts;

public partial class SystemAlertsButton : ComponentBase, IAsyncDisposable
{
    [Inject] private ISystemAlertsController SystemAlertsController { get; set; }

    [Parameter] public string Class { get; set; }

    private SystemAlertsResponse _alertsResponse;
    private Timer _refreshTimer;
    private bool _isLoading;
    private bool _disposed;

    private const int RefreshIntervalMs = 5 * 60 * 1000; // 5 minutes

    protected override async Task OnInitializedAsync()
    {
        await LoadAlertsAsync();

        // Start refresh timer if system alerts are enabled.
        if (_alertsResponse?.Enabled == true)
        {
            StartRefreshTimer();
        }

        await base.OnInitializedAsync();
    }

    private async Task LoadAlertsAsync()
    {
        // A timer tick arriving while a panel-open load is still running is dropped rather than
        // queued.
        if (_disposed || _isLoading)
        {
            return;
        }

        try
        {
            _isLoading = true;

            _alertsResponse = await SystemAlertsController.GetSystemAlerts();
        }
        catch
        {
            // Silently fail - no alerts shown.
            _alertsResponse = new SystemAlertsResponse();
        }
        finally
        {
            _isLoading = false;

            if (!_disposed)
            {
                // The timer callback runs off the render dispatcher, so rendering goes through
                // InvokeAsync.
                await InvokeAsync(StateHasChanged);
            }
        }
    }

    private void StartRefreshTimer()
    {
        // Due time and period are both RefreshIntervalMs (300000 ms), so the first tick comes five
        // minutes after the initial load rather than immediately.
        _refreshTimer = new Timer(async _ =>
        {
            await LoadAlertsAsync();
        }, null, RefreshIntervalMs, RefreshIntervalMs);
    }

    private async Task OnPanelOpened()
    {
        await LoadAlertsAsync();
    }

    public async ValueTask DisposeAsync()
    {
        // Set before disposing the timer so a callback already in flight returns early or skips
        // StateHasChanged.
        _disposed = true;

        if (_refreshTimer != null)
        {
            await _refreshTimer.DisposeAsync();
            _refreshTimer = null;
        }
    }
}
