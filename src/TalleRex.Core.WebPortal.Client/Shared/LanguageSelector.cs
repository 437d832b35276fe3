/*
 * Lets the user switch the UI culture among entries in the Cultures configuration section.
 * Depending on UseDropdownSelector, the choice appears either as a DropdownSelector or as a
 * Dropdown. Both item lists are built once on initialization from the same map of culture names to
 * display labels, with the current culture's name as the starting selection. A pick in either
 * control goes through ApplyLanguage, which stores the culture through a JS helper and then
 * reloads the current URI.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Shared;

public class LanguageSelector : ComponentBase
{
    [Inject]
    public IJSRuntime Js { get; set; } = default!;

    [Inject]
    public NavigationManager NavigationManager { get; set; } = default!;

    [Inject]
    public IConfiguration Configuration { get; set; } = default!;

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public bool UseDropdownSelector { get; set; }

    private string? _language;
    private DropdownItem<string>[]? _languagesList;
    private DropdownSelectorItem<string>[] _selectorItems = [];

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        _language = CultureInfo.CurrentCulture.Name;

        // Keys are culture names and values are their labels. When the section has no children, a
        // single en-US entry labelled English is used instead.
        var langDictionary = Configuration.GetSection("Cultures").GetChildren()?.ToArray()?.Any() == true
            ? Configuration.GetSection("Cultures").GetChildren()!.ToArray().ToDictionary(k => k.Key, v => v.Value!)
            : new Dictionary<string, string> { ["en-US"] = "English" };

        _languagesList = langDictionary.ToDropDownItems();
        _selectorItems = langDictionary.Select(x => new DropdownSelectorItem<string>(x.Key, x.Value, false, null)).ToArray();
    }

    private async Task LanguageChanged(DropdownItem<string> item)
    {
        await ApplyLanguage(item.Key);
    }

    private async Task SelectedLanguageChanged(string value)
    {
        // _language is updated before the reload, so the selector shows the new choice while the
        // page reloads.
        _language = value;
        await ApplyLanguage(value);
    }

    private async Task ApplyLanguage(string culture)
    {
        // A null culture does nothing. CultureInfo.GetCultureInfo throws for a name it does not
        // recognise, and in that case the navigation is skipped.
        if (culture != null)
        {
            await Js.SetDefaultCulture(CultureInfo.GetCultureInfo(culture));
            // forceLoad true makes the browser load the page again from the server instead of
            // routing within the running app.
            NavigationManager.NavigateTo(NavigationManager.Uri, true);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (UseDropdownSelector)
        {
            __builder.OpenComponent<DropdownSelector<string>>(0);
            __builder.AddComponentParameter(1, "SelectedValue", (object)_language);
            __builder.AddComponentParameter(2, "SelectedValueChanged", (object)EventCallback.Factory.Create<string>(this, SelectedLanguageChanged));
            __builder.AddComponentParameter(3, "Items", (object)_selectorItems);
            __builder.AddComponentParameter(4, "Class", (object)"styled-as-input");
            __builder.AddComponentParameter(5, "Disabled", (object)Disabled);
            __builder.CloseComponent();
        }
        else
        {
            __builder.OpenComponent<Dropdown<string>>(6);
            __builder.AddComponentParameter(7, "OnItemSelected", (object)EventCallback.Factory.Create<DropdownItem<string>>(this, LanguageChanged));
            __builder.AddComponentParameter(8, "Items", _languagesList);
            __builder.AddComponentParameter(9, "Disabled", (object)Disabled);
            __builder.AddComponentParameter(10, "SelectedKey", (object)_language);
            // In Dropdown mode _language is two-way bound to the selection, while OnItemSelected
            // separately applies the culture.
            __builder.AddComponentParameter(11, "SelectedKeyChanged", (object)EventCallback.Factory.Create<string>(this, (string __value) => _language = __value));
            __builder.CloseComponent();
        }
    }
}
