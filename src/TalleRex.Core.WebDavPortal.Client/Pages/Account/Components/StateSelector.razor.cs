/*
 * Shows the states of CountryCode in a select. If the country has no states or no code is set, it
 * shows a free-text input instead, and a spinner while the list loads. OnParametersSetAsync
 * reloads only when CountryCode differs from the last one requested, and clears a selection the
 * new country's states don't contain. The select and the text box both go through SetValue, which
 * skips unchanged values and raises SelectedValueChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebDavPortal.Client.Shared;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Account;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Account.Components;

public class StateSelector : ComponentBase
{
    [Inject] private IUsersController UserController { get; set; } = default!;

    [Parameter] public string? SelectedValue { get; set; }
    [Parameter] public EventCallback<string?> SelectedValueChanged { get; set; }
    [Parameter] public string? CountryCode { get; set; }
    [Parameter] public bool Disabled { get; set; }

    private StateUi[]? _states;
    /// <summary>
    /// Country code of the latest request, set before the await so a response for an older code can
    /// be recognised and dropped.
    /// </summary>
    private string? _loadedCountryCode;

    //==================================================================================================================
    protected override async Task OnParametersSetAsync()
    {
        // Loads again only when nothing has loaded yet or the country changed; re-renders with the
        // same CountryCode keep the current list and selection.
        if (_states is not null && _loadedCountryCode == CountryCode)
            return;

        _loadedCountryCode = CountryCode;
        var requestedCountryCode = CountryCode;
        // Clearing the list makes any render during the await show the spinner instead of the
        // previous country's states.
        _states = null;

        // A null or empty CountryCode skips the request and gives an empty list, which
        // BuildRenderTree shows as the free-text input.
        var states = string.IsNullOrEmpty(CountryCode)
            ? []
            : await UserController.GetStatesByCountry(CountryCode);

        // La llamada puede quedar obsoleta en vuelo: otro cambio de país pudo
        // arrancar una más reciente mientras esta esperaba la respuesta.
        if (_loadedCountryCode != requestedCountryCode)
            return;

        _states = states;

        // A selection is cleared only when the new list is non-empty and lacks it. So a state "CA"
        // picked earlier carries into the text box of a country with no states, but is cleared for
        // a country whose states omit "CA".
        if (!string.IsNullOrEmpty(SelectedValue) &&
            states.Length > 0 &&
            !states.Any(state => string.Equals(state.Code, SelectedValue, StringComparison.Ordinal)))
        {
            await SetValue(null);
        }
    }

    //==================================================================================================================
    private string SelectedCode => SelectedValue ?? string.Empty;

    //==================================================================================================================
    private Task OnStateSelected(string? value)
    {
        return SetValue(string.IsNullOrEmpty(value) ? null : value);
    }

    //==================================================================================================================
    private Task OnFreeTextChanged(ChangeEventArgs e)
    {
        // Ignores changes while disabled, in addition to the input itself being rendered disabled.
        if (Disabled)
            return Task.CompletedTask;

        var text = e.Value?.ToString();
        return SetValue(string.IsNullOrEmpty(text) ? null : text);
    }

    //==================================================================================================================
    private async Task SetValue(string? value)
    {
        if (string.Equals(SelectedValue, value, StringComparison.Ordinal))
            return;

        SelectedValue = value;
        await SelectedValueChanged.InvokeAsync(value);
    }

    //==================================================================================================================
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_states is null)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        if (_states.Length == 0)
        {
            builder.OpenElement(1, "input");
            builder.AddAttribute(2, "type", "text");
            builder.AddAttribute(3, "class", "form-control");
            // The text box shows SelectedValue as is, so null renders as an empty box and typed
            // text becomes the selected value.
            builder.AddAttribute(4, "value", SelectedValue);
            builder.AddAttribute(5, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnFreeTextChanged));
            builder.AddAttribute(6, "disabled", Disabled);
            builder.CloseElement();
            return;
        }

        builder.OpenElement(7, "select");
        builder.AddAttribute(8, "class", "vw-select");
        builder.AddAttribute(9, "disabled", Disabled);
        builder.AddAttribute(10, "aria-label", this.Localize("PlaceHolder.One"));
        builder.AddAttribute(11, "value", BindConverter.FormatValue(SelectedCode));
        builder.AddAttribute(12, "onchange",
            EventCallback.Factory.CreateBinder(this, new Func<string?, Task>(OnStateSelected), SelectedCode));
        builder.SetUpdatesAttributeName("value");

        builder.OpenElement(13, "option");
        builder.AddAttribute(14, "value");
        builder.AddContent(15, this.Localize("PlaceHolder.One"));
        builder.CloseElement();

        // Options are keyed by state Code only, and names are shown without decoding.
        foreach (var state in _states)
        {
            builder.OpenElement(16, "option");
            builder.AddAttribute(17, "value", state.Code);
            builder.AddContent(18, state.Name);
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
