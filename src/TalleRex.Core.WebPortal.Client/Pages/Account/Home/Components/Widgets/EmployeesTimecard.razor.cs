/*
 * Loads team members with their check-in details for a chosen date range and shows them in a
 * dashboard widget: a checked-in/total counter, a date picker and a table that two option toggles
 * can narrow. The render tree is built by hand: BuildRenderTree wraps a WidgetLayout whose header
 * holds the Options panel and whose body holds the counter, picker and table. Initial load, preset
 * ranges and custom dates all go through LoadSystemMembers, which replaces the shared member list
 * and then reloads the table. The table pulls its rows through a delegate that reads
 * FilteredSystemMembers, so any filter change has to be followed by a table reload.
 */
using AntDesign.Charts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Components.Widgets;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Net.Http.Json;
using System.Text.Json;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets
{
    public class EmployeesTimecard : WidgetBase
    {
        /// <summary>
        /// Counts the whole loaded list, ignoring the toggles, and is 0 until the first load
        /// finishes.
        /// </summary>
        private int CheckedInCount =>
            _systemMembers?.Count(IsCheckedIn) ?? 0;

        private int TotalCount => _systemMembers?.Count() ?? 0;

        /// <summary>
        /// Rows for the table, chosen by the two toggles; null until members are loaded.
        /// </summary>
        private IEnumerable<ConnectWiseSystemMemberCheckInDetailsUi>? FilteredSystemMembers
        {
            get
            {
                if (_systemMembers is null) return null;
                // A missing key counts as off, because OnFiltersOptionsChanged can swap in a
                // dictionary supplied by the Options component.
                var showCheckedIn = Filters.ContainsKey("ShowCheckedIn") && Filters["ShowCheckedIn"];
                var showAbsent = Filters.ContainsKey("ShowAbsent") && Filters["ShowAbsent"];
                // With both toggles off the full list is returned rather than an empty one.
                // Because absent is the exact complement of checked in, both toggles on also
                // yields every member.
                if (!showCheckedIn && !showAbsent) return _systemMembers;
                return _systemMembers.Where(m =>
                    (showCheckedIn && IsCheckedIn(m)) || (showAbsent && IsAbsent(m)));
            }
        }

        /// <summary>
        /// Set through the component reference capture in RenderTable and used to force the table
        /// to re-fetch its rows.
        /// </summary>
        private SimpleTable<ConnectWiseSystemMemberCheckInDetailsUi>? _table;
        /// <summary>
        /// Stays false until the first load ends, successfully or not; until then the body shows
        /// only a spinner and no filters.
        /// </summary>
        private bool _isFirstLoaded;
        private bool _isLoading;
        private DateTime? _dateFrom;
        private DateTime? _dateTo;
        /// <summary>
        /// Starts at the enum default, which selects the range for the first load.
        /// </summary>
        private DateRangePeriod _dateRangePeriod;
        /// <summary>
        /// Null before the first load, and an empty array after a failed load, so the body shows
        /// the empty-list message instead of spinning forever.
        /// </summary>
        private IEnumerable<ConnectWiseSystemMemberCheckInDetailsUi>? _systemMembers;

        protected override async Task OnInitializedAsync()
        {
            // The filters must exist before the load, because rendering after the load reads them
            // through FilteredSystemMembers.
            Filters = new Dictionary<string, bool>
            {
                { "ShowCheckedIn", true },
                { "ShowAbsent", true }
            };

            var (from, to) = _dateRangePeriod.GetDatesByDateRangePeriod();
            await LoadSystemMembers(from, to);

            await base.OnInitializedAsync();
        }

        protected override void OnAfterRender(bool firstRender)
        {
            base.OnAfterRender(firstRender);
        }

        /// <summary>
        /// Replaces the filter dictionary and reloads the table so its Data delegate sees the new
        /// toggles. The extra render lets the body switch between the table and the no-match
        /// message.
        /// </summary>
        private async Task OnFiltersOptionsChanged(IDictionary<string, bool> value)
        {
            Filters = value;
            if (_table is not null)
                await _table.Reload(true);
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// The dates are stored and a render is requested before the call, so the header shows the
        /// new range while the spinner is up. On failure an error toast appears and the list
        /// becomes empty. The finally block always clears the loading flag, marks the first load
        /// done and reloads any existing table.
        /// </summary>
        private async Task LoadSystemMembers(DateTime dateFrom, DateTime dateTo)
        {
            try
            {
                _isLoading = true;
                _dateFrom = dateFrom;
                _dateTo = dateTo;
                StateHasChanged();

                _systemMembers = await ConnectWiseController.GetSystemMembersWithCheckInDetails(_dateFrom, _dateTo);
            }
            catch (Exception exception)
            {
                await ErrorHelper.ToastError(Js, exception);
                _systemMembers = [];
            }
            finally
            {
                _isFirstLoaded = true;
                _isLoading = false;
                if (_table is not null)
                    await _table.Reload(true);
                StateHasChanged();
            }
        }

        /// <summary>
        /// Dropdown entries, one per value of the date range enum, built by the shared enum helper.
        /// </summary>
        private static DropdownItem<DateRangePeriod>[] GetDateFilterValues()
        {
            return EnumExtensions.GetDropdownItems<DateRangePeriod>();
        }

        /// <summary>
        /// Stores the preset so the dropdown keeps showing it, then loads the dates that the preset
        /// resolves to.
        /// </summary>
        private async Task FilterByDateRange(DateRangePeriod value)
        {
            _dateRangePeriod = value;

            var (from, to) = value.GetDatesByDateRangePeriod();
            await LoadSystemMembers(from, to);
        }

        /// <summary>
        /// Only a pair of picked dates starts a load; any other count does nothing. The end date is
        /// moved one day later, so picking days D1 and D2 requests D1 to D2 plus one day and the
        /// last picked day falls inside the range. _dateRangePeriod is left unchanged here.
        /// </summary>
        private async Task FilterByCustomDates(IList<DateTime> dates)
        {
            if (dates.Any() && dates.Count == 2)
            {
                await LoadSystemMembers(dates.First(), dates.Last().AddDays(1));
            }
        }

        /// <summary>
        /// Turns both toggles back on in the current dictionary, then runs the same path as a user
        /// change so the table reloads.
        /// </summary>
        private async Task Clear()
        {
            Filters["ShowCheckedIn"] = true;
            Filters["ShowAbsent"] = true;

            await OnFiltersOptionsChanged(Filters);
        }

        /// <summary>
        /// A blank or null status means not checked in. After trimming, only the exact text "No
        /// Check-in Today" or a prefix "Checked Out" (both case-insensitive) counts as not checked
        /// in; any other text counts as checked in. For example, "  checked out 17:00" trims to a
        /// string starting with "checked out", so the result is false.
        /// </summary>
        private static bool IsCheckedIn(ConnectWiseSystemMemberCheckInDetailsUi member)
        {
            if (string.IsNullOrWhiteSpace(member.CheckInStatus)) return false;
            var svm = member.CheckInStatus.Trim();
            return !svm.Equals("No Check-in Today", StringComparison.OrdinalIgnoreCase)
                && !svm.StartsWith("Checked Out", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The exact complement of IsCheckedIn, so each member lands in exactly one of the two
        /// toggle groups.
        /// </summary>
        private static bool IsAbsent(ConnectWiseSystemMemberCheckInDetailsUi member)
        {
            return !IsCheckedIn(member);
        }

        /// <summary>
        /// Looks up localized text for this component by key.
        /// </summary>
        private string Text(string key) => LocalizationHelper.Localize(this, key, null);

        /// <summary>
        /// Header and body are passed as fragments. The sequence numbers are fixed constants that
        /// Blazor uses to diff renders, so they must stay stable when markup is edited.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<WidgetLayout>(0);
            builder.AddComponentParameter(1, "Title", Text("Title"));
            builder.AddComponentParameter(2, "Class", "widget--table");
            builder.AddAttribute(3, "HeaderContent", (RenderFragment)RenderHeader);
            builder.AddAttribute(9, "BodyContent", (RenderFragment)RenderBody);
            builder.CloseComponent();
        }

        private void RenderHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Options>(4);
            builder.AddComponentParameter(5, "Data", Filters);
            builder.AddComponentParameter(6, "OnClear", EventCallback.Factory.Create(this, new Func<Task>(Clear)));
            builder.AddComponentParameter(7, "OnChanged",
                EventCallback.Factory.Create<IDictionary<string, bool>>(this, new Func<IDictionary<string, bool>, Task>(OnFiltersOptionsChanged)));
            builder.AddComponentParameter(8, "OnRemove", EventCallback.Factory.Create(this, new Func<Task>(() => Remove("EmployeesTimecard"))));
            builder.CloseComponent();
        }

        /// <summary>
        /// Five states: not yet loaded shows a spinner only; loading shows filters and a spinner;
        /// rows that match show the table; members that exist but none match show a filter empty
        /// state; no members at all shows the empty-list text.
        /// </summary>
        private void RenderBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "widget-table employees-timecard");
            if (_isFirstLoaded)
            {
                RenderFilters(builder);

                if (_isLoading)
                {
                    // The spinner takes three consecutive sequence numbers starting here (58 to
                    // 60), separate from the 122 to 124 block used before the first load.
                    RenderSpinner(builder, 58);
                }
                else if (FilteredSystemMembers?.Any() == true)
                {
                    RenderTable(builder);
                }
                else if (_systemMembers?.Any() == true)
                {
                    builder.OpenElement(111, "div");
                    builder.AddAttribute(112, "class", "empty-state");
                    builder.AddMarkupContent(114, "<i class=\"fal fa-filter\"></i>");
                    builder.OpenElement(115, "span");
                    builder.AddContent(117, Text("NoEmployeesMatchFilter"));
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(118, "div");
                    builder.AddAttribute(119, "class", "widget-header");
                    builder.AddContent(121, Text("TheListOfEmployeesIsEmpty"));
                    builder.CloseElement();
                }
            }
            else
            {
                RenderSpinner(builder, 122);
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Uses the base sequence and the next two numbers, so each caller must pass a base that
        /// leaves room for three.
        /// </summary>
        private static void RenderSpinner(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "spinner-wrap");
            builder.OpenComponent<Spinner>(sequence + 2);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Left section: a counter such as "3/10" built from CheckedInCount and TotalCount, which
        /// ignore the toggles. Right section: the date picker and the loaded range.
        /// </summary>
        private void RenderFilters(RenderTreeBuilder builder)
        {
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "widget-header");
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "filters space-between");

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "timecard-left-section");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "checked-in-counter");
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "counter-info");
            builder.OpenElement(28, "span");
            builder.AddAttribute(29, "class", "counter-value");
            builder.AddContent(31, CheckedInCount);
            builder.AddContent(32, "/");
            builder.AddContent(33, TotalCount);
            builder.CloseElement();
            builder.OpenElement(35, "span");
            builder.AddAttribute(36, "class", "counter-label");
            builder.AddContent(38, Text("CheckedInTotal"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(39, "<i class=\"brilalin-user\"></i>");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "timecard-right-section");
            // A preset choice goes to FilterByDateRange and applied custom dates go to
            // FilterByCustomDates; both reload the members from the server.
            builder.OpenComponent<CustomDateDropdown<DateRangePeriod>>(44);
            builder.AddComponentParameter(45, "Value", _dateRangePeriod);
            builder.AddComponentParameter(46, "Items", GetDateFilterValues());
            builder.AddComponentParameter(47, "ValueChanged",
                EventCallback.Factory.Create<DateRangePeriod>(this, new Func<DateRangePeriod, Task>(value => FilterByDateRange(value))));
            builder.AddComponentParameter(48, "OnCustomDatesApplied",
                EventCallback.Factory.Create<IList<DateTime>>(this, new Func<IList<DateTime>, Task>(dates => FilterByCustomDates(dates))));
            builder.AddComponentParameter(49, "IsCustomPeriodSingleMode", true);
            builder.CloseComponent();
            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "class", "current-date");
            builder.OpenElement(54, "span");
            builder.AddAttribute(55, "class", "current-date__value");
            // Shows the range last requested, including the extra day added for custom dates.
            builder.AddContent(57, DateTimeExtensions.GetDateRange(_dateFrom, _dateTo));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The table calls this Data delegate whenever it loads or reloads, so it always reads
        /// FilteredSystemMembers as the filters stand at that moment. Paging, page size and column
        /// options are turned off.
        /// </summary>
        private void RenderTable(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleTable<ConnectWiseSystemMemberCheckInDetailsUi>>(62);
            builder.AddComponentParameter(63, "Data",
                new Func<Task<ConnectWiseSystemMemberCheckInDetailsUi[]>>(() => SimpleTableDataHelper.ForSimpleTable(FilteredSystemMembers)));
            builder.AddComponentParameter(64, "ShowInPanel", false);
            builder.AddComponentParameter(65, "ShowPageSize", false);
            builder.AddComponentParameter(66, "ShowColumnVisibility", false);
            builder.AddComponentParameter(67, "ShowPager", false);
            builder.AddComponentParameter(68, "Collapsable", false);
            builder.AddAttribute(69, "Columns", (RenderFragment)RenderColumns);
            // Keeps the latest rendered table instance in _table so loads and filter changes can
            // call Reload on it.
            builder.AddComponentReferenceCapture(110, value =>
                _table = (SimpleTable<ConnectWiseSystemMemberCheckInDetailsUi>)value);
            builder.CloseComponent();
        }

        private void RenderColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleColumn<ConnectWiseSystemMemberCheckInDetailsUi>>(70);
            builder.AddComponentParameter(72, "For",
                (System.Linq.Expressions.Expression<Func<ConnectWiseSystemMemberCheckInDetailsUi, object>>)(x => x.Identifier));
            builder.AddComponentParameter(73, "Title", Text("MemberId"));
            builder.AddComponentParameter(74, "Template", (RenderFragment<ConnectWiseSystemMemberCheckInDetailsUi>)RenderEmployee);
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<ConnectWiseSystemMemberCheckInDetailsUi>>(90);
            builder.AddComponentParameter(92, "For",
                (System.Linq.Expressions.Expression<Func<ConnectWiseSystemMemberCheckInDetailsUi, object>>)(x => x.CheckInStatus));
            builder.AddComponentParameter(93, "Title", Text("CheckInStatus"));
            builder.AddComponentParameter(94, "Width", (int?)100);
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<ConnectWiseSystemMemberCheckInDetailsUi>>(95);
            builder.AddComponentParameter(97, "For",
                (System.Linq.Expressions.Expression<Func<ConnectWiseSystemMemberCheckInDetailsUi, object>>)(x => x.LunchTime));
            builder.AddComponentParameter(98, "Title", Text("Lunch"));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<ConnectWiseSystemMemberCheckInDetailsUi>>(99);
            builder.AddComponentParameter(101, "For",
                (System.Linq.Expressions.Expression<Func<ConnectWiseSystemMemberCheckInDetailsUi, object>>)(x => x.Tickets));
            builder.AddComponentParameter(102, "Title", Text("Tickets"));
            builder.AddComponentParameter(103, "Template", (RenderFragment<ConnectWiseSystemMemberCheckInDetailsUi>)RenderTickets);
            builder.CloseComponent();
        }

        /// <summary>
        /// Avatar text is the first two characters of Identifier in upper case: "jsmith" becomes
        /// "JS", "a" becomes "A", and a null identifier leaves the avatar empty. The name is first
        /// and last name joined by a space.
        /// </summary>
        private static RenderFragment RenderEmployee(ConnectWiseSystemMemberCheckInDetailsUi context) => builder =>
        {
            builder.OpenElement(74, "div");
            builder.AddAttribute(75, "class", "employee-info");
            builder.OpenElement(77, "div");
            builder.AddAttribute(78, "class", "avatar");
            builder.OpenElement(80, "span");
            builder.AddAttribute(81, "class", "avatar-text");
            var identifier = context.Identifier;
            builder.AddContent(83, identifier is null
                ? null
                : (identifier.Length > 2 ? identifier.Substring(0, 2) : identifier).ToUpper());
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(85, "span");
            builder.AddAttribute(86, "class", "employee-name");
            builder.AddContent(88, context.FirstName + " " + context.LastName);
            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// Tickets are shown only when the member has some and the status, lower-cased with spaces
        /// removed, does not contain "checkedout". So "Checked Out" and "checked out early" both
        /// hide tickets. A null status gives a null result, which is not equal to false, so tickets
        /// are hidden for it as well.
        /// </summary>
        private static RenderFragment RenderTickets(ConnectWiseSystemMemberCheckInDetailsUi context) => builder =>
        {
            if (context.Tickets?.Any() == true
                && context.CheckInStatus?.ToLower().Replace(" ", "").Contains("checkedout") == false)
            {
                builder.OpenElement(103, "div");
                builder.AddAttribute(104, "class", "tickets-wrap");
                foreach (var ticket in context.Tickets)
                {
                    builder.OpenElement(106, "span");
                    builder.AddAttribute(107, "class", "ticket-number widget-list__count--active");
                    builder.AddContent(109, ticket);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
        };
    }
}
