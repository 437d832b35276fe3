/*
 * Loads ConnectWise system members with their ticket details for a date range and colours their
 * SLA and utilization values against policy thresholds. Initialization sets the default range from
 * policy, loads members, reads both thresholds and subscribes to SLA-details date changes on the
 * bus. The range filters all reload through LoadSystemMembers, which records the dates it used so
 * that GetOpenSlaDetailsModel can pass the same range on. The bus handler refetches a single
 * owner's tickets and reopens the SLA details, and Dispose removes that subscription.
 */
using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Models;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Components.Widgets;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets
{
    public partial class Employees : WidgetBase, IDisposable
    {
        /// <summary>
        /// Set true after the first load finishes, whether it succeeded or failed, and never reset.
        /// </summary>
        private bool _isFirstLoaded;
        private bool _isLoading;
        private int _targetSLAComplianceRate;
        private int _minUtilizationRate;
        /// <summary>
        /// Stays at the enum's default value when there is no ConnectWise policy.
        /// </summary>
        private DateRangePeriod _dateRangePeriod;
        private IEnumerable<ConnectWiseSystemMemberUi>? _systemMembers;
        // Store the original dates for the selected date range
        private DateTime? _dateFrom;
        /// <summary>
        /// Both are null until the first load; for a custom range the end date is stored already
        /// moved forward by one day.
        /// </summary>
        private DateTime? _dateTo;

        [Inject] protected ICheckInController CheckInController { get; set; } = null!;

        protected override async Task OnInitializedAsync()
        {
            // Must run before the next line, which derives the initial dates from
            // _dateRangePeriod.
            LoadDefaultDateRange();
            var (dateFrom, dateTo) = _dateRangePeriod.GetDatesByDateRangePeriod();
            await LoadSystemMembers(dateFrom, dateTo);
            LoadTargetSLAComplianceRate();
            await LoadMinUtilizationRate();
            // The same handler reference is unsubscribed in Dispose.
            Bus.Subscribe<SlaDetailsDatesChangedEvent>(SlaDetailsDatesChangedEventHandler);
            await base.OnInitializedAsync();
        }

        private async Task LoadSystemMembers(DateTime dateFrom, DateTime dateTo)
        {
            try
            {
                _isLoading = true;
                // Store the dates when loading
                _dateFrom = dateFrom;
                _dateTo = dateTo;
                // Renders the loading state before the await, so the widget shows progress while
                // the request runs.
                StateHasChanged();
                _systemMembers = await ConnectWiseController.GetSystemMembersWithTicketDetails(UserId, dateFrom, dateTo);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
                // An empty list rather than null lets the view show no rows after a failed
                // request.
                _systemMembers = [];
            }
            finally
            {
                _isFirstLoaded = true;
                _isLoading = false;
                // Runs on both success and failure, so the loading flag is always cleared.
                StateHasChanged();
            }
        }

        private void LoadDefaultDateRange()
        {
            if (ConnectWisePolicy is not null)
            {
                _dateRangePeriod = ConnectWisePolicy.EmployeesDefaultDateRange;
            }
        }

        private void LoadTargetSLAComplianceRate()
        {
            if (ConnectWisePolicy is not null)
            {
                _targetSLAComplianceRate = ConnectWisePolicy.TargetSLAComplianceRate;
            }
        }

        /// <summary>
        /// Loads the MIN-UTILIZATION-RATE from CheckIn policy (default 80).
        /// </summary>
        private async Task LoadMinUtilizationRate()
        {
            try
            {
                var checkInPolicy = await CheckInController.GetCheckInPolicy();
                // A null policy, or a null rate, falls back to 80.
                _minUtilizationRate = checkInPolicy?.MinUtilizationRate ?? 80;
            }
            catch
            {
                // Any failure also falls back to 80 and is not rethrown, so initialization still
                // finishes.
                _minUtilizationRate = 80;
            }
        }

        /// <summary>
        /// SlaScore-based colouring: score >= target -> active, otherwise danger.
        /// </summary>
        private string GetColorState(int score)
        {
            // With a target of 90, a score of 90 is active and 89 is danger; without a policy the
            // target stays 0, so any non-negative score is active.
            if (score >= _targetSLAComplianceRate)
                return "active";
            return "danger";
        }

        /// <summary>
        /// Colouring for the UtilizationRate column based on MIN-UTILIZATION-RATE
        /// from CheckIn policy (default 80). Parses the numeric part of the value
        /// (e.g. "128.7%" -&gt; 128.7). Green (active) if rate &gt;= min, otherwise red (danger).
        /// Empty, "N/A" or unparsable values are danger.
        /// </summary>
        private string GetUtilizationRateColorState(string utilizationRate)
        {
            if (string.IsNullOrEmpty(utilizationRate) || utilizationRate == "N/A")
                return "danger";

            // expected format: "128.7%"
            if (utilizationRate.EndsWith("%"))
            {
                // Drops the trailing percent sign, so "128.7%" parses as 128.7, which is active
                // against a minimum of 80. A value with no percent sign, such as "75", falls
                // through to danger.
                var numericPart = utilizationRate[..^1];
                // Parsing follows the current culture's number format.
                if (double.TryParse(numericPart, out var value))
                {
                    return value >= _minUtilizationRate ? "active" : "danger";
                }
            }

            return "danger";
        }

        private DropdownItem<DateRangePeriod>[] GetDateFilterValues() => EnumExtensions.GetDropdownItems<DateRangePeriod>();

        private async Task FilterByDateRange(DateRangePeriod value)
        {
            _dateRangePeriod = value;
            var (dateFrom, dateTo) = value.GetDatesByDateRangePeriod();
            await LoadSystemMembers(dateFrom, dateTo);
        }

        private async Task FilterByCustomDates(IList<DateTime> dates)
        {
            // Only a selection of exactly two dates reloads; any other count does nothing.
            if (dates.Any() && dates.Count == 2)
            {
                // One day is added so the whole last selected day falls inside the range.
                // _dateRangePeriod is not changed here, so it keeps the last preset.
                await LoadSystemMembers(dates.First(), dates.Last().AddDays(1));
            }
        }

        /// <summary>
        /// Builds an OnOpenSlaDetails payload, optionally including ticket ids and the
        /// current date range so the SLA details modal can filter the Tickets report
        /// by exactly the tickets that are shown in the Employees widget.
        /// </summary>
        private OnOpenSlaDetails GetOpenSlaDetailsModel(string identifier, string? type = null, IList<int>? ticketsIds = null, bool displayDateRange = true)
        {
            // The dates come from the most recent load, so the modal matches what the widget
            // shows.
            return new OnOpenSlaDetails
            {
                Owner = identifier,
                TicketsType = type,
                TicketIds = ticketsIds,
                DateFrom = _dateFrom,
                DateTo = _dateTo,
                Period = _dateRangePeriod,
                DisplayDateRange = displayDateRange
            };
        }

        /// <summary>
        /// Called when the user changes dates inside the SLA details modal. Reloads the
        /// member's tickets for the new date range and reopens the SLA details with the
        /// ticket ids of the selected ticket type.
        /// </summary>
        private async Task SlaDetailsDatesChangedEventHandler(MessageArgs message, CancellationToken ct)
        {
            var @event = message.GetMessage<SlaDetailsDatesChangedEvent>();

            // The owner filter narrows the result to that member. Errors here are not caught,
            // unlike in LoadSystemMembers.
            var systemMembers = await ConnectWiseController
                .GetSystemMembersWithTicketDetails(UserId, @event.DateFrom, @event.DateTo, @event.Owner);

            if (systemMembers.Any())
            {
                // Only the first returned member is used, and nothing reopens if none came back.
                var systemMember = systemMembers.First();

                // TicketsType is matched against the property names, so "ResolvedTicketsIds"
                // selects ResolvedTicketsIds; any other value gives null ids.
                IList<int>? ticketsIds = @event.TicketsType switch
                {
                    nameof(systemMember.OpenedTicketsIds) => systemMember.OpenedTicketsIds,
                    nameof(systemMember.Scheduled48hTicketsIds) => systemMember.Scheduled48hTicketsIds,
                    nameof(systemMember.ScheduledOver48hTicketsIds) => systemMember.ScheduledOver48hTicketsIds,
                    nameof(systemMember.ResolvedTicketsIds) => systemMember.ResolvedTicketsIds,
                    _ => null
                };

                // IsReloadNeded is set only on this path and not in GetOpenSlaDetailsModel.
                await OpenSlaDetails(new OnOpenSlaDetails
                {
                    Owner = @event.Owner,
                    TicketsType = @event.TicketsType,
                    TicketIds = ticketsIds,
                    DateFrom = @event.DateFrom,
                    DateTo = @event.DateTo,
                    Period = @event.Period,
                    IsReloadNeded = true
                });
            }
        }

        public void Dispose()
        {
            // Removes the handler added at initialization.
            Bus.UnSubscribe<SlaDetailsDatesChangedEvent>(SlaDetailsDatesChangedEventHandler);
        }
    }
}
