/*
 * Renders a country drop-down, with a spinner until the country list has loaded from the users
 * controller. KeyOf sets each option's value, so NameIsKey decides whether SelectedValue holds a
 * country name or a code, and Country looks that key up in the loaded list. A pick goes through
 * OnCountrySelected, which turns an empty value into null and ignores an unchanged key. It then
 * raises SelectedValueChanged and, if a handler is attached, CountryChanged with the matching
 * CountryUi.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Web;
using TalleRex.Core.WebDavPortal.Client.Shared;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Account;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Account.Components;

public class CountrySelector : ComponentBase
{
    [Inject] private IUsersController UsersController { get; set; } = default!;

    [Parameter] public string? SelectedValue { get; set; }
    [Parameter] public EventCallback<string?> SelectedValueChanged { get; set; }
    [Parameter] public EventCallback<CountryUi> CountryChanged { get; set; }
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public bool NameIsKey { get; set; }
    [Parameter] public bool IncludeSelectCountryItem { get; set; }

    /// <summary>
    /// Null until OnInitializedAsync completes; BuildRenderTree treats null as still loading and
    /// shows the spinner instead of the select.
    /// </summary>
    private CountryUi[]? _countries;

    /// <summary>
    /// Ordinal match against KeyOf, so with NameIsKey names are compared case-sensitively; yields
    /// null while loading, with no selection, or when no country has that key, and the first match
    /// if keys repeat.
    /// </summary>
    public CountryUi? Country =>
        _countries?.FirstOrDefault(country => string.Equals(KeyOf(country), SelectedValue, StringComparison.Ordinal));

    //==================================================================================================================
    private string SelectedCode => SelectedValue ?? string.Empty;

    //==================================================================================================================
    private string KeyOf(CountryUi country) => (NameIsKey ? country.Name : country.Code) ?? string.Empty;

    //==================================================================================================================
    private static string Label(CountryUi country) => HttpUtility.HtmlDecode(country.Name ?? string.Empty);

    //==================================================================================================================
    protected override async Task OnInitializedAsync()
    {
        _countries = await UsersController.GetAllCountries();
    }

    //==================================================================================================================
    private async Task OnCountrySelected(string? value)
    {
        // The placeholder option carries an empty value; mapping it to null keeps "no selection"
        // as one value for the equality check and the callbacks.
        var newKey = string.IsNullOrEmpty(value) ? null : value;

        if (string.Equals(SelectedValue, newKey, StringComparison.Ordinal))
            return;

        // Assigned before the callbacks so Country, read for CountryChanged, already resolves
        // against the new key.
        SelectedValue = newKey;

        await SelectedValueChanged.InvokeAsync(newKey);
        if (CountryChanged.HasDelegate)
            await CountryChanged.InvokeAsync(Country);
    }

    //==================================================================================================================
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_countries is null)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(1, "select");
        builder.AddAttribute(2, "class", "vw-select");
        builder.AddAttribute(3, "disabled", Disabled);
        builder.AddAttribute(4, "aria-label", this.Localize("PlaceHolder.One"));
        builder.AddAttribute(5, "value", BindConverter.FormatValue(SelectedCode));
        builder.AddAttribute(6, "onchange",
            EventCallback.Factory.CreateBinder(this, new Func<string?, Task>(OnCountrySelected), SelectedCode));
        // The browser changes "value" itself on change, so the renderer must know this to keep its
        // diff in step with SelectedCode.
        builder.SetUpdatesAttributeName("value");

        builder.OpenElement(7, "option");
        builder.AddAttribute(8, "value");
        builder.AddContent(9, this.Localize("PlaceHolder.One"));
        builder.CloseElement();

        foreach (var country in _countries)
        {
            builder.OpenElement(10, "option");
            builder.AddAttribute(11, "value", KeyOf(country));
            // Label HTML-decodes the name and the renderer encodes text content again, so entities
            // stored in names show as characters.
            builder.AddContent(12, Label(country));
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
