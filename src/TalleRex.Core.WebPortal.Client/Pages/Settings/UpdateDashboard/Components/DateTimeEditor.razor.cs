/*
 * Edits only the time of day of a bound DateTime through separate hour and minute values, and
 * reports each real change to the parent through ValueChanged. OnInitialized copies the hour and
 * minute out of Value into the two fields. HoursChanged and MinutesChanged clamp their input,
 * store it and rebuild Value with GetDate.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components.Attributes;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Routing;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.UpdateDashboard.Components;

/// <summary>
/// internal implementation of <see cref="DateTimeEditor"/>
/// </summary>
[Layout(typeof(Shared.MainLayout))]
[Authorize]
public partial class DateTimeEditor : ComponentBase
{
    private int _hours = 0;
    private int _minutes = 0;

    [Parameter]
    public DateTime Value { get; set; }

    [Parameter]
    public EventCallback<DateTime> ValueChanged { get; set; }

    /// <summary>
    /// Builds the result from today's local date plus _hours and _minutes, with seconds set to
    /// zero, so a Value from an earlier day comes back carrying the current date.
    /// </summary>
    private DateTime GetDate()
    {
        var current = DateTime.Now;
        return new DateTime(current.Year, current.Month, current.Day, _hours, _minutes, 0);
    }

    /// <summary>
    /// Clamps the input into 0..23, so 25 becomes 23 and -3 becomes 0. Value changes and the parent
    /// is notified only when the clamped hour differs from the stored one. StateHasChanged runs in
    /// every case, so the input shows the clamped number again.
    /// </summary>
    private async Task HoursChanged(int val)
    {
        if (val < 0)
        {
            val = 0;
        }

        if (val > 23)
        {
            val = 23;
        }

        if (_hours != val)
        {
            _hours = val;
            Value = GetDate();
            await ValueChanged.InvokeAsync(Value);
        }

        StateHasChanged();
    }

    /// <summary>
    /// Same steps as HoursChanged with the range 0..59, so 75 becomes 59.
    /// </summary>
    private async Task MinutesChanged(int val)
    {
        if (val < 0)
        {
            val = 0;
        }

        if (val > 59)
        {
            val = 59;
        }

        if (_minutes != val)
        {
            _minutes = val;
            Value = GetDate();
            await ValueChanged.InvokeAsync(Value);
        }

        StateHasChanged();
    }

    /// <inheritdoc />
    protected override void OnInitialized()
    {
        // Seconds and the date part of Value are not kept; GetDate supplies them later.
        _hours = Value.Hour;
        _minutes = Value.Minute;
        base.OnInitialized();
    }

    [Inject]
    private IStringLocalizer<TaskActivityLocalization> LocTaskActivityLocalization { get; set; } = null!;

    [Inject]
    private IUpdateDashboardController UpdateDashboardProxy { get; set; } = null!;

    [Inject]
    private IJSRuntime JS { get; set; } = null!;
}
