/*
 * Renders a text input with an icon that opens a popup for picking a date, a date and time, or a
 * time only, and commits each pick through CurrentValue. BuildRenderTree builds the markup by hand
 * and chooses the time-column popup or the calendar popup based on Type. The popup stays hidden
 * until script placement reports back through ApplyPlacement, or until script setup throws a
 * JSException. Staged view state (_selected, _hour, _minute, _viewMonth) is copied from Value when
 * the popup opens and on external parameter changes while it is closed, and the click and change
 * handlers then edit it. OnAfterRenderAsync installs the script handles once per open, and
 * ClosePopup and DisposeAsync release them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

namespace TalleRex.Core.WebPortal.Components.FormControls.DateInput;

/// <summary>
/// Calendar style date selector.  Output is a .<see cref="DateTime"/>
/// </summary>
public class DateInput : InputComponentBase<DateTime?>, IAsyncDisposable
{
    #region Fields

    /// <summary>
    /// The "N" format gives 32 hex digits with no hyphens, so each instance renders an input id
    /// that is unique and valid as an HTML id.
    /// </summary>
    private readonly string _id = Guid.NewGuid().ToString("N");
    private ElementReference _rootRef;
    /// <summary>
    /// These are captured only while the time popup is rendered, so they hold meaningful references
    /// only while that popup is open.
    /// </summary>
    private ElementReference _hoursColRef, _minutesColRef;
    /// <summary>
    /// Created lazily on the first open and reused on later opens. It is disposed only in
    /// DisposeAsync, so script callbacks to OnClickOutside and ApplyPlacement keep working across
    /// opens.
    /// </summary>
    private DotNetObjectReference<DateInput>? _dotNetRef;
    /// <summary>
    /// Non-null only while the popup is open and the install has completed. A null value is also
    /// what OnAfterRenderAsync reads as "not installed yet".
    /// </summary>
    private IJSObjectReference? _flipHandle;
    /// <summary>
    /// Handle for the document click-outside listener. It is installed and released together with
    /// _flipHandle.
    /// </summary>
    private IJSObjectReference? _outsideHandle;
    /// <summary>
    /// Renders can happen while the install awaits are pending, so this flag stops a second install
    /// from starting during them.
    /// </summary>
    private bool _jsInitializing;
    // Set when the placement script failed to install for the open popup, so later renders do not retry it.
    private bool _jsInstallFailed;
    // Set after picking "now" so the time columns are re-centered after the next render.
    private bool _scrollTimeColumnsPending;

    /// <summary>
    /// While true, OnParametersSet does not copy Value into the staged state, so an open
    /// interaction is not overwritten.
    /// </summary>
    private bool _open;
    /// <summary>
    /// Placement flags reported by script through ApplyPlacement and emitted as drop-up and
    /// drop-left classes on the root element. Every ShowPopup resets them to false.
    /// </summary>
    private bool _dropUp;
    private bool _dropLeft;
    /// <summary>
    /// While false, the popup renders with visibility:hidden so it does not flash at the wrong
    /// position. ApplyPlacement sets it to true, and so does a JSException during install.
    /// </summary>
    private bool _positioned;

    /// <summary>
    /// Staged selection that the calendar highlights. It can differ from Value while the popup is
    /// open.
    /// </summary>
    private DateTime? _selected;
    /// <summary>
    /// Staged time in 24-hour form (hour 0–23, minute 0–59), kept apart from any date so it can be
    /// edited before a day is chosen.
    /// </summary>
    private int _hour, _minute;

    // Last value this component itself emitted / observed. Used to distinguish a genuine
    // external parameter change (which should resync the staged view state) from a re-render
    // driven by its own two-way update, which must not clobber the selection mid-interaction.
    private DateTime? _lastSyncedValue;
    /// <summary>
    /// False until the first sync. This makes the first OnParametersSet copy Value even when Value
    /// is null and so equals the default _lastSyncedValue.
    /// </summary>
    private bool _hasSyncedOnce;
    /// <summary>
    /// Always the first day of a month, so AddMonths and the dropdown handlers never have to clamp
    /// a day number.
    /// </summary>
    private DateTime _viewMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

    #endregion

    #region Properties

    /// <summary>When true the input and trigger are non-interactive.</summary>
    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>Selection mode: calendar-only, time-only, or both.</summary>
    [Parameter]
    public DateInputType Type { get; set; } = DateInputType.Date;

    /// <summary>Overrides the culture-derived placeholder shown in the input.</summary>
    [Parameter]
    public string? Placeholder { get; set; }

    /// <summary>Earliest selectable date. Earlier days are disabled; times on that day clamp up.</summary>
    [Parameter]
    public DateTime? MinDate { get; set; }

    /// <summary>Latest selectable date. Later days are disabled; times on that day clamp down.</summary>
    [Parameter]
    public DateTime? MaxDate { get; set; }

    /// <summary>Time-column granularity in minutes (e.g. <c>15</c> offers only :00/:15/:30/:45).</summary>
    [Parameter]
    public int MinuteStep { get; set; } = 1;

    /// <summary>
    /// When true the time columns use 12-hour/AM-PM (shows the <c>AM</c>/<c>PM</c> column) instead of
    /// 24-hour. Defaults from the active culture's short time pattern (e.g. <c>h:mm tt</c> → true).
    /// </summary>
    [Parameter]
    public bool Use12HourFormat { get; set; } =
        System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains('h');

    /// <summary>When true, selecting a date in <see cref="DateInputType.Date"/> mode also closes the popup.</summary>
    [Parameter]
    public bool CloseOnSelect { get; set; } = true;

    [Inject] private IStringLocalizer<DateInput> Loc { get; set; } = default!;
    [Inject] private CommonJS CommonJs { get; set; } = default!;
    [Inject] private IInnerJS<DateInput> Js { get; set; } = default!;

    #endregion

    #region Culture-driven labels & formatting

    /// <summary>
    /// Used both to format the displayed value and in OnTextChange's parse attempts, so display and
    /// parsing share one set of culture data.
    /// </summary>
    private static DateTimeFormatInfo FormatInfo =>
        DateInputFormat.GetFormatInfo(CultureInfo.CurrentCulture);

    private string DatePattern =>
        DateInputFormat.NormalizeDatePattern(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);

    /// <summary>
    /// Fixed patterns, not the culture's own time pattern, so the text matches the hour and minute
    /// columns. For example, 14:05 shows as 2:05 with the culture's PM designator in 12-hour mode,
    /// and as 14:05 otherwise.
    /// </summary>
    private string TimePattern => Use12HourFormat ? "h:mm tt" : "HH:mm";

    /// <summary>
    /// Any Type other than Date or DateTime falls through to the time-only pattern.
    /// </summary>
    private string FormatString => Type switch
    {
        DateInputType.Date => DatePattern,
        DateInputType.DateTime => $"{DatePattern} {TimePattern}",
        _ => TimePattern,
    };

    /// <summary>
    /// Empty when Value is null, so the placeholder shows instead.
    /// </summary>
    private string FormattedValue => Value?.ToString(FormatString, FormatInfo) ?? string.Empty;

    private string AmLabel => FormatInfo.AMDesignator;

    private string PmLabel => FormatInfo.PMDesignator;

    /// <summary>
    /// Derived from _hour, so the AM/PM half is never stored separately and cannot drift from the
    /// hour.
    /// </summary>
    private bool IsPm => _hour >= 12;

    /// <summary>
    /// The 12-hour display value (1–12) of the current hour.
    /// </summary>
    private int DisplayHour12 { get { int h = _hour % 12; return h == 0 ? 12 : h; } }

    #endregion

    #region Opposing & localized label properties

    /// <summary>
    /// Only a null Placeholder falls through to the culture-derived text, so an explicitly empty
    /// Placeholder shows nothing.
    /// </summary>
    private string PlaceholderText => Placeholder ?? Type switch
    {
        DateInputType.Date => DateInputFormat.GetDatePlaceholder(CultureInfo.CurrentCulture),
        DateInputType.DateTime => $"{DateInputFormat.GetDatePlaceholder(CultureInfo.CurrentCulture)} {Loc["PlaceholderTime"]}",
        _ => Loc["PlaceholderTime"],
    };

    private string TodayLabel => Loc["Today"];
    private string NowLabel => Loc["Now"];
    private string ClearLabel => Loc["Clear"];
    private string TimeLabel => Loc["Time"];
    private string PrevMonthLabel => Loc["PrevMonth"];
    private string NextMonthLabel => Loc["NextMonth"];

    private DayOfWeek FirstDayOfWeek =>
        CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;

    private IEnumerable<string> WeekDayHeaders =>
        Enumerable.Range(0, 7).Select(i =>
        {
            // Rotates the culture's seven day names so the first column matches FirstDayOfWeek.
            // For example, with Monday first (1), i = 6 gives (1 + 6) % 7 = 0, so Sunday lands in
            // the last column.
            int idx = ((int)FirstDayOfWeek + i) % 7;
            string abbr = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[idx];
            // Names are cut to at most two characters so they fit a grid column; shorter names are
            // used as they are.
            return abbr.Length <= 2 ? abbr : abbr.Substring(0, 2);
        });

    /// <summary>
    /// Recomputed on every access from the viewed month and the bounds, so the year dropdown
    /// follows month navigation.
    /// </summary>
    private IEnumerable<int> YearRange => DateInputCalendar.GetYearRange(_viewMonth, MinDate, MaxDate);

    #endregion

    #region Rendering

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Each call site uses a fixed literal sequence number, which Blazor's diffing relies on.
        // The two popup builders use separate ranges (100s and 200s), so switching Type never
        // reuses a number for different markup.
        builder.OpenElement(0, "div");
        // Empty interpolations leave extra spaces in the class string; browsers ignore them.
        builder.AddAttribute(1, "class",
            $"brilalin-date-input {WidthClass} {Class} {(_open ? "is-open" : "")} {(_dropUp ? "drop-up" : "")} {(_dropLeft ? "drop-left" : "")}");
        // The root reference is what the script install and scrollTimeColumns receive, so the root
        // must be rendered before OnAfterRenderAsync runs.
        builder.AddElementReferenceCapture(2, r => _rootRef = r);

        builder.OpenElement(3, "input");
        builder.AddAttribute(4, "type", "text");
        // The value is bound one way. The field shows the formatted Value, and typed edits come
        // back only through onchange into OnTextChange.
        builder.AddAttribute(5, "value", FormattedValue);
        builder.AddAttribute(6, "id", $"brilalin-date-{_id}");
        builder.AddAttribute(7, "class", "form-control");
        builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnTextChange));
        builder.AddAttribute(9, "placeholder", PlaceholderText);
        builder.AddAttribute(10, "disabled", Disabled);
        builder.AddAttribute(11, "readonly", Disabled);
        // Clicking the text field only opens the popup; only the icon below toggles it closed.
        builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenPopup));
        builder.CloseElement();

        builder.OpenElement(13, "i");
        builder.AddAttribute(14, "class",
            Type == DateInputType.Time ? "brilalin-time brilalin-date-input-icon" : "brilalin-calendar-date brilalin-date-input-icon");
        builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, TogglePopup));
        builder.CloseElement();

        // Only one popup is rendered: time columns for Time, and the calendar for Date and
        // DateTime.
        if (_open && Type == DateInputType.Time)
        {
            BuildTimePopup(builder);
        }
        else if (_open)
        {
            BuildDatePopup(builder);
        }

        builder.CloseElement();
    }

    private void BuildTimePopup(RenderTreeBuilder builder)
    {
        builder.OpenElement(100, "div");
        builder.AddAttribute(101, "class", $"cynedex-timepicker-popup {(Use12HourFormat ? "is-12h" : "")}");
        // Stops click events inside the popup from propagating to ancestor elements.
        builder.AddEventStopPropagationAttribute(102, "onclick", true);
        // Hidden until positioned; see PopupVisibilityStyle.
        builder.AddAttribute(103, "style", PopupVisibilityStyle);

        builder.OpenElement(104, "div");
        builder.AddAttribute(105, "class", "cynedex-timepicker-cols");

        // Hours
        builder.OpenElement(106, "div");
        builder.AddAttribute(107, "class", "cynedex-timepicker-col");
        builder.AddElementReferenceCapture(108, r => _hoursColRef = r);
        if (Use12HourFormat)
        {
            // In 12-hour mode the buttons run 1–12 and the highlight compares against
            // DisplayHour12, so _hour 0 highlights 12 and _hour 13 highlights 1.
            for (int h = 1; h <= 12; h++)
            {
                // Copied into a local because a for-loop variable is shared across iterations;
                // without the copy every lambda would see the final value.
                int hour12 = h;
                builder.OpenElement(109, "button");
                builder.AddAttribute(110, "type", "button");
                builder.AddAttribute(111, "class", $"cynedex-timepicker-item {(hour12 == DisplayHour12 ? "is-selected" : "")}");
                builder.AddAttribute(112, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectHour12(hour12)));
                builder.AddContent(113, hour12.ToString("D2"));
                builder.CloseElement();
            }
        }
        else
        {
            for (int h = 0; h < 24; h++)
            {
                int hour = h;
                builder.OpenElement(114, "button");
                builder.AddAttribute(115, "type", "button");
                builder.AddAttribute(116, "class", $"cynedex-timepicker-item {(hour == _hour ? "is-selected" : "")}");
                builder.AddAttribute(117, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectHour(hour)));
                builder.AddContent(118, hour.ToString("D2"));
                builder.CloseElement();
            }
        }
        builder.CloseElement();

        // Minutes
        builder.OpenElement(119, "div");
        builder.AddAttribute(120, "class", "cynedex-timepicker-col");
        builder.AddElementReferenceCapture(121, r => _minutesColRef = r);
        // The loop steps by MinuteStep, so 15 yields 00, 15, 30 and 45. A staged _minute that is
        // not on a step, for example one from typed text, matches no button and nothing is
        // highlighted.
        for (int m = 0; m < 60; m += MinuteStep)
        {
            int minute = m;
            builder.OpenElement(122, "button");
            builder.AddAttribute(123, "type", "button");
            builder.AddAttribute(124, "class", $"cynedex-timepicker-item {(minute == _minute ? "is-selected" : "")}");
            builder.AddAttribute(125, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectMinute(minute)));
            builder.AddContent(126, minute.ToString("D2"));
            builder.CloseElement();
        }
        builder.CloseElement();

        // AM / PM
        if (Use12HourFormat)
        {
            builder.OpenElement(127, "div");
            builder.AddAttribute(128, "class", "cynedex-timepicker-col cynedex-timepicker-col-ampm");

            builder.OpenElement(129, "button");
            builder.AddAttribute(130, "type", "button");
            // AM is highlighted whenever _hour is below 12.
            builder.AddAttribute(131, "class", $"cynedex-timepicker-item {(!IsPm ? "is-selected" : "")}");
            builder.AddAttribute(132, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectAmPm(false)));
            builder.AddContent(133, AmLabel);
            builder.CloseElement();

            builder.OpenElement(134, "button");
            builder.AddAttribute(135, "type", "button");
            builder.AddAttribute(136, "class", $"cynedex-timepicker-item {(IsPm ? "is-selected" : "")}");
            builder.AddAttribute(137, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectAmPm(true)));
            builder.AddContent(138, PmLabel);
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.CloseElement();

        // Footer
        builder.OpenElement(139, "div");
        builder.AddAttribute(140, "class", "cynedex-datepicker-footer");

        builder.OpenElement(141, "button");
        builder.AddAttribute(142, "type", "button");
        builder.AddAttribute(143, "class", "cynedex-datepicker-action cynedex-datepicker-action-primary");
        // Now only changes the time and keeps the popup open.
        builder.AddAttribute(144, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoNow));
        builder.AddContent(145, NowLabel);
        builder.CloseElement();

        builder.OpenElement(146, "button");
        builder.AddAttribute(147, "type", "button");
        builder.AddAttribute(148, "class", "cynedex-datepicker-action cynedex-datepicker-action-secondary");
        // Clear both empties the value and closes the popup.
        builder.AddAttribute(149, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearValue));
        builder.AddContent(150, ClearLabel);
        builder.CloseElement();

        builder.CloseElement();

        builder.CloseElement();
    }

    private void BuildDatePopup(RenderTreeBuilder builder)
    {
        builder.OpenElement(200, "div");
        builder.AddAttribute(201, "class", "cynedex-datepicker-popup");
        builder.AddEventStopPropagationAttribute(202, "onclick", true);
        builder.AddAttribute(203, "style", PopupVisibilityStyle);

        // Header
        builder.OpenElement(204, "div");
        builder.AddAttribute(205, "class", "cynedex-datepicker-header");

        builder.OpenElement(206, "button");
        builder.AddAttribute(207, "type", "button");
        builder.AddAttribute(208, "class", "cynedex-datepicker-nav");
        builder.AddAttribute(209, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PrevMonth));
        builder.AddAttribute(210, "aria-label", PrevMonthLabel);
        builder.AddMarkupContent(211, "<span class=\"cynedex-datepicker-chevron cynedex-datepicker-chevron-left\"></span>");
        builder.CloseElement();

        builder.OpenElement(212, "div");
        builder.AddAttribute(213, "class", "cynedex-datepicker-title");

        builder.OpenElement(214, "div");
        builder.AddAttribute(215, "class", "cynedex-datepicker-select cynedex-datepicker-select-month");
        // The month and year dropdowns only move _viewMonth and never change the selection.
        builder.OpenComponent<DropdownSelector<int>>(216);
        builder.AddComponentParameter(217, "Items", MonthDropdownItems);
        builder.AddComponentParameter(218, "SelectedValue", _viewMonth.Month);
        builder.AddComponentParameter(219, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, OnMonthDropdownChanged));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(220, "div");
        builder.AddAttribute(221, "class", "cynedex-datepicker-select cynedex-datepicker-select-year");
        builder.OpenComponent<DropdownSelector<int>>(222);
        builder.AddComponentParameter(223, "Items", YearDropdownItems);
        builder.AddComponentParameter(224, "SelectedValue", _viewMonth.Year);
        builder.AddComponentParameter(225, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, OnYearDropdownChanged));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(226, "button");
        builder.AddAttribute(227, "type", "button");
        builder.AddAttribute(228, "class", "cynedex-datepicker-nav");
        builder.AddAttribute(229, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NextMonth));
        builder.AddAttribute(230, "aria-label", NextMonthLabel);
        builder.AddMarkupContent(231, "<span class=\"cynedex-datepicker-chevron cynedex-datepicker-chevron-right\"></span>");
        builder.CloseElement();

        builder.CloseElement();

        // Week day headers
        builder.OpenElement(232, "div");
        builder.AddAttribute(233, "class", "cynedex-datepicker-weekdays");
        // The headers follow the same FirstDayOfWeek rotation the day grid receives, so the
        // columns line up.
        foreach (string header in WeekDayHeaders)
        {
            builder.OpenElement(234, "span");
            builder.AddContent(235, header);
            builder.CloseElement();
        }
        builder.CloseElement();

        // Days
        builder.OpenElement(236, "div");
        builder.AddAttribute(237, "class", "cynedex-datepicker-days");
        foreach (DateTime day in DaysInGrid())
        {
            // Only the date parts are compared, so the time of day never affects which day is
            // highlighted.
            bool isSelected = _selected.HasValue && day.Date == _selected.Value.Date;
            bool isToday = day.Date == DateTime.Today;
            // Days whose month differs from the viewed month are styled as belonging to another
            // month.
            bool isOtherMonth = day.Month != _viewMonth.Month;
            // Out-of-range days are rendered disabled, and SelectDay checks the range again before
            // accepting a day.
            bool isDisabled = IsOutOfRange(day);

            builder.OpenElement(238, "button");
            builder.AddAttribute(239, "type", "button");
            builder.AddAttribute(240, "class",
                $"cynedex-datepicker-day {(isSelected ? "is-selected" : "")} {(isToday ? "is-today" : "")} {(isOtherMonth ? "is-other-month" : "")}");
            builder.AddAttribute(241, "disabled", isDisabled);
            // A foreach variable is fresh in each iteration, so capturing day directly gives each
            // button its own date.
            builder.AddAttribute(242, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectDay(day)));
            builder.AddContent(243, day.Day);
            builder.CloseElement();
        }
        builder.CloseElement();

        // Time fields
        if (Type == DateInputType.DateTime)
        {
            // The inline number fields appear only in DateTime mode; Time mode uses the column
            // popup instead.
            builder.OpenElement(244, "div");
            builder.AddAttribute(245, "class", "cynedex-datepicker-time");

            builder.OpenElement(246, "span");
            builder.AddAttribute(247, "class", "cynedex-datepicker-time-label");
            builder.AddContent(248, TimeLabel);
            builder.CloseElement();

            builder.OpenElement(249, "div");
            builder.AddAttribute(250, "class", "cynedex-datepicker-time-fields");

            if (Use12HourFormat)
            {
                builder.OpenElement(251, "input");
                builder.AddAttribute(252, "type", "number");
                builder.AddAttribute(253, "class", "cynedex-datepicker-time-field");
                builder.AddAttribute(254, "min", "1");
                builder.AddAttribute(255, "max", "12");
                builder.AddAttribute(256, "step", "1");
                // Shown in 12-hour form, so 00 appears as 12 and 15 appears as 03.
                builder.AddAttribute(257, "value", DisplayHour12.ToString("D2"));
                builder.AddAttribute(258, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnHour12Changed));
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(259, "input");
                builder.AddAttribute(260, "type", "number");
                builder.AddAttribute(261, "class", "cynedex-datepicker-time-field");
                builder.AddAttribute(262, "min", "0");
                builder.AddAttribute(263, "max", "23");
                builder.AddAttribute(264, "step", "1");
                builder.AddAttribute(265, "value", _hour.ToString("D2"));
                builder.AddAttribute(266, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnHourChanged));
                builder.CloseElement();
            }

            builder.AddMarkupContent(267, "<span class=\"cynedex-datepicker-time-sep\">:</span>");

            builder.OpenElement(268, "input");
            builder.AddAttribute(269, "type", "number");
            builder.AddAttribute(270, "class", "cynedex-datepicker-time-field");
            builder.AddAttribute(271, "min", "0");
            builder.AddAttribute(272, "max", "59");
            builder.AddAttribute(273, "step", "1");
            builder.AddAttribute(274, "value", _minute.ToString("D2"));
            builder.AddAttribute(275, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnMinuteChanged));
            builder.CloseElement();

            if (Use12HourFormat)
            {
                builder.OpenElement(276, "button");
                builder.AddAttribute(277, "type", "button");
                builder.AddAttribute(278, "class", "cynedex-datepicker-time-ampm");
                // A single button flips between halves, and its label shows the half that is
                // currently active.
                builder.AddAttribute(279, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleAmPm));
                builder.AddContent(280, IsPm ? PmLabel : AmLabel);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        // Footer
        builder.OpenElement(281, "div");
        builder.AddAttribute(282, "class", "cynedex-datepicker-footer");

        builder.OpenElement(283, "button");
        builder.AddAttribute(284, "type", "button");
        builder.AddAttribute(285, "class", "cynedex-datepicker-action cynedex-datepicker-action-primary");
        // Today selects today's date through SelectDay, which can close the popup in Date mode.
        builder.AddAttribute(286, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToday));
        builder.AddContent(287, TodayLabel);
        builder.CloseElement();

        builder.OpenElement(288, "button");
        builder.AddAttribute(289, "type", "button");
        builder.AddAttribute(290, "class", "cynedex-datepicker-action cynedex-datepicker-action-secondary");
        builder.AddAttribute(291, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearValue));
        builder.AddContent(292, ClearLabel);
        builder.CloseElement();

        builder.CloseElement();

        builder.CloseElement();
    }

    #endregion

    #region Sync

    /// <inheritdoc />
    protected override void OnParametersSet()
    {
        // A sync is needed on the first call and whenever Value differs from the value last synced
        // here. For example, if a closed control's Value goes from null to 5 Apr 14:30, _selected,
        // _hour, _minute and the viewed month (April) are all refreshed.
        bool syncFromParent = !_hasSyncedOnce || Value != _lastSyncedValue;
        // While the popup is open nothing is copied; ShowPopup reads Value again on the next open,
        // so skipped changes are picked up then.
        if (syncFromParent && !_open)
        {
            _selected = Value;
            // A null Value clears _selected but keeps the last hour, minute and viewed month.
            if (Value.HasValue)
            {
                _viewMonth = new DateTime(Value.Value.Year, Value.Value.Month, 1);
                _hour = Value.Value.Hour;
                _minute = Value.Value.Minute;
            }
            _lastSyncedValue = Value;
            _hasSyncedOnce = true;
        }
        base.OnParametersSet();
    }

    #endregion

    #region Lifecycle / JS

    /// <inheritdoc />
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Installs the handles at most once per open. It skips when they already exist, when an
        // install is still awaiting, or when an install already failed during this open; ShowPopup
        // clears that failure flag.
        if (_open && _flipHandle == null && !_jsInitializing && !_jsInstallFailed)
        {
            _jsInitializing = true;
            // Reused if it already exists, so repeated opens do not create a new callback
            // reference each time.
            _dotNetRef ??= DotNetObjectReference.Create(this);
            try
            {
                // Flip placement monitors (no focus-trap/dismiss – overlay is non-modal).
                var flip = await Js.InnerInvokeAsync<IJSObjectReference>("installFlip", _rootRef, _dotNetRef);

                // Document click-outside for this instance so it still closes when focus has moved away.
                var outside = await CommonJs.InitMenuClickOutside(_rootRef, false, _dotNetRef);

                // _open is checked again because the popup can close during the awaits above.
                // Handles are kept only if it is still open; otherwise they are released right
                // away.
                if (_open)
                {
                    _flipHandle = flip;
                    _outsideHandle = outside;
                    // The time columns only exist once the popup is open, so scroll them here.
                    if (Type == DateInputType.Time)
                    {
                        try
                        {
                            // The time columns exist only once the popup has rendered, so
                            // scrolling to the selected items has to happen here, after render.
                            await Js.InnerInvokeVoidAsync("scrollTimeColumns", _rootRef);
                        }
                        catch { }
                    }
                }
                else
                {
                    // Closed while the handle was creating – tear down the just-created handles.
                    try { await flip.InvokeVoidAsync("dispose"); await flip.DisposeAsync(); } catch { }
                    try { await outside.InvokeVoidAsync("dispose"); await outside.DisposeAsync(); } catch { }
                }
            }
            catch (JSDisconnectedException) { }
            catch (ObjectDisposedException) { }
            catch (JSException)
            {
                // JS unavailable (tests/SSR) – still reveal the popup, unpositioned.
                _jsInstallFailed = true;
                // Marks the popup as positioned so it becomes visible without placement.
                // StateHasChanged is called because the hidden style would otherwise stay until
                // some unrelated render.
                _positioned = true;
                StateHasChanged();
            }
            finally
            {
                // Cleared in all cases, so a disconnect or disposal during install does not block
                // future installs.
                _jsInitializing = false;
            }
        }

        // Enforce closed state even if ClosePopup lost a race against an in-flight open.
        if (!_open && _flipHandle != null) await DisposeJsHandles();

        // After "now" was picked, center the selected item in each time column.
        if (_scrollTimeColumnsPending && _open && Type == DateInputType.Time)
        {
            // Cleared before the call, so a failing scroll is not retried on every later render.
            _scrollTimeColumnsPending = false;
            try { await Js.InnerInvokeVoidAsync("scrollTimeColumns", _rootRef); } catch { }
        }
    }

    private IEnumerable<DateTime> DaysInGrid() => DateInputCalendar.GetDaysInGrid(_viewMonth, FirstDayOfWeek);

    /// <summary>
    /// A null value makes Blazor leave out the style attribute entirely once the popup is
    /// positioned.
    /// </summary>
    private string PopupVisibilityStyle =>
        _positioned ? null! : "visibility:hidden";

    /// <summary>
    /// Adds w-100 unless Class already contains a token starting with w-. A null Class also yields
    /// w-100, because the null-conditional result does not equal true.
    /// </summary>
    private string WidthClass =>
        Class?.Split(' ').Any(o => o.StartsWith("w-")) == true ? "" : "w-100";

    /// <summary>
    /// Compares dates only, so a bound with a time part still allows its whole day. For example, a
    /// MinDate of 10 Mar 15:00 keeps 10 Mar selectable.
    /// </summary>
    private bool IsOutOfRange(DateTime d) => (MinDate.HasValue && d.Date < MinDate.Value.Date) || (MaxDate.HasValue && d.Date > MaxDate.Value.Date);

    private Task OpenPopup()
    {
        // Ignored while the popup is already open, so clicking the field again does not reset
        // staged state.
        if (Disabled || _open) return Task.CompletedTask;
        return ShowPopup();
    }

    private async Task TogglePopup()
    {
        if (Disabled) return;
        // Clicking the icon while open closes the popup without committing anything further.
        if (_open) { await ClosePopup(); return; }
        await ShowPopup();
    }

    private Task ShowPopup()
    {
        // Placement is reset on every open, so the popup starts hidden until it is positioned
        // again.
        _open = true;
        _dropUp = false;
        _dropLeft = false;
        _positioned = false;
        _jsInstallFailed = false;

        // When Value is null, the previous _selected, _hour and _minute are kept, but the grid
        // moves to the current month.
        if (Value.HasValue)
        {
            _viewMonth = new DateTime(Value.Value.Year, Value.Value.Month, 1);
            _selected = Value;
            _hour = Value.Value.Hour;
            _minute = Value.Value.Minute;
        }
        else
        {
            _viewMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        }

        // Recording Value as synced means the parent's next parameter pass does not look like an
        // external change.
        _lastSyncedValue = Value;
        _hasSyncedOnce = true;

        StateHasChanged();
        return Task.CompletedTask;
    }

    private async Task ClosePopup()
    {
        if (!_open) return;
        _open = false;
        // Hidden again so the next open does not show the popup at its old position before
        // placement runs.
        _positioned = false;
        // The handles are released before the render. If an install is still in flight,
        // OnAfterRenderAsync tears it down once its awaits return.
        await DisposeJsHandles();
        StateHasChanged();
    }

    /// <summary>Click outside this component (not inside the control, popup, or its menu host).</summary>
    [JSInvokable]
    public async Task OnClickOutside()
    {
        // Guarded because a script callback can arrive after the popup has already closed.
        if (_open)
            await ClosePopup();
    }

    [JSInvokable]
    public void ApplyPlacement(bool up, bool left)
    {
        // Renders only when the flags change or the popup is still hidden, so repeated reports
        // with the same placement cost no render.
        bool changed = _dropUp != up || _dropLeft != left || !_positioned;
        _dropUp = up;
        _dropLeft = left;
        _positioned = true;
        if (changed) StateHasChanged();
    }

    private void PrevMonth() => _viewMonth = _viewMonth.AddMonths(-1);

    private void NextMonth() => _viewMonth = _viewMonth.AddMonths(1);

    private IEnumerable<(int Value, string Name)> MonthItems =>
        Enumerable.Range(1, 12).Select(m =>
            (m, CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(m)));

    private IEnumerable<int> YearItems => YearRange;

    /// <summary>
    /// Rebuilt on each render, so the month names follow the current culture.
    /// </summary>
    private IReadOnlyList<DropdownSelectorItem<int>> MonthDropdownItems =>
        MonthItems.Select(m => new DropdownSelectorItem<int>(m.Value, m.Name)).ToArray();

    /// <summary>
    /// Years are labelled with invariant digits, so the labels never depend on the culture's number
    /// formatting.
    /// </summary>
    private IReadOnlyList<DropdownSelectorItem<int>> YearDropdownItems =>
        YearItems.Select(y => new DropdownSelectorItem<int>(y, y.ToString(CultureInfo.InvariantCulture))).ToArray();

    private void OnMonthDropdownChanged(int month)
    {
        // Values outside 1–12 are ignored rather than passed to the DateTime constructor, which
        // would throw.
        if (month is >= 1 and <= 12)
        {
            _viewMonth = new DateTime(_viewMonth.Year, month, 1);
        }
    }

    private void OnYearDropdownChanged(int year)
    {
        // Keeps the DateTime constructor within its year range of 1–9999, outside which it would
        // throw.
        if (year is >= 1 and <= 9999)
        {
            int month = Math.Clamp(_viewMonth.Month, 1, 12);
            _viewMonth = new DateTime(year, month, 1);
        }
    }

    private async Task SelectDay(DateTime day)
    {
        // Checks the range again, so a click that reaches this handler on an out-of-range day
        // changes nothing.
        if (IsOutOfRange(day)) return;
        // In DateTime mode the staged time is added to the day; for example, 5 Apr with _hour 14
        // and _minute 30 gives 5 Apr 14:30. Other modes keep midnight.
        var date = Type == DateInputType.DateTime ? day.Date.AddHours(_hour).AddMinutes(_minute) : day.Date;
        _selected = date;
        CurrentValue = date;
        // Only Date mode auto-closes; DateTime stays open so the time can still be adjusted.
        if (Type == DateInputType.Date && CloseOnSelect) await ClosePopup();
    }

    private void OnHourChanged(ChangeEventArgs e)
    {
        // Non-numeric input is ignored, and out-of-range numbers are clamped, so 25 becomes 23 and
        // -1 becomes 0.
        if (int.TryParse(e.Value?.ToString(), out int h)) { _hour = Math.Clamp(h, 0, 23); ApplyTimeIfDateSelected(); }
    }

    private void OnHour12Changed(ChangeEventArgs e)
    {
        if (int.TryParse(e.Value?.ToString(), out int h))
        {
            // Maps a typed 1–12 to 24-hour form using the current half: 12 becomes 0 in AM and 12
            // in PM, and 3 in PM becomes 15.
            h = Math.Clamp(h, 1, 12);
            int base12 = h % 12;
            if (IsPm) base12 += 12;
            _hour = base12;
            ApplyTimeIfDateSelected();
        }
    }

    private void OnMinuteChanged(ChangeEventArgs e)
    {
        if (int.TryParse(e.Value?.ToString(), out int m)) { _minute = Math.Clamp(m, 0, 59); ApplyTimeIfDateSelected(); }
    }

    private void ToggleAmPm() => SelectAmPm(!IsPm);

    /// <summary>
    /// Writes a value only in DateTime mode; in other modes the staged time changes and nothing is
    /// committed.
    /// </summary>
    private void ApplyTimeIfDateSelected()
    {
        if (Type != DateInputType.DateTime) return;
        // The date comes from Value first, then the staged selection, then today. So changing the
        // hour before any day is picked commits today at that hour.
        DateTime baseDate = (Value ?? _selected ?? DateTime.Today).Date;
        DateTime date = baseDate.AddHours(_hour).AddMinutes(_minute);
        _selected = date;
        CurrentValue = date;
    }

    private void SelectHour(int hour)
    {
        _hour = Math.Clamp(hour, 0, 23);
        ApplyTimeOnly();
    }

    private void SelectMinute(int minute)
    {
        _minute = Math.Clamp(minute, 0, 59);
        ApplyTimeOnly();
    }

    /// <summary>
    /// Time mode commits immediately. Other types hand off to ApplyTimeIfDateSelected, which writes
    /// only in DateTime mode.
    /// </summary>
    private void ApplyTimeOnly()
    {
        if (Type != DateInputType.Time) { ApplyTimeIfDateSelected(); return; }
        // Keeps the existing date part, so picking a time does not move the value to another day.
        DateTime baseDate = (Value ?? _selected ?? DateTime.Today).Date;
        DateTime date = baseDate.AddHours(_hour).AddMinutes(_minute);
        _selected = date;
        CurrentValue = date;
    }

    private void SelectAmPm(bool pm)
    {
        // Shifts by 12 only when crossing halves, so choosing the half already active leaves _hour
        // unchanged. For example, 09 with PM becomes 21, and 21 with PM stays 21.
        if (pm && _hour < 12) _hour += 12;
        else if (!pm && _hour >= 12) _hour -= 12;
        ApplyTimeOnly();
    }

    private void SelectHour12(int hour12)
    {
        // Uses the same mapping as OnHour12Changed: 12 becomes 0 before the PM offset is added, so
        // 12 PM gives 12 and 12 AM gives 0.
        int hour = hour12 % 12;
        if (IsPm) hour += 12;
        _hour = Math.Clamp(hour, 0, 23);
        ApplyTimeOnly();
    }

    /// <summary>
    /// Does <b>not</b> close the popup: it sets the time columns to now and has them scrolled into
    /// view after the next render (<see cref="OnAfterRenderAsync"/>).
    /// </summary>
    private Task GoNow()
    {
        DateTime now = DateTime.Now;
        _hour = now.Hour;
        // Rounds the minute down to the step so that a column button is highlighted. For example,
        // with a step of 15 at 10:52 this gives 10:45.
        _minute = now.Minute - (now.Minute % MinuteStep);
        ApplyTimeOnly();
        // The columns are re-centered in OnAfterRenderAsync, because the new selection is only in
        // the DOM after this render.
        _scrollTimeColumnsPending = true;
        StateHasChanged();
        return Task.CompletedTask;
    }

    private async Task GoToday()
    {
        // Uses local time. In DateTime mode the staged time becomes the current time before
        // SelectDay combines it with today's date.
        DateTime today = DateTime.Now;
        _viewMonth = new DateTime(today.Year, today.Month, 1);
        if (Type == DateInputType.DateTime) { _hour = today.Hour; _minute = today.Minute; }

        // If today is outside MinDate or MaxDate, SelectDay returns without selecting, but the
        // view has already moved to this month.
        await SelectDay(today.Date);
    }

    private async Task ClearValue()
    {
        // Both the staged selection and the bound value are cleared before closing.
        _selected = null;
        CurrentValue = null;
        await ClosePopup();
    }

    private void OnTextChange(ChangeEventArgs e)
    {
        string? text = e.Value?.ToString();
        // Blank text clears the value and leaves the staged hour, minute and month unchanged.
        if (string.IsNullOrWhiteSpace(text)) { CurrentValue = null; return; }

        var culture = CultureInfo.CurrentCulture;
        if (Type == DateInputType.Time)
        {
            if (TryParseTimeOfDay(text, out var ts))
            {
                // Time mode keeps the date part of the current value, or the staged selection, or
                // today, and adds the parsed time to it.
                DateTime today = (Value ?? _selected ?? DateTime.Today).Date;
                DateTime time = today + ts;
                // Only the date part is compared and replaced, and the typed time is kept.
                if (MinDate.HasValue && time.Date < MinDate.Value.Date) time = MinDate.Value.Date.Add(ts);
                if (MaxDate.HasValue && time.Date > MaxDate.Value.Date) time = MaxDate.Value.Date.Add(ts);
                CurrentValue = time;
                _selected = time;
                _hour = time.Hour;
                _minute = time.Minute;
            }
            // Text that does not parse as a time leaves all state unchanged.
            return;
        }

        // Date and DateTime modes use separate format lists, so typed text only needs to match the
        // formats for its mode.
        var formats = Type == DateInputType.Date ? DateInputFormat.GetDateParseFormats(culture) : DateInputFormat.GetDateTimeParseFormats(culture);

        // Tries three parses in order: the culture formats with FormatInfo, the same formats under
        // the invariant culture, then a lenient culture parse. The first one that succeeds wins.
        if (DateTime.TryParseExact(text, formats, FormatInfo, System.Globalization.DateTimeStyles.None, out var dt) || DateTime.TryParseExact(text, formats, CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt) || DateTime.TryParse(text, FormatInfo, System.Globalization.DateTimeStyles.None, out dt))
        {
            // Out-of-range dates are moved to the nearest bound while the parsed time of day is
            // kept.
            if (MinDate.HasValue && dt.Date < MinDate.Value.Date) dt = MinDate.Value.Date.Add(dt.TimeOfDay);
            if (MaxDate.HasValue && dt.Date > MaxDate.Value.Date) dt = MaxDate.Value.Date.Add(dt.TimeOfDay);
            CurrentValue = dt;
            _selected = dt;
            // The grid jumps to the parsed month, so the new selection is in view on the next
            // open.
            _viewMonth = new DateTime(dt.Year, dt.Month, 1);
            _hour = dt.Hour;
            _minute = dt.Minute;
        }
    }

    /// <summary>
    /// Parses a time-only value, honouring 12h/AM-PM (e.g. <c>2:30 PM</c>). Falls back to a neutral
    /// colon form and then to the active culture's time parsing.
    /// </summary>
    private static bool TryParseTimeOfDay(string s, out TimeSpan time)
    {
        var fmt = FormatInfo;
        var culture = CultureInfo.CurrentCulture;
        // 12-hour patterns with and without a space before the designator. The invariant AM/PM is
        // tried first, then the culture's designators through FormatInfo.
        string[] pats = { "h:mm tt", "hh:mm tt", "h:mmtt", "hh:mmtt" };
        if (DateTime.TryParseExact(s.Trim(), pats, CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var dt) || DateTime.TryParseExact(s.Trim(), pats, fmt, System.Globalization.DateTimeStyles.None, out dt))
        {
            time = dt.TimeOfDay;
            return true;
        }
        // Next comes a plain colon form such as 9:05 or 14:05; the colon must be escaped in
        // TimeSpan custom formats.
        if (TimeSpan.TryParseExact(s.Trim(), new[] { @"h\:mm", @"hh\:mm" }, CultureInfo.InvariantCulture, out time)) return true;
        // Finally the culture's general TimeSpan parsing, which decides the result when nothing
        // earlier matched.
        return TimeSpan.TryParse(s.Trim(), culture, out time);
    }

    #endregion

    #region Disposal

    /// <summary>
    /// Each field is cleared before any await, so a concurrent call or the check in
    /// OnAfterRenderAsync sees null and does not dispose the same handle twice.
    /// </summary>
    private async Task DisposeJsHandles()
    {
        var flip = _flipHandle;
        _flipHandle = null;
        if (flip != null)
        {
            // The script side's dispose runs before the reference is released, so listeners are
            // removed while the handle is still usable.
            try { await flip.InvokeVoidAsync("dispose"); await flip.DisposeAsync(); }
            catch (JSDisconnectedException) { }
            catch (ObjectDisposedException) { }
        }
        var outside = _outsideHandle;
        _outsideHandle = null;
        if (outside != null)
        {
            try { await outside.InvokeVoidAsync("dispose"); await outside.DisposeAsync(); }
            catch (JSDisconnectedException) { }
            catch (ObjectDisposedException) { }
        }
    }

    /// <inheritdoc />
    public async ValueTask DisposeAsync()
    {
        // Script handles are released before the .NET object reference they were given is
        // disposed.
        await DisposeJsHandles();
        _dotNetRef?.Dispose();
        // Cleared so that a later dispose call does not dispose the reference again.
        _dotNetRef = null;
    }

    #endregion
}
