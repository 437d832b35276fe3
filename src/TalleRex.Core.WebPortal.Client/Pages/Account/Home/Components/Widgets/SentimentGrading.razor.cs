/*
 * A Blazor widget that loads sentiment data for a date range and shows it across a fixed set of
 * tabs. On initialization it takes the range from the selected period (Last30Days by default),
 * fills the tabs, makes the first one active and loads the data. Choosing a new period, or picking
 * exactly two custom dates, stores the new range, reloads through ConnectWiseController and
 * re-renders. Each load sets _isLoading for the length of the call; an exception is written to the
 * console and leaves an empty data object.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Models;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets
{
    public partial class SentimentGrading : WidgetBase
    {
        private bool _isLoading;
        private DateTime _dateFrom;
        private DateTime _dateTo;
        private SentimentGradingTabs _activeTab;

        [Parameter]
        public string? ConnectWiseCompanyId { get; set; }

        protected override async Task OnInitializedAsync()
        {
            _isLoading = true;
            // This must run before the load so the request uses the period's dates rather than
            // default DateTime values.
            UpdateDateRange();
            FillTabs();
            await LoadSentimentWidgetDataAsync();
        }

        private void FillTabs()
        {
            _tabs.Add(SentimentGradingTabs.Top5Customers);
            _tabs.Add(SentimentGradingTabs.SentimentTrend);
            _tabs.Add(SentimentGradingTabs.TopContributors);
            _tabs.Add(SentimentGradingTabs.NegativeTrend);
            _tabs.Add(SentimentGradingTabs.NegativePerResource);

            // The five tabs are always added just above, so Top5Customers becomes the active tab.
            if (_tabs.Any())
            {
                _activeTab = _tabs.First();
            }
        }

        private static DropdownItem<DateRangePeriod>[] GetDateFilterValues() => 
            EnumExtensions.GetDropdownItems<DateRangePeriod>().Where(x => x.Label != "LastYear").ToArray();

        private async Task FilterByDateRange(DateRangePeriod value)
        {
            _dateRangePeriod = value;
            UpdateDateRange();
            await LoadSentimentWidgetDataAsync();
            StateHasChanged();
        }

        private async Task FilterByCustomDates(IList<DateTime> dates)
        {
            // Only a pair of dates is used, the first as start and the last as end; any other
            // count leaves the range and data unchanged.
            if (dates.Any() && dates.Count == 2)
            {
                _dateFrom = dates.First();
                _dateTo = dates.Last();
                await LoadSentimentWidgetDataAsync();
                StateHasChanged();
            }
        }

        private void UpdateDateRange()
        {
            (_dateFrom, _dateTo) = _dateRangePeriod.GetDatesByDateRangePeriod();
        }

        private async Task LoadSentimentWidgetDataAsync()
        {
            try
            {
                _isLoading = true;
                // Rendering before the await lets the loading state show while the request runs.
                StateHasChanged();

                _widgetData = await ConnectWiseController.GetSentimentWidgetData(
                    UserId,
                    _dateFrom,
                    _dateTo,
                    ConnectWiseCompanyId);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error loading sentiment widget data: {ex.Message}");
                // An empty object stops data from the previous range from staying on screen after
                // a failed load.
                _widgetData = new SentimentWidgetDataUi();
            }
            finally
            {
                // No render happens here; the filter handlers call StateHasChanged themselves, and
                // the first load relies on Blazor rendering after OnInitializedAsync completes.
                _isLoading = false;
            }
        }

        private DateRangePeriod _dateRangePeriod = DateRangePeriod.Last30Days;
        private SentimentWidgetDataUi _widgetData = new SentimentWidgetDataUi();
        private readonly List<SentimentGradingTabs> _tabs = new();
    }
}
