/*
 * Edits a state or province value for a given country. It shows a searchable dropdown when the
 * country has states, and a free-text box otherwise. Setting a different CountryCode starts a
 * background reload, whose errors are shown as a toast. The reload clears the list, fetches the
 * states and drops results for a country that is no longer current. If the current value is not
 * among the new states, the reload clears it. Changes go to the parent callback and are reported
 * as a field change.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Controllers.Shared.Address;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Shared.Address;

public class StateSelector : EditorComponentBase
{
    [Inject] IStringLocalizer<StateSelector> Localize { get; set; }
    [Inject] IStateSelectorController StateController { get; set; }
    [Inject] IJSRuntime JS { get; set; }

    [Parameter] public string Class { get; set; }
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public string SelectedValue { get; set; }
    [Parameter] public EventCallback<string> SelectedValueChanged { get; set; }
    private string _countryCode;
    [Parameter]
    public string CountryCode
    {
        get => _countryCode;
        set
        {
            // Repeated parameter sets with the same code are ignored, so a parent re-render does
            // not refetch the list.
            if (_countryCode == value)
            {
                return;
            }

            _countryCode = value;
            // A setter cannot await, so the refresh runs unobserved; RefreshCountrySafe catches
            // its exceptions so a failed fetch ends as a toast.
            _ = RefreshCountrySafe(value);
        }
    }

    private async Task RefreshCountrySafe(string countryCode)
    {
        try
        {
            await RefreshCountry(countryCode);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    [Parameter] public bool HideCheckmarks { get; set; } = true;

    private List<DropdownSelectorItem<string>> _items = [];

    public async Task RefreshCountry(string countryCode)
    {
        // Public callers reach this directly, bypassing the setter's equality check, so calling it
        // forces a reload even for the current code.
        _countryCode = countryCode;
        _items = [];
        // Emptying the list and rendering switches to the text input while the fetch is pending.
        StateHasChanged();
        var states = string.IsNullOrEmpty(countryCode) ? [] : await StateController.GetStatesByCountryCode(countryCode);
        // Drops stale responses: if US is requested and then CA, and the US reply arrives last,
        // _countryCode is already "CA" and the US states are discarded.
        if (_countryCode != countryCode)
        {
            return;
        }
        _items = states.Select(s => new DropdownSelectorItem<string>(s.Code ?? string.Empty, s.Name ?? string.Empty)).ToList();
        // The value is cleared only when a non-empty list lacks it; a country with no states keeps
        // the typed value as free text.
        if (!string.IsNullOrEmpty(SelectedValue) && _items.Count > 0 && _items.All(x => x.Key != SelectedValue))
        {
            await OnValueChanged(null);
        }
        StateHasChanged();
    }

    private async Task OnValueChanged(string value)
    {
        // Stored locally so the new value shows even without a bound parent; a parent that binds
        // it will overwrite it on its next render.
        SelectedValue = value;
        if (SelectedValueChanged.HasDelegate)
        {
            await SelectedValueChanged.InvokeAsync(value);
        }

        NotifyFieldChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A non-empty list selects the dropdown; an empty list, from no country, no states or a
        // reload in progress, falls through to the text input.
        if (_items.Count > 0)
        {
            builder.OpenComponent<DropdownSelector<string>>(0);
            builder.AddComponentParameter(1, "Class", ("styled-as-input " + Class).Trim());
            builder.AddComponentParameter(2, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)_items);
            builder.AddComponentParameter(3, "SelectedValue", SelectedValue);
            builder.AddComponentParameter(4, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, OnValueChanged));
            builder.AddComponentParameter(5, "ShowSearch", true);
            builder.AddComponentParameter(6, "HideCheckmarks", HideCheckmarks);
            builder.AddComponentParameter(7, "AllowClear", false);
            builder.AddComponentParameter(8, "Disabled", Disabled);
            builder.AddComponentParameter(9, "SearchPlaceholder", $"{Localize["Search"]}...");
            builder.AddComponentParameter(10, "DefaultLabel", Localize["PlaceHolder.One"].Value);
            builder.AddComponentParameter(11, "NoItemsText", Localize["NoItemsFound"].Value);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<TextInput<string>>(12);
        builder.AddComponentParameter(13, "Class", Class);
        builder.AddComponentParameter(14, "Value", SelectedValue);
        builder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, OnValueChanged));
        builder.AddComponentParameter(16, "Disabled", Disabled);
        builder.CloseComponent();
    }
}
