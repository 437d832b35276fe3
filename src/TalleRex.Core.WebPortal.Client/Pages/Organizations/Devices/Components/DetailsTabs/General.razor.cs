/*
 * Blazor component behind a device's general tab: it holds the device's telemetry points and a
 * live-connection status string. On initialization it loads the current user and asks the
 * controller whether real-time telemetry is configured. Only for devices with telemetry enabled,
 * it then subscribes to SignalR updates and loads stored telemetry for the selected period. Live
 * points and loaded points share the _telemetryData array, which is trimmed to the period window
 * and merged on load. The status is recomputed on hub events, on a 30-second timer and after each
 * data change, and DisposeAsync tears down the timer, handlers and subscription.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs;

public partial class General : ComponentBase, IAsyncDisposable
{
    [Inject] public AuthStateProvider AuthStateProvider { get; set; }
    [Inject] public IDevicesController DevicesController { get; set; }
    [Inject] public IJSRuntime Js { get; set; }
    [Inject] public TelemetrySignalRService TelemetrySignalR { get; set; }

    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public int PackageId { get; set; }
    [Parameter] public DeviceInfoUi DeviceInfo { get; set; }
    [Parameter] public EventCallback DeviceInfoUpdated { get; set; }

    private AuthUser _user;
    private TelemetryInfoUi[] _telemetryData;
    /// <summary>
    /// Holds the enum's default value until OnPeriodChanged sets it. In the live cutoff switch, any
    /// value not listed falls back to a 24-hour window.
    /// </summary>
    private TelemetryPeriod _selectedPeriod;
    private IAsyncDisposable _telemetrySubscription;
    /// <summary>
    /// ComputeConnectionState sets this to one of "reconnecting", "disconnected", "connecting",
    /// "connected" or "live".
    /// </summary>
    private string _connectionState = "connecting";
    /// <summary>
    /// Null means real-time telemetry is usable; otherwise it holds the message from the controller
    /// or the localized check-failure text.
    /// </summary>
    private string _liveTelemetryProblem;
    private bool _eventHubConnected;
    /// <summary>
    /// Ticks every 30 seconds so the status can fall from "live" to "connected" once no point newer
    /// than LiveTelemetryStaleMinutes remains, even with no incoming events.
    /// </summary>
    private Timer _livenessTimer;
    private const int LiveTelemetryStaleMinutes = 10;

    private bool _liveTelemetryConfigured => _liveTelemetryProblem == null;

    private bool CanConfigureTelemetry =>
        _user?.Role == Dto.Users.UserRoleUi.Administrator;

    protected override async Task OnInitializedAsync()
    {
        Console.WriteLine($"[General] OnInitializedAsync called, DeviceInfo.Id={DeviceInfo?.Id}, TelemetryEnabled={DeviceInfo?.TelemetryEnabled}");
        await base.OnInitializedAsync();

        _user = await AuthStateProvider.GetCurrentUser();

        try
        {
            _liveTelemetryProblem = await DevicesController.GetLiveTelemetryProblem();
        }
        catch (Exception exception)
        {
            Console.Error.WriteLine($"[General] Could not check the real-time telemetry configuration: {exception}");
            // A failed check is treated as a configuration problem, so no live subscription is
            // attempted.
            _liveTelemetryProblem = LocalizationHelper.LocalizeFormat<General>(this, "TelemetryCheckFailed", exception.Message);
        }

        // Returning here skips both the subscription and the load, leaving _telemetryData null for
        // devices without telemetry.
        if (DeviceInfo?.TelemetryEnabled != true)
            return;

        if (_liveTelemetryConfigured)
        {
            try
            {
                await SubscribeToLiveUpdates();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"[General] Live telemetry subscription failed: {ex.Message}");
                // A failed subscription does not stop the stored-telemetry load below.
                _connectionState = "disconnected";
            }
        }

        // Loading after subscribing means points that arrive during the fetch are already in
        // _telemetryData and get merged with the loaded result.
        await LoadTelemetryAsync(_selectedPeriod);
    }

    private async Task SubscribeToLiveUpdates()
    {
        if (DeviceInfo == null)
            return;

        TelemetrySignalR.ConnectionStateChanged += OnConnectionStateChanged;
        TelemetrySignalR.EventHubStatusChanged += OnEventHubStatusChanged;
        _telemetrySubscription = await TelemetrySignalR.SubscribeAsync(
            DeviceInfo.Id, OnRealTimeTelemetry);

        // The timer callback runs outside the renderer's context, which is why
        // RecomputeConnectionState re-renders through InvokeAsync.
        _livenessTimer = new Timer(_ => RecomputeConnectionState(), null,
            TimeSpan.FromSeconds(30), TimeSpan.FromSeconds(30));
    }

    private void OnConnectionStateChanged(HubConnectionState state)
    {
        RecomputeConnectionState();
    }

    private void OnEventHubStatusChanged(bool connected)
    {
        _eventHubConnected = connected;
        RecomputeConnectionState();
    }

    /// <summary>
    /// The checks run in order of precedence, hub state first. Example: hub Connected, event hub
    /// reported connected, newest point 4 minutes old gives "live"; the same point at 12 minutes
    /// old gives "connected".
    /// </summary>
    private string ComputeConnectionState()
    {
        var signalRState = TelemetrySignalR.ConnectionState;
        if (signalRState == HubConnectionState.Reconnecting)
            return "reconnecting";
        if (signalRState != HubConnectionState.Connected)
            return "disconnected";
        if (!_eventHubConnected)
            return "connecting";
        return HasRecentTelemetry() ? "live" : "connected";
    }

    private bool HasRecentTelemetry()
    {
        if (_telemetryData is not { Length: > 0 })
            return false;
        // Takes the maximum date rather than the last element because merged data is not kept in
        // chronological order. Dates are compared in UTC because live points are stored as local
        // time.
        return _telemetryData.Max(t => t.Date.ToUniversalTime()) >= DateTime.UtcNow.AddMinutes(-LiveTelemetryStaleMinutes);
    }

    private void RecomputeConnectionState()
    {
        var current = ComputeConnectionState();
        // Skips the re-render when the status has not changed, so timer ticks usually cost
        // nothing.
        if (current == _connectionState)
            return;

        _connectionState = current;
        InvokeAsync(StateHasChanged);
    }

    private void OnRealTimeTelemetry(TelemetryInfoUi newPoint)
    {
        // The SignalR callback arrives outside the renderer, so the list update and
        // StateHasChanged are marshalled through InvokeAsync.
        InvokeAsync(() =>
        {
            var cutoff = _selectedPeriod switch
            {
                TelemetryPeriod.Last1Hour => DateTime.UtcNow.AddHours(-1),
                TelemetryPeriod.Last6Hours => DateTime.UtcNow.AddHours(-6),
                TelemetryPeriod.Last2Days => DateTime.UtcNow.AddDays(-2),
                TelemetryPeriod.Last7Days => DateTime.UtcNow.AddDays(-7),
                _ => DateTime.UtcNow.AddHours(-24)
            };

            var firstExisting = _telemetryData?.Take(3).Select(t => $"{t.Date:O}").ToArray() ?? Array.Empty<string>();
            var lastExisting = _telemetryData?.TakeLast(3).Select(t => $"{t.Date:O}").ToArray() ?? Array.Empty<string>();
            Console.WriteLine($"[General] OnRealTimeTelemetry: existing={_telemetryData?.Length ?? -1}, newPoint.Date={newPoint.Date:O} (Kind={newPoint.Date.Kind}), DeviceId={newPoint.DeviceId}");
            Console.WriteLine($"[General]   cutoff={cutoff:O} (Kind={cutoff.Kind}), period={_selectedPeriod}");
            Console.WriteLine($"[General]   first 3 existing dates: [{string.Join(", ", firstExisting)}]");
            Console.WriteLine($"[General]   last 3 existing dates: [{string.Join(", ", lastExisting)}]");

            // UTC points are stored as local time. The cutoff and staleness checks call
            // ToUniversalTime to convert them back before comparing.
            if (newPoint.Date.Kind == DateTimeKind.Utc)
                newPoint.Date = newPoint.Date.ToLocalTime();

            var list = (_telemetryData ?? []).ToList();
            var countBefore = list.Count;
            list.Add(newPoint);
            // The new point is filtered too, so a late point is dropped at once. Example: with
            // Last1Hour at 12:00 UTC, the cutoff is 11:00 UTC and a point dated 10:50 UTC is
            // removed.
            list.RemoveAll(t => t.Date.ToUniversalTime() < cutoff);
            var countAfter = list.Count;
            Console.WriteLine($"[General]   before cutoff: {countBefore + 1}, after cutoff: {countAfter}, removed: {countBefore + 1 - countAfter}");
            _telemetryData = list.ToArray();

            // Already on the render context here, so the status is assigned directly instead of
            // going through RecomputeConnectionState.
            _connectionState = ComputeConnectionState();
            StateHasChanged();
        });
    }

    private async Task OnPeriodChanged(TelemetryPeriod? period)
    {
        if (period == null) return;
        _selectedPeriod = period.Value;
        // Clearing the data first drops points from the old period, so only points arriving during
        // the fetch are merged with the new result.
        _telemetryData = null;
        StateHasChanged();
        await LoadTelemetryAsync(_selectedPeriod);
    }

    private async Task LoadTelemetryAsync(TelemetryPeriod period)
    {
        try
        {
            var blobTelemetry = await DevicesController.GetTelemetry(DeviceInfo.Id, period);
            var firstTelem = blobTelemetry?.Take(3).Select(t => $"{t.Date:O}(Kind={t.Date.Kind})").ToArray() ?? Array.Empty<string>();
            var lastTelem = blobTelemetry?.TakeLast(3).Select(t => $"{t.Date:O}(Kind={t.Date.Kind})").ToArray() ?? Array.Empty<string>();
            Console.WriteLine($"[General] LoadTelemetryAsync: got {blobTelemetry?.Length ?? -1} points from blob for period={period}");
            Console.WriteLine($"[General]   blob first 3 dates: [{string.Join(", ", firstTelem)}]");
            Console.WriteLine($"[General]   blob last 3 dates: [{string.Join(", ", lastTelem)}]");
            Console.WriteLine($"[General]   realtime already collected: {_telemetryData?.Length ?? -1}");

            var realtime = _telemetryData;

            if (realtime is { Length: > 0 } && blobTelemetry is { Length: > 0 })
            {
                // Merge: blob for the base range + realtime points not already in blob.
                var blobDates = blobTelemetry.Select(t => t.Date).ToHashSet();
                // De-duplication matches on exact DateTime tick equality, and DateTime equality
                // ignores Kind.
                var realtimeOnly = realtime.Where(t => !blobDates.Contains(t.Date)).ToArray();
                // Live-only points are appended after the loaded ones, so the array is not
                // necessarily sorted by date.
                _telemetryData = [.. blobTelemetry, .. realtimeOnly];
            }
            else if (blobTelemetry is { Length: > 0 })
            {
                _telemetryData = blobTelemetry;
            }
            else if (_telemetryData == null)
            {
                _telemetryData = [];
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[General] LoadTelemetryAsync ERROR: {ex.Message}");

            // On failure, any live points already collected are kept, and only a null array is
            // replaced with an empty one.
            if (_telemetryData == null)
                _telemetryData = [];

            await Js.ToastError(ex);
        }

        // Recomputed after every load, including failures, because HasRecentTelemetry depends on
        // the new data.
        _connectionState = ComputeConnectionState();
        StateHasChanged();
    }

    public async ValueTask DisposeAsync()
    {
        // The timer is disposed first so its callback cannot recompute the status while the
        // handlers and subscription are being removed.
        if (_livenessTimer != null)
        {
            await _livenessTimer.DisposeAsync();
            _livenessTimer = null;
        }

        TelemetrySignalR.ConnectionStateChanged -= OnConnectionStateChanged;
        TelemetrySignalR.EventHubStatusChanged -= OnEventHubStatusChanged;

        if (_telemetrySubscription != null)
        {
            // Errors from ending the subscription are swallowed so disposal always completes.
            try { await _telemetrySubscription.DisposeAsync(); }
            catch { }
        }
    }
}
