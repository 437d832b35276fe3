/*
 * Provides a searchable country dropdown for edit forms. The list is loaded once at init from the
 * country controller. Each item is keyed by either country name or country code, depending on
 * NameIsKey. The selection can come in as a CountryUi or as a plain key string. On change it
 * reports both the key and the matching CountryUi, then signals a field change to the base editor.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace TalleRex.Core.WebPortal.Client.Shared.Address;

public class CountrySelector : EditorComponentBase
{
    private CountryUi[] _countries = [];
    private List<DropdownSelectorItem<string>> _items = [];
    private string _selectedKey;

    [Inject] private IStringLocalizer<CountrySelector> Localize { get; set; }
    [Inject] private ICountrySelectorController CountryController { get; set; }

    [Parameter] public string Class { get; set; }
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public bool NameIsKey { get; set; }
    [Parameter] public string SelectedValue { get; set; }
    [Parameter] public EventCallback<string> SelectedValueChanged { get; set; }
    [Parameter] public CountryUi Country { get; set; }
    [Parameter] public EventCallback<CountryUi> CountryChanged { get; set; }
    [Parameter] public bool HideCheckmarks { get; set; } = true;

    protected override async Task OnInitializedAsync()
    {
        _countries = await CountryController.GetAllCountries();
        // Only the display label is HTML-decoded, so an encoded "&amp;" shows as "&"; with
        // NameIsKey the key keeps the raw name, which is the form matched in OnKeyChanged.
        _items = _countries.Select(c => new DropdownSelectorItem<string>(NameIsKey ? c.Name : c.Code, HttpUtility.HtmlDecode(c.Name))).ToList();
    }

    protected override void OnParametersSet()
    {
        // Country takes priority over SelectedValue. This runs on every parameter set, so a parent
        // re-render replaces a key chosen locally in OnKeyChanged with whatever the parent passes.
        _selectedKey = Country is not null ? NameIsKey ? Country.Name : Country.Code : SelectedValue;
    }

    private async Task OnKeyChanged(string key)
    {
        _selectedKey = key;

        if (SelectedValueChanged.HasDelegate)
        {
            await SelectedValueChanged.InvokeAsync(key);
        }

        if (CountryChanged.HasDelegate)
        {
            // The lookup uses the same name-or-code rule as the items; an empty key, or a key with
            // no matching country, reports null.
            var country = string.IsNullOrEmpty(key) ? null : _countries.FirstOrDefault(c => (NameIsKey ? c.Name : c.Code) == key);
            await CountryChanged.InvokeAsync(country);
        }

        NotifyFieldChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DropdownSelector<string>>(0);
        // Trim removes the trailing space when Class is null or empty, since "styled-as-input " +
        // null gives "styled-as-input ".
        builder.AddComponentParameter(1, "Class", ("styled-as-input " + Class).Trim());
        builder.AddComponentParameter(2, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)_items);
        builder.AddComponentParameter(3, "SelectedValue", _selectedKey);
        builder.AddComponentParameter(4, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, OnKeyChanged));
        builder.AddComponentParameter(5, "ShowSearch", true);
        builder.AddComponentParameter(6, "HideCheckmarks", HideCheckmarks);
        builder.AddComponentParameter(7, "AllowClear", false);
        builder.AddComponentParameter(8, "Disabled", Disabled);
        builder.AddComponentParameter(9, "SearchPlaceholder", $"{Localize["Search"]}...");
        builder.AddComponentParameter(10, "DefaultLabel", Localize["PlaceHolder.One"].Value);
        builder.AddComponentParameter(11, "NoItemsText", Localize["NoItemsFound"].Value);
        builder.CloseComponent();
    }
}
