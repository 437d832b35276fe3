/*
 * Shows a live clock of time worked on one time entry, with a lunch hint and a lunch button
 * beneath it. CalculateBaseTime loads the entry's check points. It adds up the closed work spans
 * into _baseCalculatedTime and keeps the start of a still-open span in _lastOpenCheckInTime. Once
 * a second, HandleTick adds the open span to that base, formats the clock and the lunch text, and
 * re-renders. The base is recalculated on initialization, on each parameter update and on each
 * CheckInEvent from the component bus. _counterStarted stops a second tick loop from starting, and
 * Dispose releases the timer.
 */
using BlazorComponentBus;
using BlazorComponentBus.Subscribing;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Threading;

namespace TalleRex.Core.WebPortal.Client.Pages.CheckIn.Components
{
    public class CheckInTimer : ComponentBase, IDisposable
    {
        /// <summary>
        /// A single one-second timer drives the clock. Only one WaitForNextTickAsync call may be
        /// pending on a PeriodicTimer, so the loop in CheckInCounter must not be started twice.
        /// </summary>
        private readonly PeriodicTimer _periodicTimer = new(TimeSpan.FromSeconds(1));
        /// <summary>
        /// Null when no lunch start is set. Holds a formatted hint before lunch start or 15 or more
        /// minutes after it. Empty during the first 15 minutes after lunch start, which is the only
        /// state that enables the lunch button.
        /// </summary>
        private string _timeToLunch;
        private string _time;
        private bool _loading;
        /// <summary>
        /// Worked time of all closed spans. It is null only until CalculateBaseTime first runs,
        /// because every path of that method assigns it.
        /// </summary>
        private TimeSpan? _baseCalculatedTime;
        /// <summary>
        /// Start of the span still open after the last ordered point, or null when the entry ends
        /// checked out or stopped.
        /// </summary>
        private DateTimeOffset? _lastOpenCheckInTime;
        private bool _counterStarted;

        /// <summary>
        /// The integer given with each builder call is a fixed sequence number that Blazor's
        /// diffing uses to match frames between renders, so each call site must keep its own
        /// constant number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            {
                __builder.OpenComponent<FormGroup>(0);
                // The whole group stays hidden until the first tick has produced _time.
                __builder.AddComponentParameter(1, "Visible", _time != null);
                __builder.AddAttribute(2, "ChildContent", (RenderFragment)((__builder2) =>
                {
                    __builder2.OpenElement(3, "span");
                    __builder2.AddAttribute(4, "class", "h1 d-block");
                    __builder2.AddContent(5, _time);
                    __builder2.CloseElement();
                    // Without a lunch start only the "checked in" caption shows. With one, the
                    // lunch hint and the lunch button replace it.
                    if (!LunchStartDate.HasValue)
                    {
                        {
                            __builder2.OpenElement(6, "span");
                            __builder2.AddAttribute(7, "class", "d-block checked-in-time");
                            __builder2.AddContent(8, LocalizationHelper.Localize<CheckInTimer>(this, "CheckedInTime"));
                            __builder2.CloseElement();
                        }
                    }
                    else
                    {
                        if (_timeToLunch != null)
                        {
                            __builder2.OpenElement(9, "span");
                            __builder2.AddAttribute(10, "class", "d-block mb-2");
                            __builder2.AddContent(11, _timeToLunch);
                            __builder2.CloseElement();
                        }
                        __builder2.OpenComponent<Button>(12);
                        __builder2.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create(this, StartLunch));
                        __builder2.AddComponentParameter(14, "IconClass", IconsHelper.Class(Dto.Common.IconUi.Add));
                        __builder2.AddComponentParameter(15, "Style", ButtonStyle.Info);
                        __builder2.AddComponentParameter(16, "IsLoading", _loading);
                        // The button is enabled only while _timeToLunch is empty, that is from
                        // lunch start until 15 minutes after it. Before the first tick (null) and
                        // whenever a hint text is shown, it is disabled.
                        __builder2.AddComponentParameter(17, "Disabled", _timeToLunch != "");
                        __builder2.AddAttribute(18, "ChildContent", (RenderFragment)((__builder3) =>
                        {
                            __builder3.AddContent(19, LocalizationHelper.Localize<CheckInTimer>(this, "CheckInLunch"));
                        }
                        ));
                        __builder2.CloseComponent();
                    }
                }
                ));
                __builder.CloseComponent();
            }
        }

        [Parameter]
        public DateTimeOffset? CheckInDate { get; set; }

        [Parameter]
        public DateTimeOffset? LastCheckInDate { get; set; }

        [Parameter]
        public DateTimeOffset? LunchStartDate { get; set; }

        [Parameter]
        public EventCallback OnLunchClick { get; set; }

        [Parameter]
        public TimeSpan? LunchDuration { get; set; }

        [Parameter]
        public bool IsOnTheLunch { get; set; }

        [Parameter]
        public int TimeEntryId { get; set; }

        [Inject]
        private ICheckInController CheckInController { get; set; }

        [Inject]
        ComponentBus Bus { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // The subscription lets check-in changes made elsewhere refresh the base. Dispose
            // removes it again.
            Bus.Subscribe<CheckInEvent>(OnCheckInEvent);

            await CalculateBaseTime();
            // Starts the tick loop, or renders one frozen value if the user is on lunch.
            CheckInCounter();
        }

        protected override async Task OnParametersSetAsync()
        {
            // Runs on every parameter update, so each parent re-render triggers another
            // GetTimeEntry request.
            await CalculateBaseTime();

            // Covers the case where initialization happened during lunch and left no loop running.
            // Once lunch ends, the loop starts here.
            if (!_counterStarted && !IsOnTheLunch)
            {
                CheckInCounter();
            }
        }

        private async Task CalculateBaseTime()
        {
            try
            {
                // An id of 0 means there is no entry to load, so the clock shows 00:00:00 with no
                // open span.
                if (TimeEntryId == 0)
                {
                    _baseCalculatedTime = TimeSpan.Zero;
                    _lastOpenCheckInTime = null;
                    return;
                }

                TimeEntryUi timeEntryDto = await CheckInController.GetTimeEntry(TimeEntryId);

                if (timeEntryDto == null || timeEntryDto.CheckPoints == null || !timeEntryDto.CheckPoints.Any())
                {
                    _baseCalculatedTime = TimeSpan.Zero;
                    _lastOpenCheckInTime = null;
                    return;
                }

                // The walk pairs each point with the open start before it, so the points must be
                // in time order.
                List<TimeEntryPointUi> orderedPoints = timeEntryDto.CheckPoints
                    .OrderBy(p => p.Date)
                    .ToList();

                TimeSpan calculatedTime = TimeSpan.Zero;
                DateTimeOffset? currentCheckInStart = null;

                // Example: CheckIn 08:00, CheckOut 12:00, CheckIn 13:00 gives a base of 4h and an
                // open start of 13:00. A tick at 14:30 then shows 05:30:00.
                foreach (TimeEntryPointUi point in orderedPoints)
                {
                    if (point.Type == TimeEntryPointTypeUi.CheckIn)
                    {
                        // Two check-ins in a row count the time up to the second one, which then
                        // starts a new span.
                        if (currentCheckInStart.HasValue)
                        {
                            calculatedTime += point.Date - currentCheckInStart.Value;
                        }

                        currentCheckInStart = point.Date;
                    }
                    else if (point.Type == TimeEntryPointTypeUi.CheckOut)
                    {
                        if (currentCheckInStart.HasValue)
                        {
                            calculatedTime += point.Date - currentCheckInStart.Value;
                            currentCheckInStart = null;
                        }
                    }
                    else if (point.Type == TimeEntryPointTypeUi.StopWork)
                    {
                        if (currentCheckInStart.HasValue)
                        {
                            calculatedTime += point.Date - currentCheckInStart.Value;
                            currentCheckInStart = null;
                        }
                    }
                }

                _lastOpenCheckInTime = currentCheckInStart;

                _baseCalculatedTime = calculatedTime;
                if (_baseCalculatedTime < TimeSpan.Zero)
                {
                    _baseCalculatedTime = TimeSpan.Zero;
                }
            }
            catch (Exception ex)
            {
                // On any failure the error is logged and the state is reset to zero with no open
                // span, so the clock shows 00:00:00.
                Console.WriteLine($"Error in CalculateBaseTime: {ex.Message}");
                _baseCalculatedTime = TimeSpan.Zero;
                _lastOpenCheckInTime = null;
            }
        }

        private void HandleTick()
        {
            if (!_baseCalculatedTime.HasValue)
            {
                _time = null;
                _timeToLunch = null;
                return;
            }

            TimeSpan elapsed = _baseCalculatedTime.Value;

            if (_lastOpenCheckInTime.HasValue)
            {
                // The open span is measured against local now. A start that lies in the future
                // gives a negative span, which is not added.
                TimeSpan onTheGoTime = DateTimeOffset.Now - _lastOpenCheckInTime.Value;
                if (onTheGoTime > TimeSpan.Zero)
                {
                    elapsed += onTheGoTime;
                }
            }

            if (elapsed < TimeSpan.Zero)
            {
                elapsed = TimeSpan.Zero;
            }

            // The "hh" specifier shows only the hours part (0–23), so 25h 10m displays as
            // 01:10:00.
            _time = elapsed.ToString(@"hh\:mm\:ss");
            _timeToLunch = GetTimeToLunch();

            // The tick comes from the timer loop rather than a UI event, so nothing else would
            // re-render the component.
            StateHasChanged();
        }

        private async void CheckInCounter()
        {
            // During lunch the display is set once and frozen. _counterStarted stays false, so a
            // later parameter update can still start the loop.
            if (IsOnTheLunch)
            {
                HandleTick();
                return;
            }

            _counterStarted = true;

            try
            {
                // After Dispose the timer stops yielding ticks and the loop ends.
                while (await _periodicTimer.WaitForNextTickAsync())
                {
                    HandleTick();
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error in CheckInCounter: {ex.Message}");
            }
        }

        private string GetTimeToLunch()
        {
            if (!LunchStartDate.HasValue) return null;

            if (DateTimeOffset.Now < LunchStartDate.Value)
            {
                // Example with lunch at 12:00 and now 11:30: the TimeToLunch text receives the
                // remaining 30 minutes.
                return string.Format(LocalizationHelper.Localize<CheckInTimer>(this, "TimeToLunch"), (LunchStartDate.Value - DateTimeOffset.Now).ToLongTimeString());
            }

            TimeSpan lunchDelay = DateTimeOffset.Now - LunchStartDate.Value;
            // Example: at 12:10 the result is the empty string. At 12:20 MissedLunch receives 5,
            // which is 20 minus 15. Convert.ToInt32 rounds to the nearest whole number, so 20.6
            // minutes gives 6.
            if (lunchDelay.TotalMinutes >= 15)
            {
                return string.Format(LocalizationHelper.Localize<CheckInTimer>(this, "MissedLunch"), Convert.ToInt32(lunchDelay.TotalMinutes) - 15);
            }

            return "";
        }

        private async Task OnCheckInEvent(MessageArgs message, CancellationToken ct)
        {
            // Only the base values are refreshed here. The display picks them up on the next tick.
            await CalculateBaseTime();
        }

        public void Dispose()
        {
            Bus.UnSubscribe<CheckInEvent>(OnCheckInEvent);
            _periodicTimer?.Dispose();
        }

        private async Task StartLunch()
        {
            // Without a handler the click does nothing and no spinner appears.
            if (OnLunchClick.HasDelegate)
            {
                try
                {
                    _loading = true;
                    await OnLunchClick.InvokeAsync();
                }
                finally
                {
                    // The flag is cleared even if the handler throws. The re-render that follows
                    // the event callback shows the button idle again.
                    _loading = false;
                }
            }
        }
    }
}
