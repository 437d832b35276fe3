/*
 * Shows a dropdown of enum-keyed preset items plus a custom date range, and reports whichever the
 * user picks. Picking an item sets Value, clears the custom flag and raises ValueChanged. Applying
 * custom dates sets that flag and raises OnCustomDatesApplied with the two dates. The label reads
 * the localized "Custom" while custom mode is active, otherwise the label of the item matching
 * Value. After the first render a JS object reference is obtained for the menu button, and
 * DisposeAsync releases it, with _isDisposed coordinating the two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Components.Widgets;

public partial class CustomDateDropdown<T> : Microsoft.AspNetCore.Components.ComponentBase, IAsyncDisposable where T : System.Enum
{
    /// <summary>
    /// Set by DisposeAsync or when an ObjectDisposedException is caught; checked to skip setup and
    /// to release a reference that arrives after disposal.
    /// </summary>
    private bool _isDisposed;
    /// <summary>
    /// Set only by OnCustomDatesApply and cleared only by OnValueChanged; it lets the label show
    /// "Custom" even when the IsCustom parameter is false.
    /// </summary>
    private bool _isCustomDatesSelected;

    /// <summary>
    /// Null until the first render's setup call completes, and null again after DisposeAsync.
    /// </summary>
    private Microsoft.JSInterop.IJSObjectReference _menuClickOutside;

    private Microsoft.AspNetCore.Components.ElementReference _btnMenu;
    /// <summary>
    /// Range bounds, seeded once in OnInitialized and sent out in from, to order when custom dates
    /// are applied.
    /// </summary>
    private System.DateTime _dateFrom;
    private System.DateTime _dateTo;

    #region Properties

    [Microsoft.AspNetCore.Components.Inject]
    private CommonJS CommonJs { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    protected Microsoft.Extensions.Localization.IStringLocalizer<CustomDateDropdown<T>> Loc { get; set; }

    #endregion Properties

    #region Parameters

    [Microsoft.AspNetCore.Components.Parameter]
    public T Value { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    public Microsoft.AspNetCore.Components.EventCallback<T> ValueChanged { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    public TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownItem<T>[] Items { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    public Microsoft.AspNetCore.Components.EventCallback<System.Collections.Generic.IList<System.DateTime>> OnCustomDatesApplied { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    public bool IsLoading { get; set; } = false;

    [Microsoft.AspNetCore.Components.Parameter]
    public bool IsCustomPeriodSingleMode { get; set; } = false;

    [Microsoft.AspNetCore.Components.Parameter]
    public bool IsCustom { get; set; }

    #endregion Parameters

    #region Methods

    protected override void OnInitialized()
    {
        // For example, if today is the 10th, single mode gives from = 10th and to = 11th, and
        // range mode gives to = 10th and from = 3rd; the mode is read only here, so later changes
        // to it do not reset the dates.
        if (IsCustomPeriodSingleMode)
        {
            _dateFrom = System.DateTime.Today;
            _dateTo = _dateFrom.AddDays(1);
        }
        else
        {
            _dateTo = System.DateTime.Today;
            _dateFrom = System.DateTime.Today.AddDays(-7);
        }

        base.OnInitialized();
    }

    protected override async void OnAfterRender(bool firstRender)
    {
        try
        {
            if (_isDisposed)
            {
                return;
            }

            if (firstRender)
            {
                // The button's element reference is only usable after the first render, so setup
                // happens here rather than in OnInitialized.
                _menuClickOutside = await CommonJs.InitMenuClickOutside(_btnMenu);

                // DisposeAsync may have run while the setup call was pending, so the handler is
                // released here.
                if (_isDisposed)
                {
                    await DisposeAsync();
                }
            }
        }
        catch (System.ObjectDisposedException)
        {
            // Treated as disposed so that later renders skip the setup call.
            _isDisposed = true;
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    private async void OnValueChanged(TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownItem<T> item)
    {
        // An item without a key is ignored, leaving Value and the custom flag unchanged.
        if (item.Key == null)
        {
            return;
        }

        // Assigned locally so GetSelectedLabel reflects the choice at once, and also passed to the
        // parent through ValueChanged.
        Value = item.Key;

        _isCustomDatesSelected = false;

        if (ValueChanged.HasDelegate)
        {
            await ValueChanged.InvokeAsync(Value);
        }
    }

    private string GetSelectedLabel()
    {
        if (IsCustom || _isCustomDatesSelected)
        {
            return Loc["Custom"];
        }

        // Items must be non-null here; items with a null key never match, and the result is null
        // when no item equals Value.
        return Items.FirstOrDefault(x => x.Key?.Equals(Value) ?? false)?.Label;
    }

    private async System.Threading.Tasks.Task OnCustomDatesApply()
    {
        _isCustomDatesSelected = true;

        if(OnCustomDatesApplied.HasDelegate)
        {
            await OnCustomDatesApplied.InvokeAsync(new List<System.DateTime> { _dateFrom, _dateTo });
        }
    }

    public async ValueTask DisposeAsync()
    {
        // Set before the await so that a first-render setup still pending sees the flag and
        // releases the reference it receives.
        _isDisposed = true;

        if (_menuClickOutside != null)
        {
            // The JS-side dispose runs before the reference itself is released; nulling the field
            // makes a second call do nothing.
            await _menuClickOutside.InvokeVoidAsync("dispose");
            await _menuClickOutside.DisposeAsync();
            _menuClickOutside = null;
        }
    }

    #endregion Methods
}
