/*
 * Edits a policy's common response headers, keeping the cache-control max age on the bound Model
 * in step with an expiry count and time unit that the user picks. On initialization the stored max
 * age is split into a unit and a whole count. After that, each change of unit or count rebuilds
 * the max age from them. Wrapper properties write straight to Model and ask for a re-render only
 * when a value actually changes, and the chosen unit also sets the upper bound for the count
 * input.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;

public partial class CommonHeadersEditor
{
    /// <summary>
    /// Upper bound for the expiry count in the currently selected unit; it is 0 when the unit has
    /// no entry in the limits table.
    /// </summary>
    private long _expireWebContentAfterMaxValue;
    private bool _expireWebContentTypeDisabled;

    [Inject]
    protected IconsService Icons { get; set; } = null!;

    [Inject]
    protected IJSRuntime JS { get; set; } = null!;

    [Parameter]
    public CommonHeadersUi Model { get; set; } = null!;

    [Parameter]
    public bool ModernLayout { get; set; }

    [Inject]
    private IStringLocalizer<CommonHeadersEditor> Loc { get; set; } = null!;

    private long ExpireWebContentAfterMaxValue
    {
        get => _expireWebContentAfterMaxValue;
        set
        {
            // Returning early on an equal value avoids a re-render when nothing changed.
            if (_expireWebContentAfterMaxValue == value) return;
            _expireWebContentAfterMaxValue = value;
            StateHasChanged();
        }
    }

    private bool ExpireWebContentTypeDisabled
    {
        get => _expireWebContentTypeDisabled;
        set
        {
            if (_expireWebContentTypeDisabled == value) return;
            _expireWebContentTypeDisabled = value;
            StateHasChanged();
        }
    }

    private bool ExpireWebContentEnabled
    {
        get => Model.ExpireWebContentEnabled;
        set
        {
            if (Model.ExpireWebContentEnabled == value) return;
            Model.ExpireWebContentEnabled = value;
            // Keeps the unit selector's disabled state the inverse of the enabled flag, so turning
            // expiry off also locks the unit choice.
            ExpireWebContentTypeDisabled = !Model.ExpireWebContentEnabled;
            StateHasChanged();
        }
    }

    private CacheControlModeUi SelectedCacheControlModeUi
    {
        get => Model.CacheControlMode;
        set
        {
            if (Model.CacheControlMode == value) return;
            Model.CacheControlMode = value;
            StateHasChanged();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        if (Model != null)
        {
            ExpireWebContentTypeDisabled = !Model.ExpireWebContentEnabled;
            // The limit is picked from the stored unit, or from Days when none is stored, before
            // the unit and count are re-derived from the max age on the next line.
            SetExpireWebContentAfterMaxValue(Model.ExpireWebContentAfterType ?? ExpireWebContentAfterType.Days);
            SetExpireWebContentAfterType();
        }
    }

    private void OnExpireWebContentAfterTypeChanged(ExpireWebContentAfterType expireWebContentType)
    {
        Model.ExpireWebContentAfterType = expireWebContentType;
        SetExpireWebContentAfterMaxValue(expireWebContentType);
        // Changing the unit reinterprets the existing count rather than converting it, so a count
        // of 5 with Minutes becomes a 5-minute max age.
        SetCacheControlMaxAge();
    }

    private void OnExpireWebContentAfterTypeValueChanged(long value)
    {
        Model.ExpireWebContentAfterValue = value;
        SetCacheControlMaxAge();
    }

    private void SetCacheControlMaxAge()
    {
        var value = Model.ExpireWebContentAfterValue;
        var type = Model.ExpireWebContentAfterType;
        // A missing count or unit resets the max age to zero rather than leaving it null.
        if (value == null || type == null)
        {
            Model.CacheControlMaxAge = TimeSpan.Zero;
            return;
        }

        // An unrecognised unit leaves the current max age untouched. For example, Hours with a
        // count of 3 gives a three-hour span.
        Model.CacheControlMaxAge = Model.ExpireWebContentAfterType switch
        {
            ExpireWebContentAfterType.Seconds => TimeSpan.FromSeconds(Model.ExpireWebContentAfterValue.Value),
            ExpireWebContentAfterType.Minutes => TimeSpan.FromMinutes(Model.ExpireWebContentAfterValue.Value),
            ExpireWebContentAfterType.Hours => TimeSpan.FromHours(Model.ExpireWebContentAfterValue.Value),
            ExpireWebContentAfterType.Days => TimeSpan.FromDays(Model.ExpireWebContentAfterValue.Value),
            _ => Model.CacheControlMaxAge
        };
    }

    /// <summary>
    /// Picks the smallest unit whose component of the span is nonzero and expresses the whole span
    /// as a rounded total in that unit. For 1 day 30 minutes, the seconds part is 0 and the minutes
    /// part is 30, giving Minutes and 1470. Exactly 2 hours gives Hours and 2. A zero span matches
    /// no branch and leaves the unit and count as they were.
    /// </summary>
    private void SetExpireWebContentAfterType()
    {
        if (Model == null) return;

        if (Model.CacheControlMaxAge == null)
        {
            // With no max age there is no expiry, so both unit and count are cleared.
            Model.ExpireWebContentAfterType = null;
            Model.ExpireWebContentAfterValue = null;
            return;
        }

        if (Model.CacheControlMaxAge.Value.Seconds > 0)
        {
            Model.ExpireWebContentAfterType = ExpireWebContentAfterType.Seconds;
            Model.ExpireWebContentAfterValue = Convert.ToInt64(Model.CacheControlMaxAge.Value.TotalSeconds);
            return;
        }

        if (Model.CacheControlMaxAge.Value.Minutes > 0)
        {
            Model.ExpireWebContentAfterType = ExpireWebContentAfterType.Minutes;
            Model.ExpireWebContentAfterValue = Convert.ToInt64(Model.CacheControlMaxAge.Value.TotalMinutes);
            return;
        }

        if (Model.CacheControlMaxAge.Value.Hours > 0)
        {
            Model.ExpireWebContentAfterType = ExpireWebContentAfterType.Hours;
            Model.ExpireWebContentAfterValue = Convert.ToInt64(Model.CacheControlMaxAge.Value.TotalHours);
            return;
        }

        if (Model.CacheControlMaxAge.Value.Days > 0)
        {
            Model.ExpireWebContentAfterType = ExpireWebContentAfterType.Days;
            Model.ExpireWebContentAfterValue = Convert.ToInt64(Model.CacheControlMaxAge.Value.TotalDays);
        }
    }

    private void SetExpireWebContentAfterMaxValue(ExpireWebContentAfterType expireWebContentType)
    {
        if (_expireWebContentAfterTypeMaxValues.TryGetValue(expireWebContentType, out var value))
        {
            ExpireWebContentAfterMaxValue = value;
            return;
        }

        // A unit without a listed limit gets a maximum count of 0.
        ExpireWebContentAfterMaxValue = 0;
    }

    /// <summary>
    /// Dropdown options labelled with the enum names, ordered from the smallest unit to the
    /// largest.
    /// </summary>
    private readonly DropdownSelectorItem<ExpireWebContentAfterType>[] _expireWebContentAfterTypeItems = 
    [
        new(ExpireWebContentAfterType.Seconds, ExpireWebContentAfterType.Seconds.ToString()),
        new(ExpireWebContentAfterType.Minutes, ExpireWebContentAfterType.Minutes.ToString()),
        new(ExpireWebContentAfterType.Hours, ExpireWebContentAfterType.Hours.ToString()),
        new(ExpireWebContentAfterType.Days, ExpireWebContentAfterType.Days.ToString())
    ];
    
    /// <summary>
    /// Per-unit upper bounds looked up by SetExpireWebContentAfterMaxValue; finer units allow
    /// larger counts.
    /// </summary>
    private Dictionary<ExpireWebContentAfterType, long> _expireWebContentAfterTypeMaxValues = new()
    {
        { ExpireWebContentAfterType.Seconds, 922337203685 },
        { ExpireWebContentAfterType.Minutes, 15372286728 },
        { ExpireWebContentAfterType.Hours, 256204778 },
        { ExpireWebContentAfterType.Days, 10675199 }
    };
    
    /// <summary>
    /// A mode-specific control is disabled when expiry is off or when the selected cache-control
    /// mode differs from the one passed in.
    /// </summary>
    private bool IsExpireWebContentTypeDisabled(CacheControlModeUi cacheControlModeUi)
        => !Model.ExpireWebContentEnabled || Model.CacheControlMode != cacheControlModeUi;
}
