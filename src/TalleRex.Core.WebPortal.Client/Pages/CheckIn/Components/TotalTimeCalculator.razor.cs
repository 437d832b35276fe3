/*
 * Shows a live running total of checked-in time for one time entry, updated every second.
 * CalculateBaseTime loads the entry's check points, sums the closed intervals into
 * _baseCalculatedTime and keeps any still-open check-in in _lastOpenCheckInTime. HandleTick adds
 * the time elapsed since that open check-in, formats the result into _time, reports it to the
 * parent and re-renders. The base is recomputed on initialization, on each parameter set and on
 * every CheckInEvent from the bus, while a PeriodicTimer loop drives the ticks until Dispose stops
 * it.
 */
using System;
using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.CheckIn.Components;

public class TotalTimeCalculator : ComponentBase, IDisposable
{
    [Parameter]
    public int TimeEntryId { get; set; }

    [Parameter]
    public EventCallback<TimeSpan> TotalTimeChanged { get; set; }

    /// <summary>
    /// The one-second period matches the seconds shown in the display, and disposing the timer is
    /// what ends the tick loop.
    /// </summary>
    private readonly PeriodicTimer _periodicTimer = new(TimeSpan.FromSeconds(1));

    [Inject]
    private ICheckInController CheckInController { get; set; } = null!;

    [Inject]
    private ComponentBus Bus { get; set; } = null!;

    /// <summary>
    /// This stays null only until the first CalculateBaseTime finishes, which keeps the component
    /// blank before data is loaded. Every path through CalculateBaseTime sets it, using zero as the
    /// fallback.
    /// </summary>
    private TimeSpan? _baseCalculatedTime;
    private DateTimeOffset? _lastOpenCheckInTime;
    private string? _time;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_time == null)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "total-time-display");

        builder.OpenElement(2, "span");
        builder.AddAttribute(3, "class", "h1 d-block");
        builder.AddContent(4, _time);
        builder.CloseElement();

        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "class", "d-block");
        builder.AddContent(7, LocalizationHelper.Localize<TotalTimeCalculator>(this, "CheckInTime", null));
        builder.CloseElement();

        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        Bus.Subscribe<CheckInEvent>(OnCheckInEvent);
        await CalculateBaseTime();
        // This call is not awaited: TotalTimeCounter is async void and keeps running for the life
        // of the component.
        TotalTimeCounter();
    }

    protected override async Task OnParametersSetAsync()
    {
        await CalculateBaseTime();
    }

    private void HandleTick()
    {
        if (_baseCalculatedTime is null)
        {
            _time = null;
            return;
        }

        var current = _baseCalculatedTime.Value;
        if (_lastOpenCheckInTime.HasValue)
        {
            // A negative elapsed time, such as an open check-in stamped later than the local
            // clock, is ignored rather than subtracted.
            var elapsed = DateTimeOffset.Now - _lastOpenCheckInTime.Value;
            if (elapsed > TimeSpan.Zero)
            {
                current += elapsed;
            }
        }

        if (current < TimeSpan.Zero)
        {
            current = TimeSpan.Zero;
        }

        _time = current.ToString(@"hh\:mm\:ss");

        if (TotalTimeChanged.HasDelegate)
        {
            TotalTimeChanged.InvokeAsync(current);
        }

        StateHasChanged();
    }

    private async void TotalTimeCounter()
    {
        try
        {
            // WaitForNextTickAsync returns false once the timer is disposed, which ends the loop
            // normally.
            while (await _periodicTimer.WaitForNextTickAsync())
            {
                HandleTick();
            }
        }
        catch (ObjectDisposedException)
        {
            // Do nothing
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error in TotalTimeCounter: {ex.Message}");
        }
    }

    public async Task CalculateBaseTime()
    {
        try
        {
            // An entry id of zero shows 00:00:00 without calling the controller.
            if (TimeEntryId == 0)
            {
                _baseCalculatedTime = TimeSpan.Zero;
                _lastOpenCheckInTime = null;
                HandleTick();
                return;
            }

            var timeEntryUi = await CheckInController.GetTimeEntry(TimeEntryId);
            if (timeEntryUi?.CheckPoints == null || !timeEntryUi.CheckPoints.Any())
            {
                _baseCalculatedTime = TimeSpan.Zero;
                _lastOpenCheckInTime = null;
                HandleTick();
                return;
            }

            var timeEntryUiCheckPoints = timeEntryUi.CheckPoints.OrderBy(p => p.Date).ToList();

            var totalTime = TimeSpan.Zero;
            DateTimeOffset? checkInTime = null;

            foreach (var timeEntryPointUi in timeEntryUiCheckPoints)
            {
                // A check-in while one is already open closes the earlier interval here and starts
                // a new one, so repeated check-ins count as continuous time. Check-outs and breaks
                // close an open interval. When nothing is open they add nothing, and neither does
                // any other point type. Example: CheckIn 09:00, Break 12:00, CheckIn 13:00 gives a
                // base of 3h with 13:00 left open, so at 14:30 HandleTick shows 04:30:00.
                if (timeEntryPointUi.Type == TimeEntryPointTypeUi.CheckIn)
                {
                    if (checkInTime.HasValue)
                    {
                        totalTime += timeEntryPointUi.Date - checkInTime.Value;
                    }
                    checkInTime = timeEntryPointUi.Date;
                }
                else if (timeEntryPointUi.Type == TimeEntryPointTypeUi.CheckOut)
                {
                    if (checkInTime.HasValue)
                    {
                        totalTime += timeEntryPointUi.Date - checkInTime.Value;
                        checkInTime = null;
                    }
                }
                else if (timeEntryPointUi.Type == TimeEntryPointTypeUi.Break)
                {
                    if (checkInTime.HasValue)
                    {
                        totalTime += timeEntryPointUi.Date - checkInTime.Value;
                        checkInTime = null;
                    }
                }
            }

            // An interval still open after the last point is not added here. HandleTick adds it
            // live from this timestamp.
            _lastOpenCheckInTime = checkInTime;
            _baseCalculatedTime = totalTime;

            if (_baseCalculatedTime < TimeSpan.Zero)
            {
                _baseCalculatedTime = TimeSpan.Zero;
            }

            HandleTick();
        }
        catch (Exception ex)
        {
            // On any failure the display falls back to 00:00:00 instead of keeping the earlier
            // total.
            Console.WriteLine($"Error in CalculateBaseTime: {ex.Message}");
            _baseCalculatedTime = TimeSpan.Zero;
            _lastOpenCheckInTime = null;
            HandleTick();
        }
    }

    private async Task OnCheckInEvent(MessageArgs message, CancellationToken ct)
    {
        await CalculateBaseTime();
    }

    public void Dispose()
    {
        // Unsubscribing stops bus events from triggering recalculation after disposal, and
        // disposing the timer ends the TotalTimeCounter loop.
        Bus.UnSubscribe<CheckInEvent>(OnCheckInEvent);
        _periodicTimer?.Dispose();
    }
}
